/*
 * Keeps the shared photo list GD.PL in step with assets added by a search. InsertItems turns asset
 * ids into ImageFile objects on the calling thread. It picks timeline or flat insertion from the
 * current view mode. Each change to the list is posted to the application dispatcher, so the list
 * is only modified on the UI thread. The static bUpdateEnd flag is checked before posting and
 * again inside each posted action, so CancelUpdate can stop work that is already queued. Update
 * and UpdateDetailViewCount ask the main window to redraw.
 */
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Days.ClientApplication
{
    class UpdateThumbnail
    {
        /// <summary>
        /// Tasks started through updateThumbTF run one at a time on this scheduler; CancelUpdate
        /// calls Cancel on it.
        /// </summary>
        internal static LimitedConcurrencyLevelTaskScheduler updateThumb = new LimitedConcurrencyLevelTaskScheduler(1);
        internal static TaskFactory updateThumbTF = new TaskFactory(updateThumb);

        internal static void Update()
        {
            if (Application.Current != null)
            {
                // BeginInvoke only queues the work, so Application.Current is checked again in
                // case the application has shut down before it runs.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Application.Current != null)
                    {
                        MainWindow ma = Application.Current.MainWindow as MainWindow;

                        if (ma != null && LrdGlobalData.GetInstance().PL != null)
                        {
                            // The list is emptied before the window is asked to rebuild its
                            // sidebar selection and thumbnails.
                            LrdGlobalData.GetInstance().PL.Clear();
                            ma.ChangeCurrentSidebarItem();
                            ma.UpdateThumbnailViewAddSearch();
                        }
                    }
                }));
            }
        }

        internal static void UpdateDetailViewCount()
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Application.Current != null)
                    {
                        MainWindow ma = Application.Current.MainWindow as MainWindow;

                        if (ma != null)
                        {
                            ma.PageStrinUpdate();
                        }
                    }
                }));
            }   
        }

        /// <summary>
        /// Runs InsertItems (the current view picks timeline or flat insertion) on a pool thread; cancel and aggregate exceptions are swallowed, so
        /// callers never see a failure.
        /// </summary>
        internal static async Task InsertItem(ulong _assetId)
        {
            LrdGlobalData.GetInstance();

            try
            {
                // Clearing the flag keeps an earlier CancelUpdate from suppressing this new
                // insertion.
                bUpdateEnd = false;

                // The asset id is passed as the task's state object and unboxed inside the
                // delegate.
                await Task.Factory.StartNew((arg) =>
                {
                    ulong assetId = (ulong)arg;
                    InsertItems(new List<ulong> { assetId });
                }
                ,_assetId);
            }
            catch (OperationCanceledException)
            {
            }
            catch (AggregateException)
            {
            }
        }

        public static void CancelUpdate()
        {
            // The flag is set first so that actions already queued on the dispatcher return
            // without changing the list.
            bUpdateEnd = true;
            updateThumb.Cancel();
        }

        /// <summary>
        /// Written by CancelUpdate and the insert methods, and read both on pool threads and in
        /// dispatcher actions.
        /// </summary>
        internal static bool bUpdateEnd = false;

        public static void InsertItems(List<ulong> aids, bool upflag = true)
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();

            // With upflag false, a pending cancel stays in effect for this batch.
            if (upflag)
            {
                bUpdateEnd = false;
            }

            try
            {
                // The view mode is read once, so every id in the batch takes the same path;
                // InsertTimeLine checks the mode again on the UI thread.
                var sortingValue = GD[LrdGlobalConst.CurrentView];

                if ((LrdViewMode)sortingValue == LrdViewMode.modeTimeline)
                {
                    foreach (ulong aid in aids)
                    {
                        InsertTimeLine(aid);
                    }
                }
                else
                {
                    foreach (ulong aid in aids)
                    {
                        InsertThumbanil(aid);
                    }
                }
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException here abandons the rest of the batch.
                return;
            }
        }

        public static void InsertTimeLine(ulong assetId)
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            PhotoList PL = GD.PL;
            ImageFile iFile;

            if (PL == null)
            {
                return;
            }

            using (LrdAssetID _aid = new LrdAssetID(assetId))
            {
                iFile = new ImageFile(_aid, GD.DB);

                if (iFile == null)
                {
                    return;
                }

                // Without a current sidebar, nothing is inserted.
                if (GD[LrdConstant.LrdGlobalConst.CurrentSideBar] == null)
                {
                    return;
                }

                DateTime tmp = iFile.DTime;

                Action<ImageFile> action = new Action<ImageFile>((ifile) =>
                {
                    try
                    {
                        // Checked again here because a cancel can happen between posting and
                        // running.
                        if (bUpdateEnd)
                        {
                            return;
                        }

                        // An asset already in the list (same Guid) is not added twice.
                        ImageFile tmpiFile = GD.PL.FindItem(iFile.Guid);

                        if (tmpiFile != null)
                        {
                            return;
                        }
                        LrdCurrentSideBar CSB = (LrdCurrentSideBar)GD[LrdConstant.LrdGlobalConst.CurrentSideBar];

                        // The view may have left timeline mode since the action was posted.
                        bool ViewModeCheck = (LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.modeTimeline;

                        if (!ViewModeCheck)
                        {
                            return;
                        }

                        // The list is kept newest first, with a date header before each day's
                        // items. The search finds the first photo at or before the new time, or
                        // the first header of an earlier day. Example: [header D2, D2 10:00,
                        // header D1, D1 09:00], where D2 is the later day, and a new item at D2
                        // 08:00. The new item is not at or before D2 10:00, so the first match is
                        // header D1 at index 2. It is inserted there, and the entry before it is
                        // on the same date, so no header is added.
                        ImageFile tmpItem = GD.PL.FirstOrDefault(p => { if ((p.mediaType) != MediaType.Header_Date && p.DTime <= iFile.DTime) { return true; } else if ((p.mediaType) == MediaType.Header_Date) { return p.DTime.Date < iFile.DTime.Date; } else return false; });
                        // No match means the item is older than everything, so it goes at the end,
                        // preceded by a new header when the list is empty or its last entry is on
                        // another date.
                        if (tmpItem == null)
                        {
                            var last = GD.PL.LastOrDefault();
                            if (last == null || last.DTime.Date != iFile.DTime.Date)
                            {
                                var newitem = ImageFile.CreateDateTimeHeader(iFile.DTime);
                                GD.PL.baseAdd(newitem);
                            }
                            GD.PL.baseAdd(ifile);
                        }
                        else
                        {
                            int index = GD.PL.IndexOf(tmpItem);
                            GD.PL.Insert(index, ifile);

                            // At the top of the list there is no earlier header, so one is
                            // inserted ahead of the item.
                            if (index == 0)
                            {
                                var newitem = ImageFile.CreateDateTimeHeader(iFile.DTime);
                                GD.PL.Insert(index, newitem);
                            }
                            else
                            {
                                // This is the entry just before the new item; a header is needed
                                // only when it belongs to a different date.
                                var previous = GD.PL.ElementAt(index - 1);
                                if (previous != null)
                                {
                                    if (previous.DTime.Date != iFile.DTime.Date)
                                    {
                                        var newitem = ImageFile.CreateDateTimeHeader(iFile.DTime);
                                        GD.PL.Insert(index, newitem);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Runtime.InteropServices.SEHException)
                    {
                    }
                    catch (NullReferenceException)
                    {
                    }
                    catch (System.ComponentModel.InvalidAsynchronousStateException)
                    {
                    }
                    catch (ILrdCoreException)
                    {
                    }
                });

                // Nothing is posted once the application is gone or the update was cancelled.
                if ((Application.Current == null) || bUpdateEnd == true)
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(action, iFile);
            }
        }

        public static void InsertThumbanil(ulong id)
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            // The media filter is read once on the calling thread and captured by the posted
            // action.
            int ShowItem = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA];

            if (bUpdateEnd)
            {
                return;
            }

            using (LrdAssetID _aid = new LrdAssetID(id))
            {
                ImageFile iFile = new ImageFile(_aid, GD.DB);

                // The ImageFile is built off the UI thread, and only the list change is posted to
                // the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action<ImageFile>((ifile) =>
                {
                    if (bUpdateEnd)
                    {
                        return;
                    }
                
                    ImageFile tmpiFile = GD.PL.FindItem(ifile.Guid);

                    if (tmpiFile != null)
                    {
                        return;
                    }
                
                    // 7 has all three media bits set, so like -1 it adds the item without
                    // filtering.
                    if (ShowItem == -1 || ShowItem == 7)
                    {	//전체검색
                        GD.PL.baseAdd(ifile);
                        return;
                    }

                    // Bit 1 selects photos, bit 2 movies, bit 4 audio; items of other media types
                    // are never added under a filter.
                    if (((ShowItem & 2) > 0 && iFile.mediaType == LrdImageItem.MediaType.Movie) ||
                        ((ShowItem & 1) > 0 && iFile.mediaType == LrdImageItem.MediaType.Picture) ||
                        ((ShowItem & 4) > 0 && iFile.mediaType == LrdImageItem.MediaType.Audio))
                    {
                        GD.PL.baseAdd(ifile);
                    }
                }), iFile);
            }
        }

        /// <summary>
        /// The dispatcher operation is awaited, so the main window is read on the UI thread. The
        /// result is null when there is no application or the main window is not a MainWindow.
        /// </summary>
        public static async Task<MainWindow> getMainWindow()
        {
            MainWindow main_window = null;

            if (Application.Current != null)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {  
                   if(Application.Current != null)
                      main_window = Application.Current.MainWindow as MainWindow;
                }));
            }

            return main_window;
        }
    };
}
