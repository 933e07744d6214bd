/*
 * Fills the main window's thumbnail area for each sidebar source (all items, favourites, trash,
 * album, offline, duplicates, smart catalog, import log and a folder's own database) and keeps the
 * sidebar counts current. Each ShowThumbnail_ handler unpacks its argument, builds a view criteria
 * and hands it to MakeAssetView. MakeAssetView picks thumbnail, timeline or calendar fetching from
 * the current view mode and passes the resulting asset list to GD.PL.RefreshAsync through
 * CalRefreshAsync. Most handlers also replace the shared CurrentViewCriteria with a copy and
 * signal UpDateViewEvent. UI work is posted to the application dispatcher through
 * BeginInvokeMethod, and SetNumberOfAsset reads a bit mask to choose which sidebar counts to
 * recount.
 */
using System;
using System.Threading;
using ShowTask = System.Tuple<ILrdAssetCriteria, ILrdAssetCriteria>;
using ShowTaskB = System.Tuple<ILrdAssetCriteria, ILrdAssetCriteria, bool>;
using System.Windows;
using Days.LrdImageItem;
using System.Collections.Generic;
using Days.LrdConstant;
using Days.LrdUtility;
using Days.JalveRio;
using System.Linq;
using ShowTaskClear = System.Tuple<bool, ILrdAssetCriteria, ILrdAssetCriteria>;
using System.Windows.Controls;
using Days.Properties;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;
using System.Reflection;
using System.Globalization;
using ViewItemInfo = Days.ClientApplication.ViewItemInfoHelper;

namespace Days.ClientApplication
{
    public partial class MainWindow
    {

        /// <summary>
        /// Shows every displayable asset. A token that is already cancelled returns before any
        /// criteria is built, so CurrentViewCriteria keeps the previous view's value.
        /// </summary>
        private void ShowThumbnail_All(object args, CancellationToken ct)
        {
            try
            {
                ShowTask arg = args as ShowTask;
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                // viewCri is disposed when this using block ends, so CurrentViewCriteria must hold
                // its own copy made by CreateCopy rather than viewCri itself.
                using (var viewCri = AllItemsMakeCriteria(arg))
                {
   

                    // The previous holder is disposed before it is overwritten, so each view
                    // switch releases the criteria of the view it replaces.
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());

                    // CurrentViewCriteria is already the new view's copy by the time the asset
                    // list is built here.
                    MakeAssetView(viewCri, ct, GD.DB);
                    SetSpecifiedAsset(ct);
                    // The update event is signalled only after the view is built and the specified
                    // asset has been set, so anything waiting on it sees the finished list.
                    UpDateViewEvent.Set();
                }
              
            }
            catch (ApplicationException)
            {
            }


        }

