/*
 * Handles what happens when the user switches sidebar entries in the main window, along with
 * device listener setup and album or smart catalog deletion. ClickStateChange first cancels any
 * pending smart database work, then resets the search area, filter buttons, search bars, selected
 * device node and the per-sidebar dialog entries in GD. Only after that reset does it record the
 * new sidebar item, so checks before that point see the previous item. The two delete handlers ask
 * for confirmation on the dispatcher, run the remove command, then cancel view updates, clear
 * GD.PL and clear the preview.
 */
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
        /// Replaces the device change and device node listeners with new ones bound to this window.
        /// </summary>
        private async Task SetDeviceCallback()
        {
            ILrdMediaDeviceManager im;
            // When the manager entry is still null, this waits for ap.deviceTask and then reads
            // the entry again; if it is still not an ILrdMediaDeviceManager, nothing is
            // registered.
            if (GD[LrdGlobalConst.DeviceManager] == null)
                await ap.deviceTask;
            im = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
            if (im != null)
            {
                // The listeners currently held in devl2 and devlNode are unregistered before the
                // fields are overwritten, so repeated calls do not leave earlier listeners
                // registered next to the new ones.
                im.UnregisterMediaDeviceChangeListener(devl2);
                im.UnregisterMediaDeviceNodeChangeListener(devlNode);
                devl2 = new DeviceLister2(this);
                devlNode = new DeviceNodeListener(this);
                im.RegisterMediaDeviceChangeListener(devl2);
                im.RegisterMediaDeviceNodeChangeListener(devlNode);
            }
        }

        /// <summary>
        /// obj is the clicked sidebar element; when it is null, only the held smart DB menu entry
        /// is cleared. bSync chooses between a blocking cancel and an awaited cancel whose result
        /// can stop the whole reset.
        /// </summary>
        private async Task ClickStateChange(object obj, bool bSync = true)
        {
            var node = GD[LrdGlobalConst.HOLD_SMART_DB_MENU] as FolderTreeViewModel.TreeNode;
            bool bnormalCancel = false;
            if ((null != node) && (GD.PL != null))
            {
                if (bSync == true)
                    SystemTf.CancelWaitAll(); //waitの方がいい
                else
                    bnormalCancel = await SystemTf.CancelAllreturnTask();

                pmain.StopWait();
                UpdateViewCancelSync();
                clearDb();
                GD.PL.baseClear();
            }

            // On the synchronous path bnormalCancel stays false, so the reset always runs; it is
            // skipped only when the awaited cancel returned true.
            if (bnormalCancel != true)
            {
                if (GD[LrdGlobalConst.HOLD_SMART_DB_MENU] != null) GD[LrdGlobalConst.HOLD_SMART_DB_MENU] = null;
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
                    // CurrentSideBarItem still holds the previously selected item here, because it
                    // is only replaced at the ClearAndSetCurretSideBarItem call below.
                    if (CurrentSideBarItem != LrdCurrentSideBar.FileSystem)
                    {
                        RegisteredCheckBox.Visibility = Visibility.Collapsed;
                        UnChecked_ImportBar(obj, null);
                    }

                    if (CheckOpenedSmartSearchBar(LrdViewRowDefine.RESULT) == true)//検索バーが開いているなら消す。
                        OpenCloseImportHistorySearchBar(false);
                    if (CheckOpenedSmartSearchBar(LrdViewRowDefine.DETAIL) == true)//検索バーが開いているなら消す。
                        SetSmartView(null, null);
                    // The status search bar is left open when the previous item was Duplicate.
                    // When the bar is closed, each GenericPageDlg display flag that differs from
                    // the stored bNon or bOnlyNon triggers the matching Display method.
                    if ((CheckOpenedSmartSearchBar(LrdViewRowDefine.STATUS) == true) && (CurrentSideBarItem != LrdCurrentSideBar.Duplicate))
                    {
                        OpenCloseDuplicateSearchBar(false);
                        if (bNon != null && bOnlyNon != null)
                        {
                            if (((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bNonDisplay != bNon)
                                DisplayChickSub();
                            if (((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bOnlyNonDisplay != bOnlyNon)
                                DisplayOnlyCheckSub();
                        }
                    }

                    // From here on CurrentSideBarItem is the new selection, and the checks below
                    // through `set` use it.
                    ClearAndSetCurretSideBarItem(obj);
                    if (GD[LrdGlobalConst.SELECTED_DEVICE_NODE] != null)
                    {
                        // A shared_ref held for the previous device node is disposed before the
                        // entry is dropped.
                        if (GD[LrdGlobalConst.SELECTED_DEVICE_NODE] is shared_ref<ILrdMediaDeviceNode>)
                        {
                            ((shared_ref<ILrdMediaDeviceNode>)GD[LrdGlobalConst.SELECTED_DEVICE_NODE]).Dispose();
                        }
                    }
                    GD[LrdGlobalConst.SELECTED_DEVICE_NODE] = null;
                    var set = CurrentSideBarItem;
                    // DIRECT_LIST_DLG survives only for CAMERA, and TREE_LIST_DLG only for SYSTEM.
                    if (set != LrdCurrentSideBar.CAMERA)
                        GD[LrdGlobalConst.DIRECT_LIST_DLG] = null;
                    if (set != LrdCurrentSideBar.SYSTEM)
                        GD[LrdGlobalConst.TREE_LIST_DLG] = null;

                    // The trash context menu is always detached first and reattached only when
                    // Trash is selected, with its Tag pointing at this window.
                    if (((FrameworkElement)Sidebinding.trashmenu).ContextMenu != null)//サイドバーのゴミ箱を空にするボタンを解放
                    {
                        ((FrameworkElement)Sidebinding.trashmenu).ContextMenu.Tag = null;
                        ((FrameworkElement)Sidebinding.trashmenu).ContextMenu = null;
                    }
                    if (set == LrdCurrentSideBar.Trash)
                    {
                        ((FrameworkElement)Sidebinding.trashmenu).ContextMenu = Resources["TrashContextMenu"] as System.Windows.Controls.ContextMenu;
                        ((FrameworkElement)Sidebinding.trashmenu).ContextMenu.Tag = this;
                    }
                    // Only the low 16 bits of the order number are used. For example, 0x00020005 &
                    // 0xffff gives 5, which is looked up as the string "5", and its Item1 sets the
                    // sort button.
                    ChangeSortButton(CheckIDFromNumber((GetNumberFromID(Order)&0xffff).ToString()).Item1);
                    // An album edit box is selected and shows its delete button, while a text
                    // block is only selected.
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

        /// <summary>
        /// Removes an album after confirmation. Awaiting BeginInvoke waits for the dialog delegate
        /// to finish, so res is set before it is tested. Any answer other than true leaves the
        /// album in place.
        /// </summary>
        private async void ImageView_DeleteAlbum(LrdAlbumID id)
        {
            if (id != null)
            {
                bool? res = false;
                await System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    res = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveAlbumConfirm, null);
                }));
                if (res == true)
                {
                    // If RemoveAlbumCommand throws ILrdCoreException, the exception is swallowed
                    // and the view refresh, list clear and preview clear below are all skipped.
                    try
                    {
                        LrdMenuCommand com = new LrdMenuCommand();
                        await com.RemoveAlbumCommand(id);
                        UpdateViewCancel();
                        GD.PL.Clear();
                        if (System.Windows.Application.Current != null)
                        {
                            // The preview is cleared through Application.Current.MainWindow rather
                            // than this, and only when that window is a MainWindow.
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

        /// <summary>
        /// Same confirm, remove and refresh sequence as album deletion, but for a smart catalog. On
        /// success it also removes the entry from the sidebar smart list.
        /// </summary>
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
                                    // The sidebar list is keyed by the inner id value, not by the
                                    // LrdSmartCatalogID object.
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

        #endregion
        #endregion
    }
}
