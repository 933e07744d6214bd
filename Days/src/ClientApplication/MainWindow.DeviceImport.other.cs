// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.DeviceImport.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // UpdateThumbnail(object, CancellationToken), a thumbnail loader that nothing calls (OnThumbnailViewUpdated exists nowhere); its name hid the class UpdateThumbnail that the main line calls.
        private async void UpdateThumbnail(object arg, CancellationToken ct)
        {
            // Only ApplicationException is caught here, so any other exception thrown while the
            // view is rebuilt leaves this async void method.
            try
            {
                // The argument is read as a tuple: Item1 is the criteria for the new view, Item2
                // is the content database, and Item3 chooses between clearing the database's check
                // state and restoring each item's own check flag.
                var args = arg as Tuple<ILrdAssetCriteria, ILrdContentDB, bool>;
                // nullが入ることがある
                if (null == args.Item2)
                {
                    // Returning here leaves CurrentViewCriteria as it was, and skips both the view
                    // rebuild and the UpDateViewEvent signal.
                    return;
                }

                if (null != this.CurrentViewCriteria)
                {
                    // The previous criteria are disposed before being replaced; without new ones
                    // the field is left empty.
                    this.CurrentViewCriteria.Dispose();
                    this.CurrentViewCriteria = null;
                }
                if (null != args.Item1)
                {
                    // The field holds a copy of Item1 wrapped in shared_ref, so disposing it later
                    // does not touch the caller's criteria; MakeAssetView still receives Item1
                    // itself.
                    this.CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(args.Item1.CreateCopy());
                }

                // The value is passed to MakeAssetView as its scroll-clearing argument, and it
                // also decides below whether the UI-thread callback runs.
                bool isClearScroll = true;
                {
                    // lockTaken is set only when Monitor.Enter actually gets dblockobj, so the
                    // finally block releases the lock only when this thread holds it.
                    bool lockTaken = false;

                    try
                    {
                        // MakeAssetView runs while dblockobj is held, so any other code that locks
                        // the same object waits until the view has been rebuilt from the database.
                        Monitor.Enter(this.dblockobj, ref lockTaken);
                        this.MakeAssetView(args.Item1, ct, args.Item2, true, isClearScroll, false, false);
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(this.dblockobj);
                        }
                    }
                }

                // The event is set after the lock is released, so code waiting on UpDateViewEvent
                // wakes only after the new view exists.
                UpDateViewEvent.Set();

                // With Item3 false, each ImageFile's checkItem is copied from its bCheckItem; with
                // Item3 true, the database's check state is cleared instead.
                if (false == args.Item3)
                {
                    // チェック状態の反映
                    ImageFile[] vec = GD.PL.getArray();
                    // bClosing and the token are checked after each item, so closing the window or
                    // cancelling stops the copy partway through.
                    foreach (ImageFile f in vec)
                    {
                        f.checkItem = f.bCheckItem;
                        if (bClosing || ct.IsCancellationRequested)
                        {
                            // An early return leaves the items not yet reached with their old
                            // checkItem values, and it also skips the OnThumbnailViewUpdated
                            // callback.
                            return;
                        }
                    }
                }
                else
                {
                    // Clearing happens through GD.DB, not through the Item2 database that the view
                    // was built from.
                    GD.DB.ClearCheckState();
                }

                if (isClearScroll && null != Application.Current)
                {
                    // Dispatcher.Invoke runs OnThumbnailViewUpdated synchronously on the UI
                    // thread, passing the same token and the Item3 flag.
                    Application.Current.Dispatcher.Invoke(new Action<CancellationToken, bool>(this.OnThumbnailViewUpdated), ct, args.Item3);
                }
            }

            catch (ApplicationException) { }
        }

        // SetFloatingItemCount: no caller, and it reads another version's sidebar (AlbumtreeView, FaceTreeView, SearchListView, TreeItemBase, SideBind.favo/float_image exist nowhere).
        /// <summary>
        /// フローティングアイテム数を計算する
        /// </summary>
        private async void SetFloatingItemCount()
        {
            try
            {
                // The count is taken only when the sidebar binding and its floating-image menu
                // both exist.
                if (null != this.Sidebinding && null != this.Sidebinding.float_image)
                {
                    // The database is read once into DB, and the background lambda uses that same
                    // object for both the count and the page-number refresh.
                    var DB = this.GD.DB;
                    // cri is created on the calling thread but disposed in the lambda's finally
                    // block, so it is released whether the count succeeds or throws.
                    var cri = ChangeNonDispCriteria(true);
                    // The lambda runs through SetNumberTF and GD.TaskStart under this method's
                    // name; after the await, Item2 of the result holds the count.
                    var task = await GD.TaskStart(SetNumberTF.StartNew(() =>
                    {
                        uint count = 0;
                        try
                        {
                            // The count covers only assets in the FLOATING_ONLY state, with no
                            // further criteria.
                            count = DB.GetCountOfAsset(null, ILrdContentDB.AssetStateFilter.FLOATING_ONLY);
                        }
                        finally
                        {
                            // The refresh sits in finally, so it runs even when the count throws,
                            // but only while the floating sidebar item is the current one.
                            if (this.CurrentSideBarItem == LrdCurrentSideBar.LRD_CUR_SIDEBAR_PC_FLOATING)
                            {
                                ThumbnailViewUpdatePageNumber(this.CurrentViewCriteria, true, this.TmpCTS.Token, DB);
                            }

                            if (null != cri)
                            {
                                cri.Dispose();
                            }
                        }

                        return count;
                    }), System.Reflection.MethodBase.GetCurrentMethod().Name);

                    Days.JalveRio.Floating menu = this.Sidebinding.float_image;
                    if (null != menu)
                    {
                        // The menu is read again after the await, and SetCount receives the uint
                        // count from Item2.
                        menu.SetCount(task.Item2);
                    }
                }
            }
            catch (ILrdCoreException)
            {
            }
        }

        // SetSmartCatalogItemCount: no caller, and it reads another version's sidebar (AlbumtreeView, FaceTreeView, SearchListView, TreeItemBase, SideBind.favo/float_image exist nowhere).
        /// <summary>
        /// スマートカタログの数を計算する
        /// </summary>
        private void SetSmartCatalogItemCount(object m_Album, List<LrdAssetID> list, uint num = 1)
        {
            try
            {
                // Nothing is counted unless SearchListView exists.
                if (null != this.SearchListView)
                {
                    var DB = this.GD.DB;

                    // cri and the criteria creator are disposed when the using blocks end; this
                    // comes after task.Result below has waited for the lambda that uses them.
                    using (var cri = ChangeNonDispCriteria(true))
                    using (var criteria = DB.GetAssetCriteriaCreator())
                    {
                        // m_Album is passed in as the task's state argument and is cast to
                        // LrdSmartCatalogID inside the lambda.
                        var task = GD.TaskStart(SetNumberTF.StartNew((arg) =>
                        {
                            uint count = 0;
                            LrdSmartCatalogID m_SmartCatalog_id = arg as LrdSmartCatalogID;
                            using (ILrdAssetSmartCatalog SmartCatalog = GD.DB.GetSmartCatalog(m_SmartCatalog_id))
                            using (var base_criteria = SmartCatalog.GetAssetCriteria())
                            using (var c = criteria.And(base_criteria, cri))
                            {
                                // The count is the smart catalog's own criteria combined with cri
                                // by And.
                                count = DB.GetCountOfAsset(c);
                            }

                            // The page number is refreshed only when the counted catalog equals
                            // the smart catalog ID stored in GD.
                            if (GD[LrdGlobalConst.SmartCatalogID] != null)
                            {
                                LrdSmartCatalogID smartid = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                                if (m_SmartCatalog_id == smartid)
                                {
                                    ThumbnailViewUpdatePageNumber(this.CurrentViewCriteria, false, this.TmpCTS.Token, DB);
                                }
                            }
                            return count;
                        }, m_Album), System.Reflection.MethodBase.GetCurrentMethod().Name);

                        TreeItemBase treeitem = (this.SearchListView.items as PrepareSearchCatalogCollection).GetSearchCatalogitem(m_Album as LrdSmartCatalogID);
                        if (null != treeitem)
                        {
                            // Reading task.Result blocks this thread until the background count
                            // has finished.
                            treeitem.CountNumber = task.Result.Item2;
                        }
                    }

                    // RefreshSelect runs even when no tree item was found for the catalog.
                    this.SearchListView.RefreshSelect();
                }
                return;
            }
            catch (ILrdCoreException)
            {
            }
        }

        // SetFacePeopleItemCount: no caller, and it reads another version's sidebar (AlbumtreeView, FaceTreeView, SearchListView, TreeItemBase, SideBind.favo/float_image exist nowhere).
        /// <summary>
        /// 顔人物の数を計算する
        /// </summary>
        private void SetFacePeopleItemCount(object m_Album, List<LrdAssetID> list, uint num = 1)
        {
            try
            {
                if (null != this.FaceTreeView)
                {
                    var DB = this.GD.DB;

                    // This counter applies no ChangeNonDispCriteria; it counts only the asset IDs
                    // that were passed in.
                    var task = GD.TaskStart(SetNumberTF.StartNew(() =>
                    {
                        uint count = 0;
                        using (var criteria_creator = DB.GetAssetCriteriaCreator())
                        using (var criteria = new ILrdAssetIDVector())
                        {
                            // Every ID in list goes into the vector, and the count is how many of
                            // those assets pass the NormalMask state filter.
                            foreach (var item in list)
                            {
                                criteria.Add(item);
                            }
                            using (var c = criteria_creator.AssetIDs(criteria))
                            {
                                count = DB.GetCountOfAsset(c, ILrdContentDB.AssetStateFilter.NormalMask);
                            }
                        }
                        return count;
                    }), System.Reflection.MethodBase.GetCurrentMethod().Name);

                    TreeItemBase treeitem = (this.FaceTreeView.items as PrepareFaceCatalogCollection).GetPeopleitem(m_Album as LrdReferenceID);
                    if (null != treeitem)
                    {
                        // task.Result blocks here until the count has been taken.
                        treeitem.CountNumber = task.Result.Item2;
                    }
                }
                return;
            }
            catch (ILrdCoreException)
            {
            }
        }

        // SetFavoriteItemCount: no caller, and it reads another version's sidebar (AlbumtreeView, FaceTreeView, SearchListView, TreeItemBase, SideBind.favo/float_image exist nowhere).
        /// <summary>
        /// お気に入りの項目数を計算する
        /// </summary>
        private async void SetFavoriteItemCount()
        {
            try
            {
                if (null != this.Sidebinding && null != this.Sidebinding.favo)
                {
                    var DB = this.GD.DB;
                    // This cri is only disposed in finally; the count itself uses a separate
                    // ChangeNonDispCriteria(false) result.
                    var cri = ChangeNonDispCriteria(true);

                    var task = await GD.TaskStart(SetNumberTF.StartNew(() =>
                    {
                        uint count = 0;

                        try
                        {
                            using (var criteria_creator = DB.GetAssetCriteriaCreator())
                            {
                                // Assets marked as favourite by Favorite(1, true) are combined by
                                // And with the non-display criteria, and only those are counted.
                                using (var c1 = criteria_creator.Favorite(1, true))
                                using (var c2 = criteria_creator.And(c1, ChangeNonDispCriteria(false)))
                                {
                                    count = DB.GetCountOfAsset(c2);
                                }
                            }
                        }
                        finally
                        {
                            // The refresh runs in finally while Favorite is the current sidebar
                            // item, so it also happens when the count throws.
                            if (this.CurrentSideBarItem == LrdCurrentSideBar.Favorite)
                            {
                                ThumbnailViewUpdatePageNumber(this.CurrentViewCriteria, false, this.TmpCTS.Token, DB);
                            }
                            if (null != cri)
                            {
                                cri.Dispose();
                            }
                        }

                        return count;
                    }), System.Reflection.MethodBase.GetCurrentMethod().Name);

                    Days.JalveRio.Favorite menu = this.Sidebinding.favo;
                    if (null != menu)
                    {
                        // SetCount receives the uint count taken from Item2 after the await.
                        menu.SetCount(task.Item2);
                    }
                }
            }
            catch (ILrdCoreException)
            {
            }
        }

        // SetAllItemCount: no caller; another version's album tree (AlbumtreeView, PrepareAlbumCollection exist nowhere).
        /// <summary>
        /// 全体の項目数を計算する
        /// </summary>
        private async void SetAllItemCount(ILrdAssetCriteria cri, ILrdContentDB DB)
        {
            // Unlike the other counters, this method has no try block, so an ILrdCoreException
            // from the task reaches the caller's context.
            if (null != this.Sidebinding && null != this.Sidebinding.allmenu)
            {
                var task = await GD.TaskStart(SetNumberTF.StartNew(() =>
                {
                    uint count = 0;
                    try
                    {
                        // The caller's cri is consumed: it is disposed in finally after the count.
                        count = DB.GetCountOfAsset(cri);
                    }
                    finally
                    {
                        if (this.CurrentSideBarItem == LrdCurrentSideBar.LRD_CUR_SIDEBAR_FILE)
                        {
                            ThumbnailViewUpdatePageNumber(this.CurrentViewCriteria, false, this.TmpCTS.Token, DB);
                        }

                        if (null != cri)
                        {
                            cri.Dispose();
                        }
                    }

                    return count;
                }), System.Reflection.MethodBase.GetCurrentMethod().Name);

                // allmenu is not checked for null again after the await.
                this.Sidebinding.allmenu.SetCount(task.Item2);
            }
        }

        // AlbumAddMediaItems_AlbumUp: no caller; another version's album tree (AlbumtreeView, PrepareAlbumCollection, TreeItemBase exist nowhere).
        void AlbumAddMediaItems_AlbumUp(object m_Album, List<LrdAssetID> list, uint num, uint allSameAlbumNum)
        {
            try
            {
                if (null != this.AlbumtreeView)
                {
                    var DB = this.GD.DB;

                    using (var cri = ChangeNonDispCriteria(true))
                    using (var criteria = DB.GetAssetCriteriaCreator())
                    {
                        // m_Album is the task's state argument and is cast to LrdAlbumID inside
                        // the lambda.
                        var task = GD.TaskStart(SetNumberTF.StartNew((arg) =>
                        {
                            uint count = 0;
                            LrdAlbumID id = arg as LrdAlbumID;
                            // The count is the album's assets combined by And with cri.
                            using (var base_criteria = criteria.AlbumID(id))
                            using (var c = criteria.And(base_criteria, cri))
                            {
                                count = DB.GetCountOfAsset(c);
                            }

                            if (null != GD[LrdGlobalConst.LbName_ActiveAlbumID])
                            {
                                // The active album ID is cast directly, so a value of any other
                                // type throws InvalidCastException instead of being skipped.
                                LrdAlbumID open_id = (LrdAlbumID)GD[LrdGlobalConst.LbName_ActiveAlbumID];
                                if (id == open_id)
                                {
                                    ThumbnailViewUpdatePageNumber(this.CurrentViewCriteria, false, this.TmpCTS.Token, DB);
                                }
                            }
                            return count;
                        }, m_Album), System.Reflection.MethodBase.GetCurrentMethod().Name);

                        // The tree item is looked up by m_Album cast to LrdAlbumID, and it gets
                        // the count only if it is found.
                        TreeItemBase treeitem = (this.AlbumtreeView.items as PrepareAlbumCollection).GetAlbumitem((LrdAlbumID)m_Album);
                        if (null != treeitem)
                        {
                            // task.Result blocks until the count has finished.
                            treeitem.CountNumber = task.Result.Item2;
                        }
                    }

                    // The album tree's selection is refreshed even when no tree item was updated.
                    this.AlbumtreeView.RefreshSelect();
                }
                return;
            }
            catch (ILrdCoreException)
            {
            }
        }
    }
}
