using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Days.Commnad;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdUtility;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;




using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Interop;

using System.Windows.Markup;
using System.Data;

using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

using System.Runtime.InteropServices;
using System.Windows.Resources;
using System.Reflection;

using System.Runtime.CompilerServices;

using System.Windows.Markup.Primitives;
using Days.ClientApplication;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.IDisposable
    {
        #region メンバ

        #region プライベートメンバ
        /// <summary>
        /// If the device manager is not in global data yet, the device task is awaited before it is
        /// looked up again.
        /// </summary>
        private async Task SetDeviceCallback()
        {
            ILrdMediaDeviceManager im;
            if (GD[LrdGlobalConst.DeviceManager] == null)
                await ap.deviceTask;
            im = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
            if (im != null)
            {
                // The old listeners are removed before new ones are registered, so repeated calls
                // leave a single pair per window.
                im.UnregisterMediaDeviceChangeListener(devl2);
                im.UnregisterMediaDeviceNodeChangeListener(devlNode);
                devl2 = new DeviceLister2(this);
                devlNode = new DeviceNodeListener(this);
                im.RegisterMediaDeviceChangeListener(devl2);
                im.RegisterMediaDeviceNodeChangeListener(devlNode);
            }
        }

        private async Task ClickStateChange(object obj, bool bSync = true)
        {
            var node = GD[LrdGlobalConst.HOLD_SMART_DB_MENU] as FolderTreeViewModel.TreeNode;
            bool bnormalCancel = false;
            if ((null != node) && (GD.PL != null))
            {
                // A synchronous call blocks until all running work is cancelled. Otherwise the
                // cancel is awaited, and its result decides below whether the rest of the view
                // reset runs.
                if (bSync == true)
                    SystemTf.CancelWaitAll(); //waitの方がいい
                else
                    bnormalCancel = await SystemTf.CancelAllreturnTask();

                pmain.StopWait();
                UpdateViewCancelSync();
                clearDb();
                GD.PL.baseClear();
            }

            // When the asynchronous cancel reports true, the hold-menu entry is kept and the view
            // is not reset.
            if (bnormalCancel != true)
            {
                if (GD[LrdGlobalConst.HOLD_SMART_DB_MENU] != null) GD[LrdGlobalConst.HOLD_SMART_DB_MENU] = null;
                // A null obj only clears the running state; the sidebar, search bars and selection
                // stay as they are.
                if (null != obj)
                {
                    SearchTextArea.Children.Clear();
                    if (null != AssetCriteria)
                    {
                        AssetCriteria.Dispose();
                        AssetCriteria = null;
                    }
                    SetSelectionMode(false);

                    ShowMovies.IsEnabled = true;
                    ShowPhotos.IsEnabled = true;
                    ShowAudios.IsEnabled = true;
                    ShowMoviesPhotos.IsEnabled = true;
                    SearchMenuButton.IsEnabled = true;
                    if (CurrentSideBarItem != LrdCurrentSideBar.Import)
                    {
                        RegisteredCheckBox.Visibility = Visibility.Collapsed;
                        UnChecked_ImportBar(obj, null);
                    }

                    if (CheckOpenedSmartSearchBar(LrdViewRowDefine.RESULT) == true)//検索バーが開いているなら消す。
                        OpenCloseImportHistorySearchBar(false);
                    if (CheckOpenedSmartSearchBar(LrdViewRowDefine.DETAIL) == true)//検索バーが開いているなら消す。
                        SetSmartView(null, null);
                    if ((CheckOpenedSmartSearchBar(LrdViewRowDefine.STATUS) == true) && (CurrentSideBarItem != LrdCurrentSideBar.Duplicate))
                    {
                        OpenCloseDuplicateSearchBar(false);
                        // The display toggles run only when they differ from the saved bNon and
                        // bOnlyNon values, so the duplicate view's filters return to those values
                        // as the status bar closes.
                        if (bNon != null && bOnlyNon != null)
                        {
                            if (((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bNonDisplay != bNon)
                                DisplayChickSub();
                            if (((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bOnlyNonDisplay != bOnlyNon)
                                DisplayOnlyCheckSub();
                        }
                    }

                    // The sidebar item is switched before the device node and dialogs are
                    // released, because the checks below compare against the new
                    // CurrentSideBarItem.
                    ClearAndSetCurretSideBarItem(obj);
                    if (GD[LrdGlobalConst.SELECTED_DEVICE_NODE] != null)
                    {
                        // A held device node is disposed before the global entry is cleared so its
                        // shared reference is released.
                        if (GD[LrdGlobalConst.SELECTED_DEVICE_NODE] is shared_ref<ILrdMediaDeviceNode>)
                        {
                            ((shared_ref<ILrdMediaDeviceNode>)GD[LrdGlobalConst.SELECTED_DEVICE_NODE]).Dispose();
                        }
                    }
                    GD[LrdGlobalConst.SELECTED_DEVICE_NODE] = null;
                    var set = CurrentSideBarItem;
                    // The camera list dialog is kept only while the camera item stays selected,
                    // and the tree list dialog only while the system item does.
                    if (set != LrdCurrentSideBar.CAMERA)
                        GD[LrdGlobalConst.DIRECT_LIST_DLG] = null;
                    if (set != LrdCurrentSideBar.SYSTEM)
                        GD[LrdGlobalConst.TREE_LIST_DLG] = null;

                    // The trash context menu is detached on every switch and attached again only
                    // for the trash item, with Tag set to this window.
                    if (((FrameworkElement)Sidebinding.trashmenu).ContextMenu != null)//サイドバーのゴミ箱を空にするボタンを解放
                    {
                        ((FrameworkElement)Sidebinding.trashmenu).ContextMenu.Tag = null;
                        ((FrameworkElement)Sidebinding.trashmenu).ContextMenu = null;
                    }
                    if (set == LrdCurrentSideBar.Trash)
                    {
                        ((FrameworkElement)Sidebinding.trashmenu).ContextMenu = Resources["TrashboxContextMenu"] as System.Windows.Controls.ContextMenu;
                        ((FrameworkElement)Sidebinding.trashmenu).ContextMenu.Tag = this;
                    }
                    // Only the low 16 bits of the order number choose the sort button.
                    ChangeSortButton(CheckIDFromNumber((GetNumberFromID(Order)&0xffff).ToString()).Item1);
                    var item = obj as LrdAlbumEditBox;
                    if (item != null)
                    {
                        item.IsSelected = true;
                        item.DelteItemVisible = Visibility.Visible;
                    }
                    else
                    {
                        var item2 = obj as LrdAlbumTextBlock;
                        if (item2 != null)
                        {
                            item2.IsSelected = true;
                        }
                    }
                }
            }
        }

        private async void ImageView_DeleteAlbum(LrdAlbumID id)
        {
            if (id != null)
            {
                bool? res = false;
                // The confirmation box is shown on the UI dispatcher; the delete runs only when
                // the user answers true, and a null result counts as no.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    res = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveAlbumConfirm, null);
                }));
                if (res == true)
                {
                    try
                    {
                        LrdMenuCommand com = new LrdMenuCommand();
                        // The view is cancelled and the list cleared only after the removal has
                        // finished; a core exception skips these steps.
                        await com.RemoveAlbumCommand(id);
                        UpdateViewCancel();
                        GD.PL.Clear();
                        if (System.Windows.Application.Current != null)
                        {
                            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
                            if (win != null)
                            {
                                win.ClearPreview(false);
                            }
                        }
                    }
                    catch (ILrdCoreException)
                    {
                    }
                }

            }
        }

        private async void DeleteAssetCommand(LrdSmartCatalogID id)
        {
            if (id != null)
            {
                bool? res = false;
                await System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    res = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveSmartcatalogConfirm, null);
                }));
                if (res == true)
                {
                    try
                    {
                        LrdMenuCommand com = new LrdMenuCommand();
                        await com.RemoveSmartAlbumCommand(id);
                        UpdateViewCancel();
                        GD.PL.Clear();
                        if (System.Windows.Application.Current != null)
                        {
                            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
                            if (win != null)
                            {
                                if (win.Sidebinding.smart != null)
                                {
                                    // The smart album is removed from the sidebar by its numeric
                                    // id before the preview is cleared.
                                    win.Sidebinding.smart.DeleteItem(id.id);
                                }

                                win.ClearPreview(false);
                            }
                        }
                    }
                    catch (ILrdCoreException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions thrown during the async work are caught here, since an async void method has
        /// no caller to observe them.
        /// </summary>
        private async void DisplayAssetFromDatabaseFunc(CancellationToken ct, bool flg = false)
        {
            try
            {
                bool flgForComicCell = true;
                // In window-attach mode the side menus are stretched over all rows and the size
                // calculation is skipped; the import buttons are then left as they are.
                if ((LrdViewMode)GD[LrdGlobalConst.MAINVIEWMODE] == LrdViewMode.WINDOW_ATTACH_MODE)
                {
                    BeginInvokeMethod(() => {
                        pmain.LeftSideMenu.SetValue(Grid.RowSpanProperty, pmain.rowcount);
                        pmain.RightSideMenu.SetValue(Grid.RowSpanProperty, pmain.rowcount);
                    });
                    flgForComicCell = false;
                }
                EndCircle();
                if (flgForComicCell)
                {
                    importInfoParam.ClearSelectedItemSize();
                    SizeLoadingMarker.Begin(true);
                    if (RegisteredCheckBox.Visibility == Visibility.Visible)
                        RegisteredCheckBox.IsEnabled = false;
                    var task = Task.Factory.StartNew(() =>
                    {
                        var cancelResult = new Tuple<bool, bool>(false, false);
                        // Every early return gives (false, false), so a cancelled or emptied run
                        // reports nothing to import.
                        if (ct.IsCancellationRequested) return cancelResult; //Cancel時falseを返す
                        if (GD.PL == null) return cancelResult; //Asserまで削除されるとnullやけど
                        foreach (var one in GD.PL.getArray())
                        {
                            // With flg set, each item's bCheckItem is reset from checkItem, and a
                            // null checkItem counts as unchecked.
                            if (flg)
                            {
                                bool alreadyImport = one.AlreadyImport;
                                one.bCheckItem = one.checkItem ?? false;
                            }
                            if (ct.IsCancellationRequested) return cancelResult; //Cancel時falseを返す
                        }
                        // The lock on the shared list's add lock keeps the checked-item snapshot
                        // from colliding with a sort or add running on another thread;
                        // cancellation and a null list are checked again after entering because
                        // either can change while waiting.
                        lock (GD.PL.addlock)//Sortとかで衝突しないように。
                        {
                            if (ct.IsCancellationRequested) return cancelResult; //Cancel時falseを返す
                            if (GD.PL == null) return cancelResult; //Asserまで削除されるとnullやけど
                            LrdAssetID[] array = GD.PL.Where(p =>
                            {
                                var r = (true == p.checkItem) && (p.Guid != null);
                                return r;
                            }).Select(p =>
                            {
                                // Items with no Guid were filtered out above, so the ID vector
                                // holds only real asset IDs.
                                return p.Guid;
                            }).ToArray();
                            using (var set = new ILrdAssetIDVector(array))
                            {
                                // The first tuple value is the total size for the checked items
                                // and becomes Import's enabled state; the second is whether any
                                // checked item has a Guid and becomes RegisterFilesButton's. With
                                // no current DB, null is passed in place of the DB handle.
                                return new Tuple<bool, bool>(importInfoParam.GetTotalAssetSize(GetCurrentDB() == null ? null : GetCurrentDB().get, set), array.Count() > 0);
                            }
                        }
                    }, ct);
                    var res = await GD.TaskStart(task,MethodBase.GetCurrentMethod().Name);
                    // When the first result value is true the method returns at once, so the
                    // size-loading marker is not finished and the check box and show buttons are
                    // not re-enabled on this path.
                    if (res.Item1 == true)
                        return;
                    if ((LrdViewMode)GD[LrdGlobalConst.MAINVIEWMODE] == LrdViewMode.WINDOW_ATTACH_MODE)
                    {
                        RegisterFilesButton.IsEnable = false;
                        Import.IsEnable = false;
                    }
                    else
                    {
                        if (res.Item2 != null)
                        {
                            Import.IsEnable = res.Item2.Item1;
                            RegisterFilesButton.IsEnable = res.Item2.Item2;
                        }
                    }
                    SizeLoadingMarker.Finish(true);
                }
                if (RegisteredCheckBox.Visibility == Visibility.Visible)
                    RegisteredCheckBox.IsEnabled = true;
                this.ShowMovies.IsEnabled = true;
                this.ShowPhotos.IsEnabled = true;
                this.ShowAudios.IsEnabled = true;
            }
            catch (System.NullReferenceException)
            {
            }
            catch (System.InvalidOperationException)
            {
            }
            catch (System.OperationCanceledException)
            {

            }
        }

        #endregion
        #endregion
    }
}