        /// <summary>
        /// Same sequence as ShowThumbnail_All, with the favourites criteria, but with no
        /// cancellation check before the criteria is built; MakeAssetView still receives the token.
        /// </summary>
        private void ShowThumbnail_Favorite(object args, CancellationToken ct)
        {
            try
            {
                ShowTask arg = args as ShowTask;
                using (var viewCri = MyFavoriteMakeCriteria(arg))
                {
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());

                    MakeAssetView(viewCri, ct, GD.DB);

                    SetSpecifiedAsset(ct);
                    UpDateViewEvent.Set();
                }

            }
            catch (ApplicationException)
            {
            }
        }

        /// <summary>
        /// Unlike the other handlers, args is a bare criteria rather than a ShowTask tuple. The
        /// view keeps assets hidden because their volume was deleted or because they were
        /// physically deleted, and only those that also match arg.
        /// </summary>
        private void ShowThumbnail_Trash(object args, CancellationToken ct)
        {
            ILrdAssetCriteria arg = args as ILrdAssetCriteria;
            try
            {
                // The stacked using blocks dispose in reverse order, so viewCri goes first and the
                // creator last, after the combined criteria that were built from it.
                using (var cri = GD.DB.GetAssetCriteriaCreator())
                using (var c1 = cri.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.AI_NONDISP_BECAUSE_VOLUME_DELETED))
                using (var c2 = cri.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.AI_NONDISP_BECAUSE_PHYSICALLY_DELETED))
                using (var c12 = cri.Or(c2, c1))
                using (var viewCri = cri.And(c12, arg))
                {
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());

                    // bTrash selects the trash-only state filter in MakeAssetView; this view does
                    // not call SetSpecifiedAsset.
                    MakeAssetView(viewCri, ct, GD.DB, false, false, true);
                    UpDateViewEvent.Set();
                }
            }
            catch (ApplicationException)
            {

            }
        }

        /// <summary>
        /// Shows one album. The album is not part of the task argument; it is read from the global
        /// slot for the active album.
        /// </summary>
        private void ShowThumbnail_Album(object args, CancellationToken ct)
        {
            try
            {
                ShowTask arg = args as ShowTask;

                // A direct cast rather than "as", so a value of another type in the slot throws
                // instead of yielding null.
                LrdAlbumID album_id = (LrdAlbumID)GD[LrdGlobalConst.LbName_ActiveAlbumID];
                using (var viewCri = AlbumMakeCriteria(arg, album_id))
                {
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());

                    MakeAssetView(viewCri, ct, GD.DB);
                    SetSpecifiedAsset(ct);
                    UpDateViewEvent.Set();
                }
             
            }
            catch (ApplicationException)
            {

            }
        }

        /// <summary>
        /// Shows the assets in the offline list. Without an offline notifier the handler returns
        /// before anything is built or replaced.
        /// </summary>
        private void ShowThumbnail_Offline(object args, CancellationToken ct)
        {
            try
            {
                ShowTask arg = args as ShowTask;
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                if (offNotify == null)
                {
                    return;
                }
                // The asset IDs become a criteria together with the two criteria in arg.
                List<LrdAssetID> assetList = offNotify.GetOfflineList();

                using (var viewCri = AssetItemsMakeCriteria(assetList, arg))
                {
                    // Here the view is built before CurrentViewCriteria is replaced, and no update
                    // event is signalled afterwards.
                    MakeAssetView(viewCri, ct, GD.DB);

                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (ILrdCoreException)
            {
            }
        }

        /// <summary>
        /// Shows the assets found by the duplicate search. Item3 of the argument chooses between
        /// restoring each item's own check flag and clearing all check state in the database.
        /// </summary>
        private void ShowThumbnail_Duplicate(object args, CancellationToken ct)
        {
            try
            {
                ShowTaskB arg = args as ShowTaskB;
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                // Starts empty so that, with no duplicate search window, the criteria is built
                // from an empty asset list.
                List<LrdAssetID> assetList = new List<LrdAssetID>();
                if (DupSearchWindow != null)
                {
                    Dupsearch_Notify dupNoti = DupSearchWindow.Notify;
                    assetList = dupNoti.DuplicateList;
                }
                // The first two items of the three-part argument are repacked as a ShowTask for
                // the shared criteria builder.
                using(var viewCri = AssetItemsMakeCriteria(assetList, new Tuple<ILrdAssetCriteria, ILrdAssetCriteria>(arg.Item1, arg.Item2)))
                {
                    MakeAssetView(viewCri, ct, GD.DB);

                    // With Item3 false, each list item's stored bCheckItem is copied into its
                    // nullable checkItem.
                    if (!arg.Item3)
                    {
                        foreach (var elem in GD.PL.getArray())
                        {
                            elem.checkItem = (bool?)elem.bCheckItem;
                            // Returning here leaves through the using block, so viewCri is
                            // disposed while CurrentViewCriteria still holds the previous view.
                            if (bClosing || ct.IsCancellationRequested)
                            {
                                return;
                            }

                        }
                    }
                    else
                    {
                        // チェック状態、選択状態をクリアする。（ビュー更新）
                        GD.DB.ClearCheckState();
                    }

                    // 選択アイテムを変更する。
                    LrdAssetID[] assetlist = GD.PL.getArray().Where(p => p.Guid != null && p.Guid != 0ul).Select(p => p.Guid).ToArray();
                    // Only items whose Guid is non-null and non-zero are sent as the new
                    // selection; the second vector is passed empty.
                    using(var assetIDList = new ILrdAssetIDVector(assetlist))
                    using (var sdList = new ILrdAssetIDVector())
                    {
                        dupInfoParam.ChangeSelectedItem(GD.DB, assetIDList, sdList); 
                    } 
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());
                }
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (ILrdCoreException)
            {
            }
            catch (NullReferenceException)
            {
            }

        }

        /// <summary>
        /// Item1 of the argument decides the view. With true it shows all items without
        /// SetSpecifiedAsset. With false it shows the smart catalog whose ID is in the global slot.
        /// Example: (true, a, b) builds AllItemsMakeCriteria((a, b)).
        /// </summary>
        private void ShowThumbnail_SmartCatalog(object args, CancellationToken ct)
        {
            try
            {
                var arg = args as ShowTaskClear;
                // The last two items are repacked as a plain ShowTask for the criteria builders.
                var argNoClear = new ShowTask(arg.Item2, arg.Item3);

                if (arg.Item1)
                {

                    using (var viewCri = AllItemsMakeCriteria(argNoClear))
                    {
                        if (CurrentViewCriteria != null)
                        {
                            CurrentViewCriteria.Dispose();
                        }
                        CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());

                        MakeAssetView(viewCri, ct, GD.DB);

                        UpDateViewEvent.Set();
                    }
                }
                else
                {
                    // "as" yields null for a missing or mistyped slot value, and the null check
                    // below then skips the view entirely.
                    LrdSmartCatalogID smartAlbumId = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;

                    if (smartAlbumId != null)
                    {
                        using (var viewCri = SmartAlbumMakeCriteria(argNoClear, smartAlbumId))
                        {
                            if (CurrentViewCriteria != null)
                            {
                                CurrentViewCriteria.Dispose();
                            }
                            CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());

                            MakeAssetView(viewCri, ct, GD.DB);

                            SetSpecifiedAsset(ct);
                            UpDateViewEvent.Set();
                        }
                    }
                }
            }
            catch (ApplicationException)
            {

            }
        }


        /// <summary>
        /// Shows the assets of the import log whose ID is in the global slot. Without one, nothing
        /// changes.
        /// </summary>
        private void ShowThumbnail_ImportLog(object args, CancellationToken ct)
        {
            try
            {

                LrdImportLogID logIndex = GD[LrdGlobalConst.ImportLogID] as LrdImportLogID;
                if (logIndex != null)
                {
                    var arg = args as ShowTask;
                    using (var viewCri = ImportLogIdMakeCriteria(arg, logIndex))
                    {
                        // bImportLog makes the calendar path use the normal-mask state filter
                        // instead of display-only.
                        MakeAssetView(viewCri, ct, GD.DB, bImportLog:true);
                        SetSpecifiedAsset(ct);
                        UpDateViewEvent.Set();

                        // Here the stored criteria is replaced only after the update event has
                        // already been signalled.
                        if (CurrentViewCriteria != null)
                        {
                            CurrentViewCriteria.Dispose();
                        }
                        CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(viewCri.CreateCopy());
                    }

                }
            }
            catch (ApplicationException)
            {
            }
        }

        /// <summary>
        /// Builds the view from a folder's own database rather than GD.DB, and leaves
        /// CurrentViewCriteria untouched.
        /// </summary>
        private void ShowThumbnail_System(object arg, CancellationToken ct)
        {
            // (criteria, the folder's own DB, bExistCheck), as UpdateThumbnailViewSub passes it.
            var cri = arg as Tuple<ILrdAssetCriteria, ILrdContentDB, bool>;
            if (cri == null || ct.IsCancellationRequested)
            {
                return;
            }
            // Only the copy is disposed at the end of the block; the criteria inside the tuple is
            // left to its owner.
            using (var _cri = cri.Item1.CreateCopy())
            {   
                MakeAssetView(_cri, ct, cri.Item2, bSystem:true);
                UpDateViewEvent.Set();
            }
        }

        #region CalendarView
        /// <summary>
        /// Starts the loading marker, then fetches assets in the shape the current view mode needs
        /// and hands them to CalRefreshAsync. Calendar mode sends one representative asset per day,
        /// plus the selected asset when it still matches the criteria. The finally block runs on
        /// every exit, including the early returns on cancellation.
        /// </summary>
        private void MakeAssetView(ILrdAssetCriteria cri, CancellationToken ct, ILrdContentDB db, bool bSystem = false, bool bFromImportDevice = false, bool bTrash = false, bool bImportLog = false)
        {
            BeginInvokeMethod(() => LoadingMarker.Begin());
            try
            {
                LrdViewMode mode = (LrdViewMode)GD[LrdGlobalConst.CurrentView];

                // Any mode other than calendar or timeline uses the plain thumbnail list.
                if (mode != LrdViewMode.modeCalendar && mode != LrdViewMode.modeTimeline)
                {
                    using (var assetIDVec = ThumbnailViewGetAsset(cri, bTrash, bImportLog, ct, db))
                    {
                        // A cancellation noticed after the fetch skips the refresh, but the
                        // finally block still decides whether to finish the marker.
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }
                        CalRefreshAsync(assetIDVec, ct, db, bSystem, bFromImportDevice);
                    }
                }
                else if (mode == LrdViewMode.modeTimeline)
                {
                    using (var aid_list = TimelineViewGetAsset(cri, bTrash, bImportLog, ct, db))
                    {
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }
                        CalRefreshAsync(aid_list, ct, db, bSystem, bFromImportDevice);
                    }
                }
                else
                {
                    // Calendar View
                    var stateFilter = bImportLog ? ILrdContentDB.AssetStateFilter.NormalMask :
                                      bTrash ? ILrdContentDB.AssetStateFilter.TrashOnly :
                                               ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY;

                    // The hit count covers every matching asset, not just the day representatives
                    // sent to the list. Example: with bImportLog false and bTrash true, the filter
                    // is TrashOnly.
                    var totalCount = db.GetCountOfAsset(cri, stateFilter);
                    BeginInvokeMethod(() => HitCount.Text = totalCount.ToString(CultureInfo.CurrentCulture));

                    // repIdList is created with capacity for one entry per calendar day.
                    using (ILrdAssetCalendarDayVector list = db.GetCalendarDay(cri, stateFilter))
                    using (ILrdAssetIDTimeVector repIdList = new ILrdAssetIDTimeVector(list.Count))
                    {
                        foreach (var day in list)
                        {
                            ILrdAssetIDTime repId = DaysCore.GetRepresentativeAsset(day);
                            repIdList.Add(repId);
                        }

                        ViewItemInfo.SelectedItemInfo info = ViewItemInfo.GetSelectedItemInfo();
                        // A position ID of ulong.MaxValue is treated as no selection, so nothing
                        // extra is added.
                        if (info != null && info.posInfo != null && info.posInfo.id != ulong.MaxValue)
                        {
                            using (var idVector = new ILrdAssetIDVector())
                            {
                                idVector.Add(new LrdAssetID(info.posInfo.id));
                                // ANDing the selected ID with the view criteria adds the selected
                                // asset only if it is still in this view under the same state
                                // filter. It can then sit in the list besides its day's
                                // representative.
                                using (var creator = db.GetAssetCriteriaCreator())
                                using (var idCri = creator.AssetIDs(idVector))
                                using (var activeAsset = creator.And(idCri, cri))
                                using (var idTimeVector = db.GetAssetIDTimes(activeAsset, stateFilter))
                                {
                                    if (idTimeVector != null && idTimeVector.Count > 0)
                                    {
                                        repIdList.AddRange(idTimeVector);
                                    }
                                }
                            }
                        }

                        // Only the calendar path passes bClearNotify as true.
                        CalRefreshAsync(repIdList, ct, db, bSystem, bFromImportDevice , true);
                    }
                }
            }
            finally
            {
                // The marker is left running for device imports, and when the trash sidebar is
                // active while IsTrashCleaning is true. Example: Trash with cleaning false still
                // finishes it.
                if (!bFromImportDevice)
                {
                    LrdCurrentSideBar sideBarMode = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                    if(sideBarMode != LrdCurrentSideBar.Trash || !IsTrashCleaning)
                    {
                        BeginInvokeMethod(() => LoadingMarker.Finish());
                    }
                }
            }
        }
        #endregion

        #region internal method

        /// <summary>
        /// Forwards to the photo list's asynchronous refresh with the UI dispatcher.
        /// ILrdCoreException and NullReferenceException are swallowed, so a failed refresh leaves
        /// the list as it was.
        /// </summary>
        internal void CalRefreshAsync(ILrdAssetIDTimeVector assetIDVec, CancellationToken ct, ILrdContentDB db, bool bSystem = false, bool bFromImportDevice = false, bool bClearNotify = false)
        {
            try
            {
                GD.PL.RefreshAsync(assetIDVec, ct, db, Application.Current.Dispatcher, bClearNotify, bSystem, bFromImportDevice);
            }
            catch (ILrdCoreException)
            {
            }
            catch (NullReferenceException)
            {

            }
        }

        /// <summary>
        /// Same forwarding as the overload above, for a vector grouped by day.
        /// </summary>
        internal void CalRefreshAsync(ILrdAssetIDTimeDayGroupVector list, CancellationToken ct, ILrdContentDB db, bool bSystem = false, bool bFromImportDevice = false, bool bClearNotify = false)
        {
            try
            {
                GD.PL.RefreshAsync(list, ct, db, Application.Current.Dispatcher, bClearNotify, bSystem, bFromImportDevice);
            }
            catch (ILrdCoreException)
            {
            }
            catch (NullReferenceException)
            {

            }
        }

        /// <summary>
        /// Loads assets from a device into the photo list behind a progress dialog. The list is
        /// cleared on the UI thread, then the dialog's worker reads the device, adds each image
        /// without notification, and finally asks the list to update. ReadingProgress is subscribed
        /// for the duration of the call and removed in the outer finally.
        /// </summary>
        internal void CalRefreshDeviceAsync<T>(T list, CancellationToken ct, ILrdContentDB db, bool bClearNotify = false)
        {
            GD.PL.DeviceReadingProcess += ReadingProgress;
            // This token source is the one the progress dialog receives and the worker checks; the
            // ct parameter is not consulted.
            CancellationTokenSource source = new CancellationTokenSource();
            try
            {
                // Invoke is synchronous, so the clear and the dialog setup finish on the UI thread
                // before the outer finally runs.
                Application.Current.Dispatcher.Invoke(new Action(delegate()
                {
                    if (!bClearNotify)
                    {
                        GD.PL.NoNotifyClear();
                    }
                    else
                    {
                        GD.PL.Clear();
                    }

                    progBar = new LrdProgress(Days.Properties.Resources.Culture, () =>
                    {
                        // The images are read on the dialog's worker and are added to the list
                        // only afterwards, one by one, without change notifications.
                        var bgList = GD.PL.RefreshDevice<T>(list, source.Token, db, GD.DB, Application.Current.Dispatcher);
                        try
                        {
                            if (source.Token.IsCancellationRequested)
                            {
                                return;
                            }
                            foreach (ImageFile image in bgList)
                            {
                                if (source.Token.IsCancellationRequested)
                                {
                                    return;
                                }
                                GD.PL.AddNoNotify(image);
                            }
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                // IsDisplayImportedItem is the state object for
                                // ChangeNonDisplayToImported. The ListUpdate call that follows on
                                // the UI thread publishes the images added silently above.
                                Task.Factory.StartNew(ChangeNonDisplayToImported, IsDisplayImportedItem);
                                GD.PL.ListUpdate();
                            }));
                        }
                        catch (ILrdCoreException)
                        {
                        }
                        finally
                        {
                            // cancelled photolist create because of received cancel request
                            // so do not add to sort UI, stop by call laster processing of progress bar.
                            if (source.Token.IsCancellationRequested)
                            {
                                // On cancellation, the images that were read are disposed here
                                // rather than kept.
                                foreach (ImageFile image in bgList)
                                {
                                    image.Dispose();
                                }
                            }
                            // Reports one past the total, which ReadingProgress treats as
                            // completion. Example: 5 images give ReadingProgress(6, 5), and 6 > 5
                            // closes the dialog.
                            int cnt = bgList.Count();
                            ReadingProgress(cnt + 1, cnt);
                        }
                    }, source);

                    // prgCnancel acts only when the event's sender is a CancellationTokenSource.
                    progBar.Cancel_button += prgCnancel;
                    progBar.Owner = this;

                    progBar.ShowPDialog();
                }));
            }
            catch (ILrdCoreException)
            {
            }
            finally
            {
                if(source != null)
                {
                    // After a cancellation, ListUpdate is posted so that the list reflects
                    // whatever was added before the stop.
                    if (source.Token.IsCancellationRequested)
                    {
                        BeginInvokeMethod(() =>
                        {
                            GD.PL.ListUpdate();
                        });
                    }
                }

                GD.PL.DeviceReadingProcess -= ReadingProgress;
                // Focus is returned to the thumbnail grid asynchronously, after the dialog work.
                BeginInvokeMethod(() =>
                {
                    ThumbnailPainGrid.Focus();
                });
            }
        }

        /// <summary>
        /// Cancels the token source passed as the event sender. Any other sender type is ignored.
        /// </summary>
        private void prgCnancel(object sender, RoutedEventArgs e)
        {
            var src = sender as CancellationTokenSource;
            if (src == null)
            {
                return;
            }
            try
            {
                // Exceptions from Cancel, such as those raised by callbacks registered on the
                // token, are swallowed.
                src.Cancel();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the progress bar and closes the dialog once current exceeds total, which is the
        /// completion signal sent by CalRefreshDeviceAsync.
        /// </summary>
        private void ReadingProgress(int current, int total)
        {
            if (progBar != null)
            {
                progBar.Progress(current, total);
            }
            if (current > total)
            {
                // Closing is posted to the dispatcher, so progBar is checked again inside, because
                // by then it may already be null.
                BeginInvokeMethod(() =>
                {
                    if (progBar != null)
                    {
                        progBar.Close();
                        progBar = null;
                    }
                });
            }

        }

        /// <summary>
        /// Posts the action to the UI dispatcher without waiting. With no current Application the
        /// action is dropped.
        /// </summary>
        internal void BeginInvokeMethod(Action act)
        {
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(act);
        }

        /// <summary>
        /// Same as above, passing the token to the action when it runs.
        /// </summary>
        internal void BeginInvokeMethod(Action<CancellationToken> act, CancellationToken ct)
        {
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(act, ct);
        }

        /// <summary>
        /// Same as above, passing one typed argument to the action when it runs.
        /// </summary>
        internal void BeginInvokeMethod<T>(Action<T> act, T arg)
        {
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(act, arg);
        }

        /// <summary>
        /// The default of uint.MaxValue sets every bit, so every count SetNumberOfAsset tests for
        /// is requested.
        /// </summary>
        internal void InternalSetNumberOfAsset(uint UpdateFlag = uint.MaxValue)
        {
            SetNumberOfAsset(UpdateFlag);
        }


        /// <summary>
        /// Reads and writes the active sidebar through the global store. The getter casts directly,
        /// so the slot must hold an LrdCurrentSideBar.
        /// </summary>
        internal LrdCurrentSideBar CurrentSideBarItem
        {
            get
            {
                return (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
            }
            set
            {
                GD[LrdGlobalConst.CurrentSideBar] = value;
            }
        }

        // Count numbers of assets
        internal void SetNumberOfAsset(uint UpdateFlag = uint.MaxValue)
        {
            // Each lambda recounts one sidebar entry and posts the result to the UI thread. The
            // bits tested below select them: 0x01 all items, 0x02 favourites, 0x04 trash, 0x10
            // album total, 0x40 active album, 0x80 smart catalog total. Example: a flag of 0x05
            // recounts all items and trash. The lambdas are async void, so this method does not
            // wait for any of the counts.
            Action<ILrdAssetCriteria, ILrdContentDB>[] updateCountFunc = new Action<ILrdAssetCriteria, ILrdContentDB>[]
            {
                async (cri, DB) =>
                {
                    var assetCount = await DB.GetCountOfAssetAsync(cri, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                    BeginInvokeMethod(() =>
                    {
                        this.Sidebinding.allmenu.SetCount(assetCount);
                    });
                },
                async (cri, DB) =>
                {
                    // Favourites count the clips the favourites view shows (MyFavoriteMakeCriteria: rated 1 or higher).
                    cri = MyFavoriteMakeCriteria(new ShowTask(null, cri));
                    var assetCount = await DB.GetCountOfAssetAsync(cri, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                    BeginInvokeMethod(() =>
                    { 
                        this.Sidebinding.favoritemenu.SetCount(assetCount);
                    });
                },
                async (cri, DB) =>
                {
                    // Trash counts with the trash-only state filter, while the other counts are
                    // display-only.
                    var assetCount = await DB.GetCountOfAssetAsync(cri, ILrdContentDB.AssetStateFilter.TrashOnly);
                    BeginInvokeMethod(() =>
                    {
                        this.Sidebinding.trashmenu.SetCount(assetCount);
                    });
                },
                async (cri, DB) =>
                {
                    var assetCount = await DB.GetCountOfAssetAsync(cri, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                    BeginInvokeMethod(() =>
                    { 
                        this.Sidebinding.album.txtTotalCountAll.Text = assetCount.ToString();
                        this.Sidebinding.album.txtTotalCountAllMask.Visibility = Visibility.Hidden; 
                        // Each album's entry shows its own count (UpdateAlbumCountData, which disposes cri).
                        UpdateAlbumCountData(cri, DB);
                    });
                },
                async (cri, DB) =>
                {
                    // Ignores the criteria argument and counts the active album read from the
                    // global slot.
                    LrdAlbumID albumID = GD[LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID;
                    SetNumberOfAssetAlbumFromItem(albumID);
                },
                async(cri, DB) =>
                {
                    var count = await DB.GetCountOfAssetAsync(cri, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                    BeginInvokeMethod(() =>
                    {
                        this.Sidebinding.smart.txtTotalCountAll.Text = count.ToString();
                        this.Sidebinding.smart.txtTotalCountAllMask.Visibility = Visibility.Hidden;
                        // Each smart catalog's entry shows its own count (UpdateSmartCatalogCountData, which disposes cri).
                        UpdateSmartCatalogCountData(cri, DB);
                    });
                },
            };
            
            // The base criteria is disposed at the end of this block, so each lambda receives its
            // own copy, which it can keep using after an await.
            using (var cri = ChangeNonDispCriteria(bPassNonParam: false))
            {
                try
                {
                    if ((UpdateFlag & 0x01) > 0)
                    {
                        updateCountFunc[0](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x02) > 0)
                    {
                        updateCountFunc[1](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x04) > 0)
                    {
                        updateCountFunc[2](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x10) > 0)
                    {
                        updateCountFunc[3](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x40)  > 0)
                    {
                        // null is passed because this lambda does not read its criteria.
                        updateCountFunc[4](null, GD.DB);
                    }
                    if ((UpdateFlag & 0x80) > 0)
                    {
                        updateCountFunc[5](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x200) > 0)
                    {
                        updateCountFunc[6](cri.CreateCopy(), GD.DB);
                    }
                }
                catch
                {
                    // Any exception thrown synchronously while starting the lambdas stops the
                    // remaining bits from being processed.
                    return;
                }
            }
        }

        /// <summary>
        /// Counts the assets of one album over the non-display criteria and writes the count into
        /// the album area's total text. That is the same text the 0x10 count writes, so whichever
        /// finishes later is shown.
        /// </summary>
        internal async void SetNumberOfAssetAlbumFromItem(LrdAlbumID _id)
        {
            using (var cri = AlbumMakeCriteria(tup: new ShowTask(null, ChangeNonDispCriteria()), id: _id))
            {
                var assetCount = await GD.DB.GetCountOfAssetAsync(cri, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);

                // Sidebinding and its album part are checked on the UI thread, since they may be
                // absent when the posted action runs.
                BeginInvokeMethod(() => {  if (Sidebinding != null && Sidebinding.album != null) { Sidebinding.album.txtTotalCountAll.Text = assetCount.ToString(); } } );
            }
        }

        /// <summary>
        /// Counts one import log on a task started through GD.TaskStart, labelled with this
        /// method's name. It then posts the count to the given edit box on the UI thread.
        /// </summary>
        internal void SetNumberOfAssetImportHistory(LrdImportLogID id, LrdAlbumEditBox box)
        {
            // The log's ulong id and the box travel as the task's state object, and a new
            // LrdImportLogID is built from that id inside the task.
            GD.TaskStart(smartTF.StartNew((arg) => 
            {
                var argment = arg as Tuple<ulong, LrdAlbumEditBox>;
                using (var cri = DB.GetAssetCriteriaCreator())
                using (var logId = new LrdImportLogID(argment.Item1))
                using (var viewCri = cri.ImportLogID(logId))
                {
                    // Counts synchronously on the worker task with the normal-mask filter.
                    var assetCount = GD.DB.GetCountOfAsset(viewCri, ILrdContentDB.AssetStateFilter.NormalMask);
                    var result = new Tuple<uint, LrdAlbumEditBox>(assetCount, argment.Item2);
                    Application.Current.Dispatcher.BeginInvoke(new Action<Tuple<uint, LrdAlbumEditBox>>((a) =>
                    {
                        var smartBox = a.Item2;
                        smartBox.SetCount(a.Item1);
                    }),result);
                }
            },new Tuple<ulong,LrdAlbumEditBox>(id.id, box)),MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Puts the "updating" text in every smart catalog box until its real count arrives.
        /// </summary>
        internal void SetUpdatingStringinSmartCatalogCountArea()
        {
            BeginInvokeMethod(() =>
            {
                if (Sidebinding != null && Sidebinding.smart != null)
                {
                    var items = Sidebinding.smart.INItems();
                    foreach (var elem in items)
                    {
                        elem.SetCount(Days.Properties.Resources.RES_v03_strUpdating);
                    }
                }
            });
        }
        /// <summary>
        /// Counts one smart catalog and updates each box whose Tag is a catalog ID equal to id.
        /// Example: id 7 updates only the boxes tagged with ID 7; boxes with other tags keep their
        /// text.
        /// </summary>
        internal async Task SetNumberOfAssetSmart(ulong id)
        {
            using (var cri = SmartAlbumMakeCriteria(new ShowTask(null, ChangeNonDispCriteria()), new LrdSmartCatalogID(id)))
            {
                var count = await GD.DB.GetCountOfAssetAsync(cri, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);

                BeginInvokeMethod(() =>
                {
                    if (Sidebinding != null && Sidebinding.smart != null)
                    {
                        foreach (var smartBox in Sidebinding.smart.INItems())
                        {
                            var smartId = smartBox.Tag as LrdSmartCatalogID;
                            if (smartId != null && smartId.id == id)
                            {
                                smartBox.SetCount(count);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns the names of the albums matched by album's criteria, one per line. The album is
        /// disposed by this method, so callers must not use it afterwards.
        /// </summary>
        private async Task<string> GetAlbumName(ILrdAssetAlbum album)
        {
            string name;
            using (var cri = DB.GetAssetCriteriaCreator())
            using (album)
            using (var viewCri = cri.AssetAlbum(album))
            {
                ILrdStringVector resVec = await DB.GetAssetAlbumNameFilterByCriteriaAsync(viewCri);
                // string.Join puts Environment.NewLine between names. Example: names "A" and "B"
                // give "A", a newline, then "B".
                name = string.Join(Environment.NewLine, resVec); ;
            }
            return name;
        }
        #endregion
    }
}
