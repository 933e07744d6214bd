/*
 * Handles drops onto album edit boxes, toggles folder favourites, finishes registrations,
 * registers files with tags, and refreshes counts and thumbnails after like or favourite changes.
 * Dropped assets are added to the album, dropped folders go to a copy-or-register prompt, and
 * dropped tree nodes are queued for registration. Slow work runs on Task.Factory.StartNew workers,
 * mostly wrapped by GD.TaskStart, and LoadingMarker.Begin/Finish bracket it, with Finish in a
 * finally block. Shared state, above all the current sidebar, is read and written through the GD
 * indexer keyed by LrdGlobalConst values. ILrdCoreException and some other exceptions are caught
 * and dropped, so such failures end a handler without any message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Days.Commnad;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.QueuedCommand;
using Days.Tools;

namespace Days.ClientApplication
{
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Drop handler for an album edit box whose Tag holds the target LrdAlbumID. Asset or
        /// folder payloads are added or offered for copy, and tree-node payloads are queued as
        /// registration tasks.
        /// </summary>
        private async void ImageViewTrash_OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("Assets") || e.Data.GetDataPresent("AssetsFolder"))
            {
                // A sender that is not an LrdAlbumEditBox, or one without an album id in its Tag,
                // is ignored before the loading marker starts, so no Begin is left unmatched.
                LrdAlbumEditBox control = sender as LrdAlbumEditBox;
                if (control == null)
                {
                    return;
                }

                var id = control.Tag as LrdAlbumID;
                if (id == null)
                {
                    return;
                }

                // From here every exit, including the early returns below, passes through the
                // finally block that calls LoadingMarker.Finish.
                LoadingMarker.Begin();
                try
                {

                    // Under the folder sidebar the drop is read as folder ids and sent to the
                    // copy-or-register prompt; in every other sidebar it is read as asset ids and
                    // added to the album directly.
                    if ((LrdCurrentSideBar) this.GD[LrdGlobalConst.CurrentSideBar] ==
                        LrdCurrentSideBar.FileSystem)
                    {

                        var dataFav = e.Data.GetData("AssetsFolder") as IEnumerable<ulong>;
                        if (dataFav == null)
                        {
                            return;
                        }

                        // The album id goes under the Catalog key, so the prompt knows which album
                        // the copied or registered folders belong to.
                        var option =
                            new Dictionary<LrdCopyParamType, object>();
                        option.Add(LrdCopyParamType.Catalog, id);
                        LrdAskCopyOnlyOrCopyRegister(dataFav.ToList(), option);

                    }
                    else
                    {
                        var data = e.Data.GetData("Assets") as IEnumerable<ulong>;
                        if (data == null)
                        {
                            return;
                        }

                        // AddAsset runs on a worker task with the ids copied into an array as its
                        // state argument, so a later change to the drag payload cannot affect the
                        // call.
                        bool ret =
                            await this.GD.TaskStart(
                                Task.Factory.StartNew(
                                    (o) => { pmain.AddAsset(id, o as ulong[]); }, data.ToArray()),
                                MethodInfo.GetCurrentMethod().Name);
                        // A true result from GD.TaskStart ends the handler before the asset count
                        // is refreshed. Only a false result reaches SetNumberOfAsset.
                        if (ret)
                        {
                            return;
                        }

                        this.SetNumberOfAsset(16u);
                    }
                }
                catch (ILrdCoreException ex)
                {
                }
                catch (AggregateException e2)
                {
                }
                finally
                {
                    LoadingMarker.Finish();
                }
            }
            else if (e.Data.GetDataPresent("FolderItem"))
            {
                LrdAlbumEditBox control = sender as LrdAlbumEditBox;
                if (control == null)
                {
                    return;
                }

                LrdAlbumID id = control.Tag as LrdAlbumID;
                // Marked handled as soon as the sender is an album box, even if the node is later
                // rejected. Other handlers therefore do not process this drop.
                e.Handled = true;
                if (id != null)
                {
                    var treeNode = e.Data.GetData("FolderItem") as JalveRio.FolderTreeViewModel.TreeNode;
                    if (treeNode.device == null)
                    {
                        return;
                    }

                    // A node whose files cannot be registered shows the registration error, and
                    // nothing is queued.
                    if (treeNode != null && (treeNode.CanRegisterFiles() == false))
                    {
                        ShowRegisterError();
                        return;
                    }

                    // The options carry both the target album (Catalog) and the source node (Node)
                    // for LrddbRegisterNode.
                    Dictionary<LrdCopyParamType, object> optN =
                        new Dictionary<LrdCopyParamType, object>();
                    optN.Add(LrdCopyParamType.Catalog, id);
                    optN.Add(LrdCopyParamType.Node, treeNode);
                    // The reference on the node is taken before the task is queued, so the node is
                    // already counted as in use when the operation starts.
                    treeNode.AddRefNode();
                    var taskRegister = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, optN, null);
                    // Progress begin, update and end events drive the progress bar and the library
                    // refresh while the queued registration runs.
                    taskRegister.UIBegin += new UIBeginHandler(ProgressbarStart);
                    taskRegister.UIUpdate += new UIUpdateHandler(UpdateLibrary2);
                    taskRegister.UIEnd += new UIEndHander(ProgressbarEnd);
                    oTask.addOperation(taskRegister, treeNode);
                }
            }
        }

        /// <summary>
        /// Adds the folder selected in the sidebar tree to the favourites, or removes it if it is
        /// already a favourite. The device manager registration and the layout's
        /// FavoriteFolderItems list are updated together, and then the favourites root is rebuilt.
        /// </summary>
        private async void AddRemoveFavoriteNode(object sender, RoutedEventArgs e)
        {
            try
            {
                {
                    // The busy flag is set before the first await, and the finally block clears it
                    // on every exit path.
                    if (bAddRemovingFavorite)
                        return;

                    bAddRemovingFavorite = true;


                    // Handles the call only when the sender is the MainWindow itself, because the
                    // tree view is reached through that window's Sidebinding.
                    MainWindow sender_obj = sender as MainWindow;
                    {
                        if (sender_obj == null)
                            return;
                        if (sender_obj.Sidebinding.treeview == null)
                            return;
                        {
                            var SelectedItem = sender_obj.Sidebinding.treeview.Tree.SelectedItem;
                            if (SelectedItem == null)
                                return;

                            var node = SelectedItem as FolderTreeViewModel.TreeNode;
                            if (node == null)
                                return;

                            // The favourites root is found as a tree view item. Its DataContext is
                            // the TreeNode whose children are rebuilt at the end.
                            var item = sender_obj.Sidebinding.treeview.GetDeviceNode(LrdTreeNode.favorite);
                            if (item == null)
                                return;

                            var tvit = item.DataContext as
                                       JalveRio.FolderTreeViewModel.TreeNode;
                            if (tvit == null)
                                return;

                            // Folder Favorite List Get
                            if (this.GD[LrdGlobalConst.DeviceManager] == null)
                                return;
                            var _mdm = this.GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                            if (_mdm == null)
                                return;

                            var layout =
                                (LayoutSetting) (this.GD[LrdGlobalConst.LayoutSetting]);
                            if (layout == null)
                                return;
                            // Entries are (display name, URI) pairs. When the layout holds no
                            // list, a new empty local list is used, so the membership check below
                            // finds nothing.
                            var _list = layout.FavoriteFolderItems;
                            if (_list == null)
                            {
                                _list = new List<Tuple<string, string>>();
                            }

                            // 結果検証(リストにあるか？)
                            var NodePath = node.thisNode.GetURI();
                            // dist is true when no entry's URI (Item2) equals the node's URI.
                            // Example: with the list [("Photos", "/pics")] and NodePath "/pics",
                            // FirstOrDefault finds the entry and dist is false.
                            var dist = await Task.Factory.StartNew((arg) =>
                            {
                                Tuple<string, List<Tuple<string, string>>> task_list =
                                    arg as Tuple<string, List<Tuple<string, string>>>;
                                var task_resilt = task_list.Item2.FirstOrDefault((p) => p.Item2 == task_list.Item1);
                                if (task_resilt == null)
                                {
                                    return true;
                                }

                                return false;
                            }, new Tuple<string, List<Tuple<string, string>>>(NodePath, _list));
                            // Add only when the node is not marked as a favourite and its URI is
                            // absent from the list. Remove only when it is marked and its URI is
                            // present. Any mismatch returns without changes.
                            if (node.IsFavorite == false)
                            {
                                // リストにない場合は追加
                                if (dist == false)
                                    return;

                                // Set before the tree is rebuilt so that child creation already in
                                // progress under the favourites root is cancelled.
                                tvit.ChildrenCreateCancel = true;
                                // お気に入りフォルダ登録をし、リストに表示する
                                if (node.thisNode == null)
                                    return;
                                var uri = node.thisNode.GetURI();
                                _mdm.RegisterFavoriteNode(uri);
                                // The new entry keeps the display name first and the URI second,
                                // the layout the dist check reads.
                                _list.Add(new Tuple<string, string>(node.thisNode.GetDisplayName(), uri));
                            }
                            else
                            {
                                // リストにある場合は削除
                                if (dist)
                                    return;

                                // Set before the tree is rebuilt so that child creation already in
                                // progress under the favourites root is cancelled.
                                tvit.ChildrenCreateCancel = true;
                                // お気に入りフォルダ削除をし、リストから削除する
                                var snode = node.RootTree.thisNode;
                                if (snode == null)
                                    return;
                                var uri = snode.GetURI();
                                _mdm.UnregisterFavoriteNode(uri);
                                // Tuple equality compares items by value, so the entry is removed
                                // only if both the display name and the URI match a stored pair.
                                _list.Remove(new Tuple<string, string>(snode.GetDisplayName(), uri));

                                // After a removal the sidebar state is reset to NoAssets and the
                                // thumbnails are refreshed.
                                this.GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.NoAssets;
                                UpdateThumbnail.Update();
                            }

                            // Existing favourite child nodes are cleared and disposed before
                            // UpdateChild recreates them from the updated registrations.
                            sender_obj.Sidebinding.treeview.FavoriteNodeClearDispose();
                            // Items再描画
                            tvit.UpdateChild();
                            item.IsSelected = false;
                        }
                    }
                }
            }
            catch (System.NullReferenceException ex)
            {
            }
            catch (ILrdCoreException ex)
            {
            }
            finally
            {
                bAddRemovingFavorite = false;
            }
        }

        /// <summary>
        /// Completion callback for a registration. It takes the refresh target from the option
        /// dictionary, Catalog first and FolderId otherwise, and records any registered asset id as
        /// the selected asset.
        /// </summary>
        private async void RegisterCompleted(object obj)
        {
            try
            {
                var option = obj as Dictionary<LrdCopyParamType, object>;
                object target = null;
                // If obj is not an option dictionary, target stays null and is still passed to the
                // refresh.
                if (option != null)
                {
                    if (option.ContainsKey(LrdCopyParamType.Catalog))
                    {
                        target = option[LrdCopyParamType.Catalog];
                    }
                    else if (option.ContainsKey(LrdCopyParamType.FolderId))
                    {
                        target = option[LrdCopyParamType.FolderId];
                    }

                    if (option.ContainsKey(LrdCopyParamType.AssetID))
                    {
                        // The asset id is stored as a string under kSelectedAssetId.
                        GD[LrdGlobalConst.kSelectedAssetId] =
                            (option[LrdCopyParamType.AssetID] as LrdAssetID).id.ToString();
                    }
                }

                // The close-progress and refresh step is marshalled to the UI dispatcher. Awaiting
                // the operation keeps the finally block's EndCircle until that step has finished.
                await Application.Current.Dispatcher.BeginInvoke(new Action<object>(CloseProgressAndUpdateThumbAndCount),
                                                                 new object[] { target });
            }
            catch (InvalidOperationException ex)
            {
            }
            catch (ILrdCoreException ex)
            {
            }
            catch (ApplicationException ex)
            {
            }
            finally
            {
                EndCircle();
            }
        }

        /// <summary>
        /// Registers the selected image files into the folder selected in the tree. Every tag
        /// control found in TransferGrid supplies one tag setting, and all of them go to the
        /// register command.
        /// </summary>
        private async void RegisterSelectedFilesWithTags(object sender, RoutedEventArgs e)
        {
            var mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow == null)
                return;

            // The selection dictionary's values are used as asset ids. An empty or null selection
            // ends the handler before the tree is checked.
            var selected = await mainWindow.CreateSelectedItemDictironay(GetCommandTargetImageFile(sender, e));
            if (selected == null || selected.Count == 0)
                return;

            var assetIds = selected.Select((p) => p.Value).ToList();
            if (mainWindow.Sidebinding.treeview == null)
                return;
            var SelectedItem = mainWindow.Sidebinding.treeview.Tree.SelectedItem;
            if (SelectedItem == null)
                return;
            var node = SelectedItem as FolderTreeViewModel.TreeNode;
            if (node == null)
                return;

            var tagControls = new List<LrdCreateTagControl>();
            var tags = new List<Tuple<LrdImportTag, ulong>>();
            // Collects every LrdCreateTagControl in TransferGrid's visual tree. Each one gives one
            // (tag, value) pair for the Taglist option.
            VirtualTreeTools.FindVisualChild<LrdCreateTagControl>(TransferGrid, tagControls);
            foreach (var tagControl in tagControls)
            {
                var setting = tagControl.GetTagSetting();
                tags.Add(new Tuple<LrdImportTag, ulong>(setting.Item1, setting.Item2));
            }

            var option = new Dictionary<LrdCopyParamType, object>();
            option.Add(LrdCopyParamType.Taglist, tags);
            option.Add(LrdCopyParamType.Node, node);
            var cmd = new LrdMenuCommand();
            cmd.CopyToRegisterFiles_Main(node, assetIds, option);
        }

        /// <summary>
        /// Refreshes after a like reaction, depending on the current sidebar. SetNumberOfAsset is
        /// called on every path, but the thumbnail view is reloaded only when the change can affect
        /// what is shown.
        /// </summary>
        private async void SmartViewer_LikeReaction(object obj)
        {
            LrdSmartCatalogID LrdSmartCatalogID = null;
            uint OldItemCount = 0;
            uint NewItemCount = 0;
            switch ((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar])
            {
                case LrdCurrentSideBar.NoAssets:
                    {
                        UpdateThumbnailViewAddSearch();

                        SetNumberOfAsset(147u);
                        return;
                    }
                // In favourite folders the thumbnails reload only when the argument is a
                // FavoriteItem. The count is updated either way.
                case LrdCurrentSideBar.FavoriteFolders:
                    {
                        SetNumberOfAsset(147u);
                        if ((obj as FavoriteItem) != null)
                        {
                            UpdateThumbnailViewAddSearch();
                        }

                        return;
                    }
                // The count is updated before the argument is checked. Thumbnails reload only when
                // the reacted album is the active album.
                case LrdCurrentSideBar.Album:
                    {
                        SetNumberOfAsset(147u);
                        var albumId = obj as LrdAlbumID;
                        if (albumId == null)
                        {
                            return;
                        }

                        if ((GD[LrdGlobalConst.LbName_ActiveAlbumID] != null)
                            && ((LrdAlbumID) (GD[LrdGlobalConst.LbName_ActiveAlbumID]) == albumId))
                        {
                            UpdateThumbnailViewAddSearch();
                        }

                        return;
                    }
                // Smart catalog counts are read before and after SetNumberOfAssetSmart, and
                // thumbnails reload only when the count changed. Example: 12 before and 13 after
                // gives a reload, while 12 and 12 gives none.
                case LrdCurrentSideBar.SearchSmart:
                    {
                        if (GD[LrdGlobalConst.SmartCatalogID] != null)
                        {
                            LrdSmartCatalogID = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                            if (LrdSmartCatalogID == null)
                            {
                                return;
                            }

                            OldItemCount = Sidebinding.smart.GetItemCount(LrdSmartCatalogID);
                            await SetNumberOfAssetSmart(LrdSmartCatalogID.id);
                            NewItemCount = Sidebinding.smart.GetItemCount(LrdSmartCatalogID);
                            if (OldItemCount != NewItemCount)
                            {
                                UpdateThumbnailViewAddSearch();
                            }
                        }

                        SetNumberOfAsset(147u);
                        return;
                    }
            }

            // Any sidebar not listed in the switch only gets the count update.
            SetNumberOfAsset(147u);
        }

        /// <summary>
        /// Sets the favourite level of the given assets in the database and then refreshes the
        /// cached favourite state of the current selection.
        /// </summary>
        internal async void SetFavoriteAsset(IEnumerable<ulong> ids, int level)
        {
            LoadingMarker.Begin();

            try
            {
                // The selection is read here, before the worker starts, and passed in with the id
                // array as one tuple argument.
                var list = GetCurrentSelectionItems();
                Tuple<ulong[], System.Collections.IList> intput =
                    new Tuple<ulong[], System.Collections.IList>(ids.ToArray(), list);

                var retObj =
                    await GD.TaskStart(Task.Factory.StartNew((arg) =>
                    {
                        var input = arg as Tuple<ulong[], System.Collections.IList>;

                        // The id vector wraps one LrdAssetID per input id and is disposed right
                        // after AddFavoriteAsset.
                        using (ILrdAssetIDVector id_ids = new ILrdAssetIDVector(
                            (from z
                                 in input.Item1 select new LrdAssetID(z)).ToList()))
                        {
                            GD.DB.AddFavoriteAsset(id_ids, level);
                        }

                        releaseCurrentCriteria();

                        // Every selection item is treated as an ImageFile. Its favourite cache is
                        // cleared and MyFavoriteCount is read before NotifyFavorite is raised.
                        foreach (var item in input.Item2)
                        {
                            LrdImageItem.ImageFile iz = item as LrdImageItem.ImageFile;
                            iz.ClearFavorite();
                            var x = iz.MyFavoriteCount;
                            iz.NotifyFavorite();
                        }
                    }, intput), System.Reflection.MethodBase.GetCurrentMethod().Name);
                // As in the drop handler, a true result from GD.TaskStart skips the count and
                // favourite refresh below.
                if (retObj)
                {
                    return;
                }

                this.SetNumberOfAsset(2u);
                // Runs only after the database update task has finished, so UpdateFavorite sees
                // the new level.
                this.pmain.UpdateFavorite(level);
            }
            catch (ILrdCoreException ex)
            {
            }
            catch (AggregateException e2)
            {
            }
            finally
            {
                LoadingMarker.Finish();
            }
        }
    }
}
