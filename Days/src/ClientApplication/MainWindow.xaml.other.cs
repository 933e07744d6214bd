// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.xaml.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // TreeView_SelectedChanged of an album group tree (TreeViewItemx, which exists nowhere): the folder tree that Sidebar.cs hooks is handled by MainWindow.SidebarNavigation.cs's copy.
        /// <summary>
        /// TreeView change event handler
        /// </summary>
        private async void TreeView_SelectedChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Nothing past this log runs while _TreeItemRefreshing is true or AssetCriteria is
            // null; the exit log below still runs.
            Utility.LogComment("TreeChanged", "Enter Sel -> {0} Ref -> {1}", CurrentSideBarItem, _TreeItemRefreshing);

            // Both guards are read once on entry, so a refresh that starts while this async
            // handler is running doesn't stop it part-way.
            if (!_TreeItemRefreshing && AssetCriteria != null)
            {
                // Only TreeViewItemx selections are handled; any other new value, including null
                // when the selection is cleared, skips the work.
                TreeViewItemx t = e.NewValue as TreeViewItemx;
                if (t != null)
                {
                    CheckOrderParameter();

                    // changed is taken before CheckToNeedClearPreview runs, so it compares against
                    // the sidebar item that was current when the handler was entered.
                    bool changed = CurrentSideBarItem != LrdCurrentSideBar.Album;
                    CheckToNeedClearPreview(LrdCurrentSideBar.Album);
                    // Arriving from another sidebar item always rebuilds the view. Staying within
                    // the album item rebuilds only when the stored active ID differs from the
                    // node's.
                    if (changed)
                    {
                        // Every rebuild path runs the same order: PrepareNewSidebarItem, restore
                        // Order from PreOrder, ClearPreview, then set the active ID, then
                        // UpdateThumbanil.
                        PrepareNewSidebarItem(t, true);
                        this.Order = this.PreOrder;

                        ClearPreview(true);

                        if (t.Tag != null)
                        {
                            // A depth-0 node's Tag is a bare ulong album ID and becomes an
                            // LrdAlbumID. A deeper node's Tag is a (parent, own) ulong tuple and
                            // becomes an LrdAlbum_GroupID. Any other Tag type throws
                            // InvalidCastException here.
                            if (0 == t.Depth)
                            {
                                GD[LrdGlobalConst.LbName_ActiveAlbumID] = (object)new LrdAlbumID((ulong)t.Tag);
                            }
                            else
                            {
                                var gft = (Tuple<ulong, ulong>)t.Tag;
                                Utility.LogInfo("TreeChanged", "2深さ以上のTreeが選択されました。(depth={0}) FParent:{1} Me:{2}", t.Depth, gft.Item1, gft.Item2);
                                GD[LrdGlobalConst.LbName_ActiveAlbumID] = (object)new LrdAlbum_GroupID(gft.Item1, gft.Item2);
                            }
                            UpdateThumbanil(t);
                        }
                    }
                    else
                    {
                        // Here the album item was already current. Reselecting the album or group
                        // that GD already holds does nothing.
                        if (t.Tag != null)
                        {
                            if (0 == t.Depth)
                            {
                                // The null check comes first, so the cast only runs when some
                                // active ID is stored.
                                if (GD[LrdGlobalConst.LbName_ActiveAlbumID] == null
                                    || (LrdAlbumID)GD[LrdGlobalConst.LbName_ActiveAlbumID] != new LrdAlbumID((ulong)t.Tag))
                                {
                                    PrepareNewSidebarItem(t, true);
                                    this.Order = this.PreOrder;

                                    ClearPreview(true);

                                    GD[LrdGlobalConst.LbName_ActiveAlbumID] = (object)new LrdAlbumID((ulong)t.Tag);
                                    UpdateThumbanil(t);
                                }
                            }
                            else
                            {
                                var gft = (Tuple<ulong, ulong>)t.Tag;
                                Utility.LogInfo("TreeChanged", "いきなり2深さ以上のTreeが選択されました。(depth={0}) FParent:{1} Me:{2}", t.Depth, gft.Item1, gft.Item2);
                                if (GD[LrdGlobalConst.LbName_ActiveAlbumID] == null
                                    || (LrdAlbum_GroupID)GD[LrdGlobalConst.LbName_ActiveAlbumID] != new LrdAlbum_GroupID(gft.Item1, gft.Item2))
                                {
                                    PrepareNewSidebarItem(t, true);
                                    this.Order = this.PreOrder;

                                    ClearPreview(true);

                                    GD[LrdGlobalConst.LbName_ActiveAlbumID] = (object)new LrdAlbum_GroupID(gft.Item1, gft.Item2);
                                    UpdateThumbanil(t);
                                }
                            }
                        }
                        else
                        {
                            // An untagged node resets the view only if an active ID is stored.
                            // PrepareNewSidebarItem gets false, UpdateThumbanil gets null, and the
                            // stored ID is left in GD.
                            if (GD[LrdGlobalConst.LbName_ActiveAlbumID] != null)
                            {
                                PrepareNewSidebarItem(t, false);
                                this.Order = this.PreOrder;

                                ClearPreview(true);

                                UpdateThumbanil(null);
                            }
                        }
                    }
                }
            }

            Utility.LogComment("TreeChanged", "Exit Sel -> {0}", CurrentSideBarItem);
        }

        // NonDisplayList: the same field is built from MainWindow.ImportManager.cs beside its accessors.
        private List<Tuple<int, ImageFile>> NonDisplayList;

        // Lines of ChangeThumbnailToAllfiles (criteria through GetAssetCriteriaForRegisteredData, AssetOrderItem and an
        // LrdAssetOrderSetting with Init/Reload, which exist nowhere); the section is shown from CurrentSideBarItem as the others are:
                var cnd = GetAssetCriteriaForRegisteredData();
                /// <summary>
                /// The callback runs after each criteria change. It reads a fresh order setting
                /// from GD and, only for the two CREATED sort types, reloads the window's current
                /// Order with that type; any other stored sort leaves Order untouched.
                /// </summary>
                cnd.SetPostAssetCriteriaChanged(delegate() // 検索条件が変更された後に前回ソートタイプがCREATEDのAssetOrderを更新
                {
                    // This local PreOrder hides the window's PreOrder member. It is a new setting
                    // read from GD, not the order saved when the item was selected.
                    LrdAssetOrderSetting PreOrder = new LrdAssetOrderSetting();
                    PreOrder.Init(GD);
                    if (PreOrder.Order == AssetOrderItem.CREATED ||
                        PreOrder.Order == AssetOrderItem.CREATED_DESCENDING)
                    {
                        this.Order.Reload(PreOrder.Order);
                    }
                });

        // Lines of ChangeThumbnailToMyFavoriteOnly (criteria through GetAssetCriteriaForRegisteredData, AssetOrderItem and an
        // LrdAssetOrderSetting with Init/Reload, which exist nowhere); the section is shown from CurrentSideBarItem as the others are:
                var cnd = GetAssetCriteriaForRegisteredData();
                /// <summary>
                /// Same as the all-files criteria apart from the favourite filter, which is
                /// switched on before the callback is attached.
                /// </summary>
                cnd.EnableMyFavorite = true;
                cnd.SetPostAssetCriteriaChanged(delegate() // 検索条件が変更された後に前回ソートタイプがCREATEDのAssetOrderを更新
                {
                    LrdAssetOrderSetting PreOrder = new LrdAssetOrderSetting();
                    PreOrder.Init(GD);
                    if (PreOrder.Order == AssetOrderItem.CREATED ||
                        PreOrder.Order == AssetOrderItem.CREATED_DESCENDING)
                    {
                        this.Order.Reload(PreOrder.Order);
                    }
                });
    }
}
