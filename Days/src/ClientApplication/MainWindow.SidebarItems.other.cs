// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.SidebarItems.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // RemoveAlbum and RemoveSmartAlbum: another version's removal (GetUIAsset, ReflectSearch, LrdCommonQTFunction2, Smartsortsetting exist nowhere); an album dropped on the trash is removed with LrdMenuCommand.RemoveAlbumCommand / RemoveSmartAlbumCommand.
        private async void RemoveAlbum(LrdAlbumID id)
        {
            ILrdContentDB db = GetCurrentDB();
            if (db != null)
            {
                using (var ui = db.GetUIAsset())
                {
                    // On ReadUIError, the method returns before any album is removed.
                    var res = await TaskUpdateUI(ui, db.GetReadThreadID());
                    if (res == LrdGlobalConst.ReadUIError) return;

                    if (ui == null) return;

                    using (LrdAssetAlbum album = db.GetAlbum(id))
                    {
                        if (album == null) return;
                        // Only the album's first asset decides which folder is searched.
                        ulong Aid = album.GetAsset(0);
                        // For a path "C:\Pics\Trip\img.jpg", DirectoryInfo's Parent.FullName below
                        // is "C:\Pics\Trip".
                        string directory = ui.GetFilePath(Aid, LrdCommonQTFunction2.IsFullScreen());

                        if (directory != null)
                        {
                            var dirInfo = new DirectoryInfo(directory);
                            using (LrdSearchCondition cond = new LrdSearchCondition())
                            {
                                cond.SetIncludedFolder(dirInfo.Parent.FullName);
                                using (ILrdAssetIDVector avec = ui.Search(cond))
                                {
                                    // The search result over that folder is reflected into the
                                    // database before the album is removed.
                                    db.ReflectSearch(avec);
                                }
                            }
                        }
                        // The album is removed even when no file path was found.
                        db.RemoveAlbum(id);
                    }



                }



                // The album order is then rewritten from the sidebar items' Tag values, in their
                // current order. Any tag that is not an LrdAlbumID is added as null.
                var list = Sidebinding.album.INItems();
                using (ILrdAlbumIDVector alist = new ILrdAlbumIDVector())
                {
                    foreach (LrdAlbumEditBox a in list)
                    {
                        alist.Add(a.Tag as LrdAlbumID);
                    }

                    db.SetAlbumOrder(alist);
                }
            }


        }

        // (see above)
        private async void RemoveSmartAlbum(LrdSmartCatalogID id)
        {
            ILrdContentDB db = GetCurrentDB();
            if (db == null) return;

            ILrdContentDB db_copy;
            ILrdAssetUI ui;
            // Both using blocks end before the read thread is joined, so the operation data is
            // read first.
            using (var thum = GD.GD.AsyncOperations)
            using (id.get_ptr())
            {
                // The operation's state is cleared and the catalog ID is attached as its parameter
                // before the run is awaited.
                thum.clear_run(LrdGlobalConst.RemoveSmartCatalogOperation, new LrdGlobalData.LrdGlobalData.ObjectData(LrdGlobalConst.TokenName_Param, typeof(LrdAssetSmartSearch)) { data = id });
                await thum.addWaitExecAsync(LrdGlobalConst.RemoveSmartCatalogOperation);
                // The `as` casts give null when the operation holds no value, or a value of
                // another type, under these keys.
                ui = thum.getOperationCurrentData(LrdGlobalConst.RemoveSmartCatalogOperation, LrdGlobalConst.AssetUI_Critical) as ILrdAssetUI;
                db_copy = thum.getOperationCurrentData(LrdGlobalConst.RemoveSmartCatalogOperation, LrdGlobalConst.GetDB) as ILrdContentDB;

            }
            // The join blocks, so it runs on the thread pool. The read thread is disposed only
            // after the read has finished.
            ILrdReadThread reth = db.GetReadThread();
            if (reth != null)
            {
                await Task.Run(() =>
                {
                    reth.JoinOnReadFinished();
                });
                reth.Dispose();
            }
            // 最終状態を更新する
            if (CurrentSideBarItem == LrdCurrentSideBar.Smart)
            {
                // The smart view is refreshed only while the smart sidebar item is current.
                LrdSmartSearchControl.UpdateSmartSearch(LrdGlobalConst.SmartCNDchanged);
                CheckOrderParameter();
                UpdateThumbnail.Update();
                 
            }

            // Catalogs to drop are collected first and removed in a second loop, after the
            // enumeration ends. The finally block disposes them even if removal throws.
            List<LrdSmartCatalogID> needRemove = new List<LrdSmartCatalogID>();
            try
            {
                #region SmartSort
                // The cleanup runs only if Smartsortsetting accepts the removed catalog.
                if (Smartsortsetting(id))
                {
                    using (var lsvsc = db.FindSmartCatalogs())
                    {
                        foreach (var scid in lsvsc)
                        {
                            // 無効なスマートカタログを解放する
                            if (scid.id == id.id) continue;
                            // A catalog is kept if it is the removed one, if Smartsortsetting
                            // rejects it, or if it has linked assets. For catalogs 6 (three linked
                            // assets) and 7 (none), only 7 is removed.
                            if (Smartsortsetting(scid) == false) continue;


                            if (db.GetLinkedAssetIDToSmartCatalog(scid).Count > 0) continue;


                            needRemove.Add(scid);
                        }
                        foreach (var scid in needRemove)
                        {
                            db.RemoveSmartCatalog(scid);
                        }

                        ILrdSmartCatalogIDVector array = new ILrdSmartCatalogIDVector();
                        // The new order is read through GD.DB, not the local db, after the
                        // removals.
                        array.Add(GD.DB.FindSmartCatalogs().ToArray());

                        //CatalogIDをクリア
                        object SM2 = (int)LrdCommonMenuArray.SM2;
                        // The key is the boxed int value of SM2, and its entry is cleared before
                        // the order is saved.
                        GD[SM2] = null;

                        GD.DB.SetSmartCatalogOrder(array);

                        // The vector is disposed explicitly, so an exception thrown before this
                        // line leaves it undisposed.
                        array.Dispose();



                    }

                }
                #endregion

            }
            finally
            {
                foreach (var i in needRemove) { i.Dispose(); }
            }

        }

        // NewAlbumFromSmart: another version's album from a smart catalog (Swmr_ValueWrapper, Calculate_SmartHyoji, LrdAssetSmartSearch exist nowhere); the smart catalog's menu makes the album with AlbumCreateTagClicked_Local (MainWindow.AlbumCommands.cs).
        /// <summary>
        /// スマートカタログから新しいスマートアルバムを作る
        /// </summary>
        /// <param name="id">選択するアルバムID</param>
        internal async void NewAlbumFromSmart(LrdSmartCatalogID id)
        {
            // 再度スマートアルバムを作成
            Button_Click_New(null, null);

            LrdSmartSearchInfo cui;
            LrdAssetSmartSearch search;
            ILrdAssetIDVector Aidv;
            ILrdAssetIDVector Aidv_save;
            ILrdAssetIDVector AidvFinal;


            // The catalog's own ID is turned into search conditions, and the search object is
            // taken from them.
            ILrdAssetSmartCatalog sc = GD.DB.GetSmartCatalog(id);

            cui = LrdGenericFunctions.LRD_GenerateCatalogIDToSearchInfoConditions(sc.GetSmartCatalogID());
            search = (cui as LrdSmartSearchInfo).GetSearch();


            Aidv = search.GetResult();
            Aidv_save = search.GetBeforeResult();
            // The combined vector joins the current result and the earlier result with the
            // vector's + operator.
            AidvFinal = Aidv + Aidv_save;

            List<ulong> lFindAssetID = new List<ulong>();
            List<ulong> lFindAssetID2 = new List<ulong>();

            // Linked assets come in two lists, which are copied into vectors below.
            sc.GetLinkedAssets(lFindAssetID);
            sc.GetLinkedAssetsInEx(lFindAssetID2);

            MediaCategory FindBeforeMC = AssetTypeControl.GetMediaCategory(AidvFinal);
            // An invalid media category falls back to LargeMovieMode. The category found is still
            // passed on separately.
            MediaCategory MC; if (FindBeforeMC == MediaCategory.InvalidValue) MC = MediaCategory.LargeMovieMode; else { MC = FindBeforeMC; }

            Swmr_ValueWrapper<LrdSmartSearchInfoDataChange> sync_swmr = InitializeSmartSearchListSWMR();
            using (ILrdAssetIDVector al1 = new ILrdAssetIDVector())
            using (ILrdAssetIDVector al2 = new ILrdAssetIDVector())
            {
                foreach (var li in lFindAssetID) al1.Add(li);
                foreach (var li in lFindAssetID2) al2.Add(li);

                // 起動時に解析するときは非同期、、。
                Task t = Task.Run(() =>
                {
                    // Only the search result is set on the thread pool. After the await, the
                    // remaining setters run on the calling thread, each under its own exclusive
                    // access.
                    sync_swmr.exclusive_do(tkn => tkn.SetSearchResult(search));
                });
                await t;
                Calculate_SmartHyoji(AidvFinal, FindBeforeMC, MC, true);
                // The all-files setter is the one call made with false as the second argument.
                sync_swmr.exclusive_do(tkn => tkn.set_AllFiles(AidvFinal), false);
                sync_swmr.exclusive_do(tkn => tkn.setSmartCatalogId(LrdGenericFunctions.LRD_CopySmartCatalogIDInfo(LrdSmartSearchControl.GetCatalogIDCInfo())));
                sync_swmr.exclusive_do(tkn => tkn.setIncremental(search.get_incremental()));
                sync_swmr.exclusive_do(tkn => tkn.set_LinkedAssets(al1));
                sync_swmr.exclusive_do(tkn => tkn.set_LinkedAssetsInEx(al2));
            }



        }

        // makeSystemFolderStructure: another version's system folders (LrdGenericUserFunctions, LrdFileIO, GD.SystemFolderContentDB exist nowhere); the sidebar's folder part is the folder tree that MakeTreeView builds, which its callers now call.
        /// <summary>
        /// システムフォルダを作成（音楽とビデオ）
        /// </summary>
        internal async void makeSystemFolderStructure()
        {
            var logPath = LrdGenericUserFunctions.LRD_GetApplicationFolderPath();
            // The path is the application folder, then "Days", then the search log name with the
            // database's file extension.
            logPath = Path.Combine(logPath, "Days",LrdConsts.LrdSearchLogEnglishNameStr + GD.GD.LrdDBDLLinterface.get_file_ext_str());

            string CacheDataPath = LrdGlobalConst.CacheDataFolderPath;

            // The two files are loaded one after the other.
            var logBytes = await LrdFileIO.LoadAsync(logPath);
            var cacheBytes = await LrdFileIO.LoadAsync(CacheDataPath);
            // The task is not awaited, so the method returns before SystemFolderContentDB is
            // assigned.
            Task.Run(() => GD.SystemFolderContentDB = LrdGenericUserFunctions.macBytes2contentDB(cacheBytes, logBytes));

        }

        // (see MainWindow.BulkImportSize.other.cs)
        /// <summary>
        /// SystemFolderが作成されァイルシステムに反映されたときの処理
        /// </summary>
        /// <param name="ct">キャンセルトークン</param>
        private async void SystemFolder_ThreadEnd(System.Threading.CancellationToken ct, bool flg)
        {
            // The callback runs only when ct is cancelled, either at Cancel or at once if ct is
            // already cancelled. The flg argument is not read.
            CancellationTokenRegistration registration = ct.Register(async () =>
            {
                // The cancel flag is reset before the counts are taken again.
                objCont.checkGetClips_Canceled = false;
                //更新情報としてファイル移動状態を再取得する

                var list = (await SetNumberOfAssetAllSmart(true));

                // MakeAlbumPane calls SetNumberOfAssetAllSmart again itself.
                MakeAlbumPane();
                // LibraryDragging(false) runs only when the current application is App and
                // bWorkEnd is false.
                if (((System.Windows.Application.Current is App) && ((System.Windows.Application.Current as App).bWorkEnd == false)))
                {
                    LibraryDragging(false);
                }


            });

        }

        // MakeAlbumPane and SetNumberOfAssetAllSmart: their only caller was the other version's NewAlbumFromSmart; they count a 'new create' entry (SideBind.newCreate) that the sidebar does not have (the smart catalogs are counted by SetNumberOfAssetSmart).
        /// <summary>
        /// 新規アルバムを作成する
        /// </summary>
        private async void MakeAlbumPane()
        {
            // The counts come as a box-to-count dictionary. Nothing happens when it is null or
            // empty.
            var listed = (await SetNumberOfAssetAllSmart(true));
            if (listed != null&&listed .Count>0)
            {
                KeyValuePair<LrdAlbumEditBox,ulong> firstz=default(KeyValuePair<LrdAlbumEditBox, ulong>);

                // Only the first pair is taken. A default pair has a null key, which the check
                // below excludes.
                foreach (var item in listed) { firstz = item; break; }
                if (firstz.Equals(default(KeyValuePair<LrdAlbumEditBox, ulong>)) == false)
                {
                    firstz.Key.IsSelected = true;
                    // The first box is selected and animated with its count. When the animation
                    // ends, the callback hides its delete item and stops the busy animation.
                    firstz.Key.VisibleProgressBarAnimation(firstz.Value, (o) => {
                        firstz.Key.DelteItemVisible = Visibility.Collapsed;
                        AllSmartBusyAnimation(false);

                        // 起動時にスマートが0のとき通常モードに変更
                        if ((System.Windows.Application.Current.MainWindow as MainWindow).CurrentSideBarItem == LrdCurrentSideBar.Smart)
                        {
                            try
                            {
                                UInt64 catalogId = 0;
                                // A missing catalog ID counts as 0. In either case the smart
                                // sidebar is left for Normal mode.
                                if (GD[LrdGlobalConst.SmartCatalogID] != null) catalogId = ((LrdSmartCatalogID)GD[LrdGlobalConst.SmartCatalogID]).id;
                                if (catalogId == 0)
                                {
                                    (System.Windows.Application.Current.MainWindow as MainWindow).ClearAndSetCurretSideBarItem(null);
                                    (System.Windows.Application.Current.MainWindow as MainWindow).CurrentSideBarItem = LrdCurrentSideBar.Normal;
                                    (System.Windows.Application.Current.MainWindow as MainWindow).ChangeCurrentSidebarItem();
                                }
                            }

                            catch (System.NullReferenceException)
                            {
                            }
                        }
                    });

                }
                // The callback uses the captured pair, not the dictionary, so clearing it here
                // leaves the animation's values intact.
                listed.Clear();
            }



        }

        // (see above)
        /// <summary>
        /// スマートカタログの数を設定する
        /// </summary>
        /// <param name="bUpdate">ファイル状態を再チェックするかどうか、真ならイベント強制起動</param>
        async Task<Dictionary<LrdAlbumEditBox, ulong>> SetNumberOfAssetAllSmart(bool bUpdate)
        {

            Dictionary<LrdAlbumEditBox, ulong> dbRes = new Dictionary<LrdAlbumEditBox, ulong>();


            List<LrdAlbumEditBox> list = new List<LrdAlbumEditBox>();

            if (Sidebinding != null)
            {
                // newCreate is added first, so it is the first entry MakeAlbumPane animates.
                list.Add(Sidebinding.newCreate);

                if (Sidebinding.smart != null)
                {
                    list.AddRange(Sidebinding.smart.INItems());
                }


                // The loop runs on the thread pool, but each count is computed synchronously on
                // the item's own dispatcher.
                await Task.Run(() =>
                {
                    foreach (var smart in list)
                    {
                        // The three flags combine into 176, which is used for every item.
                        uint workflag = 16 | 32 | 128;
                        ulong res = 0;
                        smart.Dispatcher.Invoke(() => res = SetNumberOfAsset(workflag));

                        // Add throws ArgumentException if the same box appears twice in the list.
                        dbRes.Add(smart, res);

                    }

                });

            }
            // When Sidebinding is null, an empty dictionary is returned.
            return dbRes;

        }
    }
}
