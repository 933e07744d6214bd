// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.FolderRegister.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // EnumRemoveFromList that removes as it yields: its only callers (MainWindow.SidebarNavigation.cs) pass the result to GD.PL.RemoveRange, which removes by itself; the build keeps MainWindow.SidebarNavigation.cs's copy.
        /// <summary>
        /// 退避リストから、各Viewのコレクションを削除していく
        /// </summary>
        /// <param name="list">LrdAssetIDのリスト</param>
        private IEnumerable<ImageFile> EnumRemoveFromList(List<LrdAssetID> list)
        {
            // The method is an iterator, so nothing is removed until the result is enumerated, and
            // each removal happens as the caller moves to the next item.
            foreach (LrdAssetID assetid in list)
            {
                ImageFile removeitem;
                // Remove reports success and hands back the removed item through out; IDs that
                // GD.PL does not hold are skipped without error.
                bool bret = GD.PL.Remove(assetid, out removeitem);
                if (bret)
                {
                    // Only items that were actually removed are yielded, so the result can be
                    // shorter than list, and it is empty for an empty list.
                    yield return removeitem;
                }
            }
        }

        // TrashBoxDrop: another version's trash drop (slot exclusion drives, LogicalDriveInfo, DeleteInfoExclude exist nowhere); the sidebar's trash takes drops with OnTrashDrop (MainWindow.SidebarNavigation.cs).
        /// <summary>
        /// Slot Assignの除外ドライブイベントハンドラ ドラッグアンドドロップ
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">DragEventArgs</param>
        private async void TrashBoxDrop(object sender, DragEventArgs e)
        {
            // The drop is handled only when its data offers StringFormat; any other drop is
            // ignored.
            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                // The drop has effect only if its source is a TreeView whose selected item is a
                // TreeViewItem bound to a LogicalDriveInfo; if any step is missing, it returns
                // with nothing changed.
                TreeView tree = e.Source as TreeView;
                if (tree == null) return;
                TreeViewItem item = tree.SelectedItem as TreeViewItem;

                if (item == null)
                    return;

                FolderTreeViewModel.LogicalDriveInfo driveitem = item.DataContext as FolderTreeViewModel.LogicalDriveInfo;

                if (driveitem == null)
                    return;

                try
                {
                    // The payload is read as a sequence of ImageFile under UnicodeText; if it is
                    // not one, p is null and the foreach throws a NullReferenceException, which is
                    // caught below.
                    IEnumerable<ImageFile> p = e.Data.GetData(DataFormats.UnicodeText) as IEnumerable<ImageFile>;
                    List<ulong> idlist = new List<ulong>();
                    foreach (var v in p)
                    {
                        // Only each file's Guid.id is passed on, so every ImageFile must have a
                        // Guid.
                        idlist.Add(v.Guid.id);
                    }
                    // The whole ID list is handed to DeleteInfoExclude in one awaited call.
                    await DeleteInfoExclude(idlist);
                }
                catch (InvalidCastException)
                {
                    // A cast failure ends the drop silently.
                    return;
                }
                catch (NullReferenceException)
                {
                    // A missing payload or a missing Guid ends the drop silently.
                    return;
                }
                catch (ILrdCoreException)
                {
                    // A core error ends the drop silently, and the IDs collected so far are
                    // dropped.
                    return;
                }
            }
        }

        // AlbumDropItems: another version's album drop (playlist tab, CDB, GD.SDIRI, DeleteInfoExclude exist nowhere); the sidebar's albums take drops with ImageViewTrash_OnDrop (MainWindow.Favorites.cs).
        /// <summary>
        /// アルバムDrop処理
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">DragEventArgs</param>
        private async void AlbumDropItems(object sender, DragEventArgs e)
        {
            try
            {
                // A drop that carries a data grid row is ignored.
                if (ExistDroppedDataGridRow(e.Data))
                {
                    return;
                }
                // The playlist tab item must be present, and it must be either the integer 3 or a
                // TreeViewItem; anything else ends the drop.
                object obj = GetPLTabItem();
                if (obj == null) { return; };
                // obj as int? gives null for anything that is not an int, and null != 3, so the
                // first test passes only for a boxed 3.
                if (obj as int? != 3 && obj as TreeViewItem == null) { return; };

                var list = new List<ulong>();

                // The key checks are made in order: Control copies, Shift does nothing, Alt
                // appends, and no key moves. Control wins when several keys are held, so Ctrl+Alt
                // copies.
                if ((e.KeyStates & DragDropKeyStates.ControlKey) == DragDropKeyStates.ControlKey)
                {
                    /// コピー

                    ///選んだ値を端からList<ulong>に詰め込む
                    TreeView tree = e.OriginalSource as TreeView;
                    // A drop whose original source is not a TreeView is treated as coming from the
                    // album view, and Item2 of each current playlist position is collected into
                    // list.
                    if (tree == null) // アルバムビュー
                    {
                        var itemslist = GetCurrentPostionFromPL(GD.PL);
                        list = itemslist.Select((p) => { return p.Item2; }).ToList();
                    }
                    else // 入力ファイル
                    {
                        // The selected TreeViewItem's DataContext must be a TreeNode; if it is
                        // not, the copy is abandoned.
                        TreeViewItem destitem = tree.SelectedItem as TreeViewItem;
                        FolderTreeViewModel.TreeNode filenode = destitem.DataContext as FolderTreeViewModel.TreeNode;

                        if (filenode == null)
                            return;

                        Dictionary<LrdCopyParamType, object> obj2 = new Dictionary<LrdCopyParamType, object>();
                        // A plain copy passes only the destination node as its option.
                        obj2.Add(LrdCopyParamType.Node, destitem.DataContext);

                        // The playlist positions are read on a worker thread, and
                        // CopyToRegisterFiles_Main then runs on the UI thread at Send priority;
                        // the await ends after that Invoke returns.
                        await Task.Run(() => {
                            LrdMenuCommand mc = new LrdMenuCommand();
                            var itemslist = GetCurrentPostionFromPL(GD.PL);
                            this.Dispatcher.Invoke(
                                DispatcherPriority.Send,
                                new Action(() => { mc.CopyToRegisterFiles_Main(filenode, itemslist.Select((p) => { return p.Item2; }).ToList(), obj2); }));
                        });
                    }
                }
                else if ((e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey)
                {
                    /// エラーのため何もしない
                }
                else if ((e.KeyStates & DragDropKeyStates.AltKey) == DragDropKeyStates.AltKey)
                {
                    // 追加
                    /// 一旦ディレクトリ情報を保存/
                    TreeView tree = e.OriginalSource as TreeView;
                    if (tree == null) // アルバムビュー
                    {
                        // Each playlist position's Item2 is wrapped in an LrdAssetID for the
                        // append.
                        var itemslist = GetCurrentPostionFromPL(GD.PL);
                        List<LrdAssetID> thumbnaillist = new List<LrdAssetID>();
                        foreach (var vv in itemslist)
                        {
                            thumbnaillist.Add(new LrdAssetID(vv.Item2));
                        }
                        // The assets are added only when CDB.Branch() returns true, but
                        // DeleteInfoExclude runs either way, with false as its second argument.
                        bool b = CDB.Branch();
                        if (b)
                        {
                            GD.SDIRI.AddAsset(LrdAssetType.Image, thumbnaillist);
                        }
                        ///exifなど削除を呼び出し
                        await DeleteInfoExclude(thumbnaillist, false);
                    }
                    else // 入力ファイル
                    {
                        TreeViewItem destitem = tree.SelectedItem as TreeViewItem;
                        FolderTreeViewModel.TreeNode filenode = destitem.DataContext as FolderTreeViewModel.TreeNode;

                        if (filenode == null)
                            return;

                        Dictionary<LrdCopyParamType, object> obj2 = new Dictionary<LrdCopyParamType, object>();
                        obj2.Add(LrdCopyParamType.Node, destitem.DataContext);
                        // AppendIn set to true is what sets this Alt copy apart from the Control
                        // copy, which passes only Node.
                        obj2.Add(LrdCopyParamType.AppendIn, true);

                        await Task.Run(() =>
                        {
                            var itemslist = GetCurrentPostionFromPL(GD.PL);
                            LrdMenuCommand mc = new LrdMenuCommand();
                            this.Dispatcher.Invoke(
                                 DispatcherPriority.Send,
                                 new Action(() => { mc.CopyToRegisterFiles_Main(filenode, itemslist.Select((p) => { return p.Item2; }).ToList(), obj2); }));
                        });
                    }
                }
                else
                {
                    /// ムーブ
                    TreeView tree = e.OriginalSource as TreeView;
                    if (tree == null) // アルバムビュー
                    {
                        // In a move from the album view, the IDs are first passed through
                        // CleanUpContet, and only its result is added.
                        var itemslist = GetCurrentPostionFromPL(GD.PL);
                        var thumbnaillist = itemslist.Select((p) => { return p.Item2; });
                        ///exifなど削除を呼び出し
                        var thumbnailcleanlist = CleanUpContet(thumbnaillist);
                        List<LrdAssetID> thumbnaillist2 = new List<LrdAssetID>();
                        foreach (var vv in thumbnailcleanlist)
                        {
                            thumbnaillist2.Add(new LrdAssetID(vv));
                        }
                        // As in the Alt branch, the assets are added only when CDB.Branch()
                        // returns true.
                        bool b = CDB.Branch();
                        if (b)
                        {
                            GD.SDIRI.AddAsset(LrdAssetType.Image, thumbnaillist2);
                        }
                    }
                    else // 入力ファイル
                    {
                        TreeViewItem destitem = tree.SelectedItem as TreeViewItem;
                        FolderTreeViewModel.TreeNode filenode = destitem.DataContext as FolderTreeViewModel.TreeNode;

                        if (filenode == null)
                            return;

                        Dictionary<LrdCopyParamType, object> obj2 = new Dictionary<LrdCopyParamType, object>();
                        obj2.Add(LrdCopyParamType.Node, destitem.DataContext);

                        // The copy runs on the UI thread through Dispatcher.Invoke, the same way
                        // as in the other branches; only the Node option is passed.
                        await Task.Run(() =>
                        {
                            var itemslist = GetCurrentPostionFromPL(GD.PL);
                            LrdMenuCommand mc = new LrdMenuCommand();
                            this.Dispatcher.Invoke(
                                DispatcherPriority.Send,
                                new Action(() => { mc.CopyToRegisterFiles_Main(filenode, itemslist.Select((p) => { return p.Item2; }).ToList(), obj2); }));
                        });
                        ///exifなど削除を呼び出し
                        await DeleteInfoExclude(list);
                    }
                }
            }
            catch (NullReferenceException)
            {
            }
        }

        // EjectMethod: another version's eject (GD.evwatch, FileSystemWatcherHelper, Lrd.FullPath exist nowhere); Ejectif ejects through the core's device command (EjectSelectedDevice, MainWindow.Start.cs).
        /// <summary>
        /// 取り外しボタンクリックイベント(ツールバーのauto機能)
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        protected async void EjectMethod(object sender, RoutedEventArgs e)
        {
            // The handler acts only when the sender is a MainWindow.
            MainWindow mw = sender as MainWindow;
            if (mw == null)
            {
                return;
            }
            // The device to eject is found from the directory path stored in GD under
            // LAST_ELECTED_DIRPATH.
            string path = GD[LrdConstant.LrdGlobalConst.LAST_ELECTED_DIRPATH] as string;
            LrdConstant.LrdFileSystemStatus b = GD.evwatch.status;
            // isMemory appears in the test below with both values, so that branch is taken exactly
            // when the status is MountedIsZero.
            bool isMemory = GD.evwatch.IsRemovableDevice(path);
            ///素材の有無で外すシーケンス分岐
            if ((b == LrdConstant.LrdFileSystemStatus.MountedIsZero && isMemory) ||
               (b == LrdConstant.LrdFileSystemStatus.MountedIsZero && !isMemory))
            {

                // The label and eject icon change to the ejecting state before UnMount is awaited;
                // on failure both are set back and the method returns without stopping the watcher
                // service.
                Sidebinding.sideerrorLabel.Text = Properties.Resources.RES_v03_strEjecting;
                Sidebinding.eject2.ImageResourceKey = "button.eject_02a";
                bool bret = await GD.evwatch.UnMount(Lrd.FullPath.Drive(path, true));
                if (!bret)
                {
                    Sidebinding.sideerrorLabel.Text = Properties.Resources.RES_v03_strSafeEject;
                    Sidebinding.eject2.ImageResourceKey = "button.eject_01a";
                    return;
                }
            }
            else
            {
                // When the status is not MountedIsZero the user must confirm a forced eject;
                // declining returns with nothing changed.
                if (LrdCreateMessagebox.createMessagebox(LrdConstant.LrdCreateMessage.CAUSION_EJECT,
                   null) == true)//強制的に取り外しますか？を表示する
                {
                    Sidebinding.sideerrorLabel.Text = Properties.Resources.RES_v03_strEjecting;
                    Sidebinding.eject2.ImageResourceKey = "button.eject_02a";
                    // The status is forced to MountedIsZero before the unmount, and it stays so
                    // even if the unmount then fails.
                    GD.evwatch.status = LrdConstant.LrdFileSystemStatus.MountedIsZero;
                    bool bret = await GD.evwatch.UnMount(Lrd.FullPath.Drive(path, true));
                    if (!bret)
                    {
                        Sidebinding.sideerrorLabel.Text = Properties.Resources.RES_v03_strSafeEject;
                        Sidebinding.eject2.ImageResourceKey = "button.eject_01a";
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // The watcher service is stopped only after an unmount that succeeded.
            FileSystemWatcherHelper.StopService();
        }

        // AddfavoriteFolder: LrddbRegisterNodeAndUpdate exists nowhere; AddFavoriteFolderif adds or removes the favourite folder with AddRemoveFavoriteNode (MainWindow.Favorites.cs).
        /// <summary>
        /// Favoriteフォルダ追加コマンドハンドラ
        /// </summary>
        /// <param name="sender">MainWindow</param>
        /// <param name="e">RoutedEventArgs</param>
        protected async void AddfavoriteFolder(object sender, RoutedEventArgs e)
        {
            // Three guards must pass: the tree view exists, it has a selected item, and that item
            // is a TreeNode.
            if (Sidebinding.treeview == null)
            {
                return;
            }

            object obj = Sidebinding.treeview.Tree.SelectedItem;
            if (obj == null)
            {
                return;
            }

            FolderTreeViewModel.TreeNode pdt = obj as FolderTreeViewModel.TreeNode;
            if (pdt == null)
            {
                return;
            }
            // お気に入り
            Dictionary<LrdCopyParamType, object> options = new Dictionary<LrdCopyParamType, object>();
            // The only option passed is the selected node.
            options.Add(LrdCopyParamType.Node, pdt);

            // The handler awaits the register and update for the selected node with these options.
            await LrddbRegisterNodeAndUpdate(pdt, options);
        }
    }
}
