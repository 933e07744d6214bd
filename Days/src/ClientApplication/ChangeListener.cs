/*
 * Keeps the main window's asset list, sidebar counts, thumbnails and album pane in step with
 * media-controller change notifications. An asset notification is copied into a local vector and
 * each change type in it is routed to its own handling, and the copied vector is disposed when the
 * routing loop ends. UI work is posted to the WPF dispatcher, while database queries run on the
 * notifying thread or inside async helpers. Shared state is read from the LrdGlobalData singleton:
 * the current sidebar and item, the smart catalog, the media-type mask, the PL item list and the
 * DB. Album notifications are handled on a started task that waits for the UI deletions before it
 * disposes its vector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;


using Days.Tools;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.JalveRio;

using Days.LrdConstant;
using Days.LrdUtility;

using System.Threading.Tasks;

namespace Days.ClientApplication
{
    public class ChangeListener : ILrdMediaControllerChangeListener
    {
        /// <summary>
        /// Singleton fetched once at construction and read by every handler below.
        /// </summary>
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        MainWindow main;

        /// <summary>
        /// Raised only for duration changes, synchronously on the notifying thread, before the UI
        /// updates posted for the same change have run.
        /// </summary>
        public delegate void UpdateAssetListenerHandler(AssetChangeType type, ILrdAssetIDVector ids);
        /// <summary>
        /// Subscribers receive the copied vector, which the finally block of OnChangeListener
        /// disposes, so they should not keep it past the call.
        /// </summary>
        public UpdateAssetListenerHandler UpdateAssetListener;

        public ChangeListener(MainWindow _main)
        {
            this.main = _main;
        }

        public override void OnChangeListener(LrdAssetChangeTypeVector types, ILrdAssetIDVector ids)
        {
            // Both arguments are copied up front so the handlers and the finally block work on
            // vectors owned by this call.
            List<AssetChangeType> changeType = new List<AssetChangeType>(types);
            ILrdAssetIDVector list = new ILrdAssetIDVector(ids);

            try
            {    
                foreach (var item in changeType)
                {
                    switch (item)
                    {                       
                        case AssetChangeType.kLrsdMACTAssetCreated:
                        case AssetChangeType.kLrsdMACTAssetDuplicated:
                        case AssetChangeType.kLrsdMACTAssetImported:
                            // Runs later on the UI thread, and a null or application error inside
                            // it is swallowed there rather than reaching the loop's catch blocks.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    main.SetNumberOfAsset(223u);

                                    //!!!! update duplicate asset info
                                    LrdCurrentSideBar currentSideBar = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                                    if (currentSideBar == LrdCurrentSideBar.Duplicate)
                                    {
                                        // Rebuilds an ID criteria from every item currently in PL,
                                        // so the duplicate view is recalculated against what the
                                        // window shows.
                                        LrdAssetID[] assetIdArray = GD.PL.getArray().Select(p => p.Guid).ToArray();
                                        using (ILrdAssetIDVector _dupIdVec = new ILrdAssetIDVector())
                                        {
                                            using (ILrdAssetCriteriaCreator criteria = GD.DB.GetAssetCriteriaCreator())
                                            {
                                                using (ILrdAssetIDVector _assetIdVec = new ILrdAssetIDVector(assetIdArray))
                                                {
                                                    using (ILrdAssetCriteria _criteria = criteria.AssetIDs(_assetIdVec))
                                                    {
                                                        // Reassigns the captured ids parameter to the
                                                        // display-only subset, so the original vector from
                                                        // the caller is no longer referenced here.
                                                        ids = GD.DB.GetAssetIDs(_criteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                                                        main.dupInfoParam.ChangeSelectedItem(GD.DB, ids, _dupIdVec);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    main.SetNumberOfAsset(512u);
                                }
                                catch (System.NullReferenceException) { }
                                catch (ApplicationException) { }
                            }));

                            break;
                        case AssetChangeType.kLrsdMACTAssetDeleted:
                            // Clips moved to the trash, removed from the library or deleted from
                            // the trash leave the sidebar counts (All, Favorites, Trash, albums,
                            // catalogs), which are read again as a restore (Created) reads them.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => main.SetNumberOfAsset(223u)));
                            // This helper only removes the listed IDs from PL when none of them
                            // still match the active smart catalog.
                            AssetUpdate_InsertAssetToSmartAlbum(list);
                            break;
                        case AssetChangeType.kLrsdMACTAssetDuration:
                            {
                                // Only assets already loaded into PL are refreshed; IDs not
                                // present there are ignored.
                                var Files = GD.PL.FindItem(list);
                                foreach (var item0 in Files)
                                {
                                    // Each item is passed as the delegate argument, so every
                                    // posted call updates its own file.
                                    Application.Current.Dispatcher.BeginInvoke(new Action<ImageFile>((o) =>
                                    {
                                        o.UpdateDuration();
                                    }), item0);
                                }

                                if (UpdateAssetListener != null)
                                    UpdateAssetListener(item, list);
                            }
                            break;
                        case AssetChangeType.kLrsdMACTAssetFrameRate:
                            {
                                // Same lookup as for duration, but without raising
                                // UpdateAssetListener.
                                var Files = GD.PL.FindItem(list);
                                foreach (var item0 in Files)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action<ImageFile>((o) =>
                                    {
                                        o.UpdateFrameRate();
                                    }), item0);
                                }
                            }
                            break;
                        case AssetChangeType.kLrsdMACTAssetRotation:
                            {
                                var Files = GD.PL.FindItem(list);
                                // Thumbnail reset and path update run on the notifying thread;
                                // only adding the refreshed list to the thumbnail loader is posted
                                // to the UI thread.
                                foreach (var item0 in Files)
                                {
                                    item0.ResetBitmapThumbanil();
                                    item0.ThumbNailpathUpdate();
                                }

                                Application.Current.Dispatcher.BeginInvoke(new Action<List<ImageFile>>(o =>
                                {
                                    if (main != null)
                                        main.thumclass.AddList(o);
                                }), Files);
                            }
                            break;
                        case AssetChangeType.kLrsdMACTAssetFoundStateChanged:
                            // Only acts while the file-system sidebar is showing a folder node;
                            // other states return early inside the helper.
                            CreatedAsset_ForFolder_ClearCheckMark(list);
                            break;
                        default:
                            break;
                    }
                }                
             }
            catch(System.NullReferenceException){}
            catch(ApplicationException) { }
            finally { list.Dispose(); }
        }

        /// <summary>
        /// Clears the import check marks for folder-view items whose files are among the changed
        /// assets. Each asset's original and current URIs are OR-ed into one criteria. That
        /// criteria is run against the current DB, and the matching IDs are handed to
        /// CalcSABCountInFolderView on the UI thread.
        /// </summary>
        private async void CreatedAsset_ForFolder_ClearCheckMark(ILrdAssetIDVector list)
        {
            shared_ref<ILrdContentDB> db = null;
            try
            {
                try
                {
                    if (main == null)
                        return;

                    LrdCurrentSideBar currentSideBar = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                    if (currentSideBar != LrdCurrentSideBar.FileSystem)
                        return;

                    FolderTreeViewModel.TreeNode _node = GD[LrdGlobalConst.CurrentItem] as FolderTreeViewModel.TreeNode;
                    if (_node == null)
                        return;

                    string _path = _node.thisNode.GetURI();

                    shared_ref<ILrdContentDB> currentDB = main.GetCurrentDB();
                    if (currentDB == null)
                        return;

                    // Works on a copy of the shared DB reference, which the outer finally disposes
                    // on every exit path, including the early returns below.
                    db = currentDB.shared_copy();
                    if (db == null)
                        return;

                    using (ILrdAssetCriteriaCreator creator = db.@get.GetAssetCriteriaCreator())
                    {
                        ILrdAssetCriteria criteriaPath = null;
                        ILrdAssetIDVector result = null;
                        try
                        {
                            // Example: two assets that each have an original and a current URI add
                            // four URI criteria, giving URI4 or (URI3 or (URI2 or URI1)).
                            foreach (LrdAssetID id in list)
                            {
                                // Assets are read from GD.DB even though the query below runs on
                                // the current DB copy.
                                using (ILrdAsset asset = GD.DB.GetAsset(id))
                                {
                                    string uri = ((ILrdAssetReader)asset).GetOriginalURI();
                                    if (!string.IsNullOrEmpty(uri))
                                    {
                                        using (ILrdAssetCriteria criteriaURI = creator.URI(uri))
                                        {
                                            // On the first match criteriaPath is still null, so Or
                                            // receives null as its second operand.
                                            criteriaPath = creator.Or(criteriaURI, criteriaPath);
                                        }
                                    }

                                    uri = ((ILrdAssetReader)asset).GetURI();
                                    if (!string.IsNullOrEmpty(uri))
                                    {
                                        using (ILrdAssetCriteria criteriaURI = creator.URI(uri))
                                        {
                                            criteriaPath = creator.Or(criteriaURI, criteriaPath);
                                        }
                                    }
                                }
                            }

                            result = db.@get.GetAssetIDs(criteriaPath);
                            // Awaiting the dispatcher operation keeps result undisposed until
                            // CalcSABCountInFolderView has finished reading it.
                            await Application.Current.Dispatcher.BeginInvoke(new Action<ILrdAssetIDVector>(this.CalcSABCountInFolderView), result);
                        }
                        catch (ILrdCoreException) { }
                        catch (ArgumentException) { }
                        catch (ApplicationException) { }
                        finally
                        {
                            if (criteriaPath != null)
                                criteriaPath.Dispose();
                            if (result != null)
                                result.Dispose();
                        }
                    }
                }
                catch (System.InvalidOperationException) { }
                catch (System.NullReferenceException) { }
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// Album changes are handled on a started task that receives the copied types and IDs as a
        /// tuple state argument. For each deletion the task awaits the UI removal. Only then does
        /// it dispose the ID vector.
        /// </summary>
        public override void OnChangeListener(LrdAlbumChangeTypeVector types, ILrdAlbumIDVector ids)
        {
            List<AlbumChangeType> changeType = new List<AlbumChangeType> (types);
            ILrdAlbumIDVector list = new ILrdAlbumIDVector(ids);
            GD.TaskStart(Task.Factory.StartNew(async arg =>
            {               
                var albumController = arg as Tuple<List<AlbumChangeType>, ILrdAlbumIDVector>;
                foreach (var item in albumController.Item1)
                {
                    switch (item)
                    {
                        case AlbumChangeType.kLrsdMALTAlbumDeleted:
                            // Awaited, so the vector disposed below is still alive while the UI
                            // thread walks it; a type listed twice would run the deletion twice.
                            await Application.Current.Dispatcher.BeginInvoke(new Action<ILrdAlbumIDVector>(vec =>
                            {
                                try
                                {
                                    MainWindow t_main = Application.Current.MainWindow as MainWindow;
                                    // Looks up the album list by its element name through the
                                    // application's main window rather than the stored main field.
                                    LrdAlbumExpander expander = VirtualTreeTools.FindVisualChild<LrdAlbumExpander>(t_main.AlbumPane, "AlbumItems");

                                    foreach (LrdAlbumID id in vec)
                                    {
                                        expander.DeleteItem(id.id);
                                    }
                                }
                                catch (ILrdCoreException) { } 
                                catch(System.NullReferenceException) { }
                            }), albumController.Item2);
                            break;
                        default:
                            break;
                    }
                }
                if (albumController.Item2 != null)
                    albumController.Item2.Dispose();
            }, new Tuple<List<AlbumChangeType>, ILrdAlbumIDVector>(changeType, list)));            
        }
       
        /// <summary>
        /// Runs on the UI thread for assets now present in the watched folder. Each one that was
        /// checked for import gives its size back to the selection total, and is then unchecked and
        /// marked as already imported. Example: a checked 1,000-byte file calls
        /// CalcSelectedItemAdd(-1000).
        /// </summary>
        private void CalcSABCountInFolderView(ILrdAssetIDVector _ids)
        {
            List<ImageFile> _items = GD.PL.FindItem(_ids);

            foreach (ImageFile iFile in _items)
            {
                if (iFile.checkItem == true)
                {
                    main.importInfoParam.CalcSelectedItemAdd(-(long)iFile.FileSizeDetail);
                }
                iFile.checkItem = false;
                iFile.AlreadyImport = Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Matches the changed IDs against the active smart catalog, if one is set. With at least
        /// one match, only the matching IDs go through AddCheckVideoOrStillInMain. With no match,
        /// all the given IDs are removed from PL. Example: three IDs of which one still matches
        /// adds only that one and removes none.
        /// </summary>
        internal async void AssetUpdate_InsertAssetToSmartAlbum(ILrdAssetIDVector ll)
        {
            if (GD[LrdGlobalConst.SmartCatalogID] == null)
                return;

            // An empty vector returns before any database work.
            if (ll.Count == 0)
                return;

            try
            {
                LrdSmartCatalogID ID = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                if (ID == null)
                    return;

                // The catalog's own criteria are ANDed with the ID criteria, so the query yields
                // only displayable changed assets that belong to the catalog.
                using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
                using (ILrdAssetSmartCatalog smartCatalog = GD.DB.GetSmartCatalog(ID))
                using (ILrdAssetCriteria srcCriteria = smartCatalog.GetAssetCriteria())
                using (ILrdAssetCriteria IDsCriteria = creator.AssetIDs(ll))
                using (ILrdAssetCriteria criteria = creator.And(srcCriteria, IDsCriteria))
                using (ILrdAssetIDVector result = GD.DB.GetAssetIDs(criteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY))
                {
                    // When nothing matches, a fresh copy of the vector is posted so the removal
                    // owns it independently of the caller's vector.
                    if (result.Count != 0)
                    {
                        foreach (LrdAssetID id in result)
                        {
                            // The catalog is read again for each ID because the user can switch or
                            // clear it during the awaits; on any change the loop stops.
                            if (GD[LrdGlobalConst.SmartCatalogID] == null)
                                break;

                            LrdSmartCatalogID smartAlbumID = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                            if (smartAlbumID != null && ID.id == smartAlbumID.id)
                                await AddCheckVideoOrStillInMain(id);
                            else
                                break;
                        }
                    }
                    else
                        await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<ILrdAssetIDVector>(this.dele_VABListBoxItems), (new ILrdAssetIDVector(ll)));
                }
            }
            catch (ILrdCoreException) { }
            catch (InvalidOperationException) { }
            catch (ApplicationException) { }
            catch (NullReferenceException) { }
        }

        /// <summary>
        /// Removes the given IDs from PL on the UI thread and then disposes the copy it was handed.
        /// </summary>
        void dele_VABListBoxItems(ILrdAssetIDVector _items)
        {
            GD.PL.RemoveRange(_items);

            if (_items != null)
                _items.Dispose();
        }

        /// <summary>
        /// Adds an asset to PL when it is not there yet and its media type passes the current
        /// selection mask; assets already in PL are left unchanged.
        /// </summary>
        async Task AddCheckVideoOrStillInMain(LrdAssetID aid)
        {
            try
            {
                // Unboxed as an int, so a missing setting throws and is swallowed by the
                // NullReferenceException catch.
                int ShowItem = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA];
                ImageFile iFile = GD.PL.FindItem(aid);
                               
                if(iFile == null)
                {
                    // The file object is built on the calling thread, and only the filtered add is
                    // posted to the UI thread.
                    ImageFile newFile = new ImageFile(aid, GD.DB);
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // ShowItem is a bit mask of media types: 0x1 image, 0x2 video, 0x4 audio.
                        // -1 or 0x7 means all three, so the file is added without checking its
                        // type. For example, ShowItem 0x5 adds images and audio but not videos.
                        if (ShowItem == -1 || ShowItem == 0x7)  // All or Image/Video/Audio
                            GD.PL.baseAdd(newFile);
                        else
                        if (((ShowItem & 0x2) > 0 && newFile.mediaType == MediaType.Movie) ||
                            (((ShowItem & 0x1) > 0) && newFile.mediaType == MediaType.Picture) ||
                            ((ShowItem & 0x4) > 0) && newFile.mediaType == MediaType.Audio)
                        {
                            GD.PL.baseAdd(newFile);
                        }
                    }));   
                }
            }
            catch (System.NullReferenceException) { }
        }
    }
} 
