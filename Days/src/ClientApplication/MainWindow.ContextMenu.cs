/*
 * Handles the main window's per-thumbnail UI events: saving edited comments, opening the
 * multi-selection import bar, moving to preview mode, and building and opening the asset context
 * menu. Comment_TextChanged writes the text to the matching ImageFile in GD.PL and hands
 * ChangeAssetNoteText to a background task through GD.TaskStart. SpecifiedContextEvent calls
 * CreateSelectedItemDictironay to collect the target assets, keyed "true" for the clicked one and
 * by position strings for the rest. It then stores that dictionary, with the full-screen and touch
 * flags, in the chosen menu's Tag before opening it. GD is the shared global store for the photo
 * list and layout values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Days.ClientApplication
{
    /// <summary>
    /// メイン ウィンドウ
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Runs on every text change. The TextBox's Tag must hold the LrdAssetID of its asset,
        /// because it is cast directly and any other type throws InvalidCastException.
        /// </summary>
        private async void Comment_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb != null)
            {
                LrdImageItem.PhotoList pl = GD.PL;
                if (pl != null)
                {
                    LrdImageItem.ImageFile file = pl.FindItem((LrdAssetID)tb.Tag);
                    if (file != null)
                    {
                        // The in-memory item is updated at once. Saving runs on a background task
                        // that receives the text and Guid captured here in a Tuple.
                        file.Comment = tb.Text;
                        Tuple<string, LrdAssetID> param = new Tuple<string, LrdAssetID>(tb.Text, file.Guid);
                        await GD.TaskStart(Task.Factory.StartNew(ChangeAssetNoteText, param), MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Switches the detail view header to multi-selection, opens the import bar once, and
        /// resets the registered checkbox and the imported-item display.
        /// </summary>
        public async void MultiSelectionMenu_Click(object sender, RoutedEventArgs e)
        {
            LrdThumbnailDetailView ltdv = pageViewMode.CurrentPage as LrdThumbnailDetailView;
            if (ltdv != null)
            {
                ltdv.UpdateColumHeader(LrdConstant.LrdDetail_CurrentSideBar.MULTI_SELECTION);
            }

            importInfoParam.ClearSelectedItemSize();

            //既に表示されている場合は、何もしない。
            object oo = GD[LrdConstant.LrdGlobalConst.POS_IMPORT_XML_TOP_RADIO];
            // The stored value 165f marks the import bar as already open, so the layout and tag
            // setup below is skipped. The checkbox and display resets at the end still run on
            // every click. The unboxing cast throws if the stored value is not a float.
            if (oo == null || (float)oo != 165f)
            {
                GD[LrdConstant.LrdGlobalConst.POS_IMPORT_XML_TOP_RADIO] = 165f;
                // The search-menu handler is called only while the smart search bar is open.
                if (ThumbnailViewPane.RowDefinitions[(int)LrdConstant.LrdViewRowDefine.SmartSearchBar].ActualHeight != 0)
                {
                    SetSmartView(null, null);
                }
                // distHegiht is the target height passed to ApplyGridLengthh, which resizes the
                // ImportBar row from its current actual height to 165.
                distHegiht = 165;

                //インポート画面選択枚数をセット
                LrdImageItem.PhotoList pl = GD.PL;
                // SetList receives the global photo list by reference to set the import screen's
                // selected count.
                importInfoParam.SetList(ref pl);

                UpdateImportdestinationLabel();

                ApplyGridLengthh(ThumbnailViewPane,
                    ThumbnailViewPane.RowDefinitions[(int)LrdConstant.LrdViewRowDefine.ImportBar].ActualHeight,
                    distHegiht,
                    (int)LrdConstant.LrdViewRowDefine.ImportBar);

                // 必要なTagの初期化
                if (Application.Current != null)
                {
                    // The tags are initialized on Application.Current.MainWindow, not necessarily
                    // this instance. If that window is not a MainWindow, the method returns here
                    // and skips the checkbox and display resets below.
                    MainWindow ww = Application.Current.MainWindow as MainWindow;
                    if (ww == null)
                    {
                        return;
                    }
                    // The five tags are awaited one after another, so each Initialize finishes
                    // before the next starts.
                    await ww.imTag0.Initialize();
                    await ww.imTag1.Initialize();
                    await ww.imTag2.Initialize();
                    await ww.imTag3.Initialize();
                    await ww.imTag4.Initialize();
                }
            }

            // bCheckBypass is true only while IsChecked is set from code, so handlers that read it
            // can tell this change apart from a user click.
            bCheckBypass = true;
            RegisteredCheckBox.IsChecked = true;
            bCheckBypass = false;
            RegisteredCheckBox.Visibility = Visibility.Visible;

            ClearDisplayImportedItem();
            NonDisplayList = null;
        }

        /// <summary>
        /// プレビューモードへ非同期で移動する。
        /// </summary>
        /// <param name="id">表示するアセット</param>
        private async void Move2PreviewAsync(LrdAssetID id)
        {
            // Calls that arrive while a move is pending are dropped, not queued. The flag is
            // cleared only after the dispatcher operation has been awaited.
            if (!bRunningMove2PrevAsync)
            {
                bRunningMove2PrevAsync = true;

                await Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    MoveToPreviewMode(id)));

                bRunningMove2PrevAsync = false;
            }
        }

        /// <summary>
        /// 操作対象となる選択中アセットの一覧を作る。
        /// <param name="inDat">操作元と指定ファイル</param>
        /// </summary>
        private async Task<Dictionary<string, LrdAssetID>> CreateSelectedItemDictironay(Tuple<LrdConstant.LrdCommandSource, LrdImageItem.ImageFile> inDat)
        {
            // Returns null if either caught exception type is raised, or if the selection cannot
            // be read. Callers must accept a null result.
            try
            {
                LrdImageItem.ImageFile file = null;
                if (inDat != null)
                {
                    file = inDat.Item2;
                    // Guid=Zero のアイテムに右クリックしても単独選択にさせない
                    if (file != null && file.Guid != (LrdAssetID)null)
                    {
                        IEnumerable<LrdImageItem.ImageFile> selectedItemCollection = GetCurrentSelectionItems().OfType<LrdImageItem.ImageFile>();
                        if (selectedItemCollection == null)
                        {
                            return null;
                        }

                        // 0:初期状態
                        // 1:Controlキー、Shiftキー+クリックで選択アイテム数が増えている場合
                        // 2:クリックしたアイテムが既に選択解除された状態(道中のコントロールキーよりはずした状態)
                        if ((selectedItemCollection.Count() == 0) ||
                            ((selectedItemCollection.Count() == 1) && (selectedItemCollection.ElementAt(0).Guid.id != file.Guid.id)))
                        {
                            // 非同期実行の実戦ではListBoxを操作するのは失敗する。
                            if ((file.ImlogID == (LrdImportLogID)null) && (file.Guid != (LrdAssetID)null))
                            {
                                // Reached when the selection is empty, or holds exactly one item
                                // other than the clicked one, and the clicked file has no ImlogID.
                                // Setting SelectedItem makes the clicked item the single
                                // selection; for example, with A selected, right-clicking B leaves
                                // only B selected.
                                ListBox lb = GetCurrentListBox();
                                if (lb != null)
                                {
                                    lb.SelectedItem = file;
                                }
                            }
                        }
                    }
                }
                // Keys are "true" for the clicked asset and decimal index strings for the others,
                // formatted with the invariant culture.
                Dictionary<string, LrdAssetID> retList = new Dictionary<string, LrdAssetID>();

                // 操作対象のアセットを取得する。
                // クリックされたアセットのみ（選択は行わない）
                if ((file != null) && (inDat != null) && (inDat.Item1 == LrdConstant.LrdCommandSource.EXECUTE_KEYBOARD_YOM))
                {
                    // For the keyboard command source, only the clicked asset is returned, as a
                    // new LrdAssetID built from its id.
                    retList.Add("true", new LrdAssetID(file.Guid.id));
                }
                else
                {
                    if ((inDat != null) && (inDat.Item2 != null))
                    {
                        // The selected IDs are copied to an array on the calling thread before
                        // StartNew. The background task therefore works on a snapshot together
                        // with the clicked file.
                        retList = await Task.Factory.StartNew((object arg) =>
                        {
                            Dictionary<string, LrdAssetID> r = new Dictionary<string, LrdAssetID>();

                            Tuple<ulong[], LrdImageItem.ImageFile> current = arg as Tuple<ulong[], LrdImageItem.ImageFile>;
                            if (current == null)
                            {
                                return null;
                            }

                            ulong[] idAy = current.Item1;
                            LrdImageItem.ImageFile select = current.Item2;

                            ulong selectID = 0;
                            int nKey = 0;

                            if (select != null && select.Guid != (LrdAssetID)null)
                            {
                                selectID = select.Guid.id;
                            }

                            // The index advances for the clicked ID as well, so the keys leave a
                            // gap. For example, IDs [5, 7, 9] with 7 clicked give "0"→5, "true"→7
                            // and "2"→9. If the clicked asset is not selected, no "true" key
                            // appears.
                            foreach (ulong id in idAy)
                            {
                                    LrdAssetID tt = new LrdAssetID(id);

                                // 必ず先頭にクリックされたアセットがくる。
                                if (id == selectID)
                                {
                                    r.Add(("true"), tt);
                                }
                                else
                                {
                                    r.Add((nKey.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                            tt);
                                }

                                nKey++;
                            }

                            return r;
                        }, new Tuple<ulong[], LrdImageItem.ImageFile>(GetCurrentSelectedAssetIDs().ToArray(), file));
                    }
                    else
                    {
                        // With no clicked file, every selected ID gets a position key "0", "1", …
                        // in selection order.
                        retList = await Task.Factory.StartNew((object arg) =>
                        {
                            Dictionary<string, LrdAssetID> r = new Dictionary<string, LrdAssetID>();

                            ulong[] idAy = arg as ulong[];
                            if (idAy == null)
                            {
                                return r;
                            }

                            int nKey = 0;

                            foreach (ulong id in idAy)
                            {
                                    LrdAssetID tt = new LrdAssetID(id);

                                    r.Add((nKey.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                        tt);
                                nKey++;
                            }

                            return r;
                        }, GetCurrentSelectedAssetIDs().ToArray());
                    }
                }

                // On the keyboard path, retList holds one entry; otherwise it holds the task
                // result.
                return retList;
            }
            catch (ILrdCoreException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// コンテキストメニューを開く。
        /// </summary>
        /// <param name="sender">メニューの表示先</param>
        /// <param name="dat">対象ファイル</param>
        /// <param name="bTouchDownEvent">タッチ操作によるものか</param>
        internal async void SpecifiedContextEvent(
            object sender,
            LrdImageItem.ImageFile dat,
            bool bTouchDownEvent = false)
        {
            Dictionary<string, LrdAssetID> retList = null;

            // Items that are null or have a null or zero asset ID do not open a menu.
            if ((dat == null) || (dat.Guid == (LrdAssetID)null) || (dat.Guid.id == 0))
            {
                return;
            }

            // The Menu source sends CreateSelectedItemDictironay down the full-selection path.
            // retList may be null.
            retList = await CreateSelectedItemDictironay(
                new Tuple<LrdConstant.LrdCommandSource, LrdImageItem.ImageFile>(
                    LrdConstant.LrdCommandSource.Menu, // 右クリック
                    dat));


            System.Collections.IList CollectionInterface = GetCurrentSelectionItems();

            // Adds the clicked item to the existing selection rather than replacing it, so the
            // menu acts on what is visibly selected.
            if (CollectionInterface != null && !CollectionInterface.Contains(dat))
            {
                ListBox lb = GetCurrentListBox();
                if (lb != null)
                {
                    lb.SelectedItems.Add(dat);
                }
            }

            // メニューを作る
            if ((LrdConstant.LrdCurrentSideBar)GD[LrdConstant.LrdGlobalConst.CurrentSideBar] ==
                LrdConstant.LrdCurrentSideBar.Trash)
            {
                // The Trash sidebar takes precedence. Otherwise bFileSystemDB chooses between the
                // stack menu and the folder variant. The enum cast on the GD value throws if that
                // entry is missing.
                var data = Resources["UITrashMenu"];
                menu = data as ContextMenu;
            }
            else if (!dat.bFileSystemDB)
            {
                var data = Resources["UIStack"];
                menu = data as ContextMenu;
            }
            else
            {
                var data = Resources["UIStackForFolder"];
                menu = data as ContextMenu;
            }

            // Ctrl + C | V
            SetShortcutText(menu, !IsClamshellMode());

            // Update param "CtxtMenuParam"
            menu.Tag = new Tuple<bool, Dictionary<string, LrdAssetID>, bool>(
                IsFullScreenMode(),
                retList,
                bTouchDownEvent);

            // With a UIElement sender, the menu opens against that element. Otherwise it is
            // anchored to the list container of the first asset in retList.
            if ((sender != null) && (sender is UIElement))
            {
                var item = sender as UIElement;
                menu.PlacementTarget = item;
                menu.IsOpen = true;
            }
            else
            {
                if (retList != null && retList.Count > 0)
                {
                    // Uses the first entry enumerated from retList. The temporary ID is disposed
                    // once the lookup finishes.
                    using (LrdAssetID tempKey = new LrdAssetID(retList.ElementAt(0).Value.id))
                    {
                        LrdImageItem.ImageFile image = GD.PL.FindItem(tempKey);

                        if (image != null)
                        {
                            // 先頭アプリの情報
                            ListBox lb = GetCurrentListBox();
                            if (lb != null)
                            {
                                // コンテナを引っ張ってくる。
                                DependencyObject element = lb.ItemContainerGenerator.ContainerFromItem(image);
                                if (element != null)
                                {
                                    menu.PlacementTarget = element as UIElement;
                                    menu.IsOpen = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
