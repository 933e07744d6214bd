/*
 * Builds the search criteria for the current sidebar selection, runs the matching asset query on a
 * background task, and updates the page buttons and hit counters on the UI thread. The
 * UpdateThumbnailView entry points reset paging and pass a flag object to UpdateThumbnailViewSub.
 * That method merges the caller's criteria with a photo/movie filter and a non-display filter,
 * picks a per-sidebar handler and starts it on tf1 with its own cancellation source. Each started
 * task is queued in tasks, and its source is stored in tokenSourceQueue under the task id, so
 * UpdateViewCancelSync can cancel and drain them. The fetch helpers may move CurrentPage forward
 * until the page holding the scroll-target id in GD is reached, and SetSpecifiedAsset then scrolls
 * to that asset.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Application = System.Windows.Application;
using ListBox = System.Windows.Controls.ListBox;
using ListView = System.Windows.Controls.ListView;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using UserControl = System.Windows.Controls.UserControl;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Cancels every queued update task and waits for each one to end, so that no earlier query
        /// keeps running when a new one starts.
        /// </summary>
        internal void UpdateViewCancelSync()
        {
            // No registered cancellation sources means there is nothing to cancel.
            if (tokenSourceQueue.Count == 0) return;

            // This snapshot only decides whether to enter the loop; the loop itself dequeues from
            // the live queue.
            Task[] taskArray = tasks.Where(i => i != null).ToArray();
            if (taskArray.Count() <= 0) return;

            bool cBool = false;
            // Runs until TryDequeue fails, that is, until the queue is empty. A dequeued task with
            // no source in tokenSourceQueue is dropped without being cancelled or awaited.
            do
            {
                CancellationTokenSource src = null;
                Task task = null;
                cBool = tasks.TryDequeue(out task);
                if (cBool && tokenSourceQueue.TryRemove(task.Id, out src))
                {
                    src.Cancel();
                    try
                    {
                        // Waits in 100 ms slices and calls DoEvents between them rather than
                        // blocking outright, because the tasks post work to the dispatcher.
                        // Waiting stops as soon as the task is still WaitingToRun, since a task
                        // that has not started cannot be waited out here.
                        while ((task.Wait(new TimeSpan(0, 0, 0, 0, 100)) == false && task.Status != TaskStatus.WaitingToRun))
                            PritaRex.GarsavelOauth2.DispatcherHelper.DoEvents();
                    }
                    catch (OperationCanceledException) { }
                    catch (AggregateException) { }
                    catch (ILrdCoreException) { }
                    finally
                    {
                        // The source is disposed after the wait, whether it finished normally or
                        // threw one of the swallowed exceptions.
                        if (src != null) src.Dispose();
                    }
                }
            } while (cBool);
        }

        #region 該当アセットリストを取得
        /// <summary>
        /// すべてのアイテムを対象に条件に沿って検索を行うための条件
        /// </summary>
        private ILrdAssetCriteria AllItemsMakeCriteria(Tuple<ILrdAssetCriteria, ILrdAssetCriteria> tup)
        {
            // Item1 is the caller's criteria and may be null; Item2 is the non-display criteria.
            // When Item1 is null, Item2 itself is returned rather than a copy of it.
            if (tup.Item1 == null)
                return tup.Item2;

            using (var creator = DB.GetAssetCriteriaCreator())
            {
                return creator.And(tup.Item1, tup.Item2);
            }
        }
        /// <summary>
        /// Produces (Favorite AND Item1) AND Item2, or Favorite AND Item2 when Item1 is null. The
        /// intermediate criteria are disposed by the using blocks once they have been combined.
        /// </summary>
        private ILrdAssetCriteria MyFavoriteMakeCriteria(Tuple<ILrdAssetCriteria, ILrdAssetCriteria> tup)
        {
            using (var creator = DB.GetAssetCriteriaCreator())
            using (var cri = creator.Favorite(1, true))
            {
                if (tup.Item1 == null)
                {
                    return creator.And(cri, tup.Item2);
                }
                else
                {
                    using (var cri2 = creator.And(cri, tup.Item1))
                    {
                        return creator.And(cri2, tup.Item2);
                    }
                }
            }
        }
        /// <summary>
        /// A null album id gives a null result, which the caller has to handle.
        /// </summary>
        private ILrdAssetCriteria AlbumMakeCriteria(Tuple<ILrdAssetCriteria, ILrdAssetCriteria> tup, LrdAlbumID id)
        {
            if (id == null)
                return null;

            using (var creator = DB.GetAssetCriteriaCreator())
            using (var cri = creator.AlbumID(id))
            {
                if (tup.Item1 == null)
                {
                    return creator.And(cri, tup.Item2);
                }
                else
                {
                    // Here Item1 comes before the album condition, the reverse of the order used
                    // for favorites.
                    using (var cri2 = creator.And(tup.Item1, cri))
                    {
                        return creator.And(cri2, tup.Item2);
                    }
                }
            }
        }
        private ILrdAssetCriteria SmartAlbumMakeCriteria(Tuple<ILrdAssetCriteria, ILrdAssetCriteria> tup, LrdSmartCatalogID id)
        {
            // With no smart catalog id, only the caller's criteria and the non-display criteria
            // apply. In that case Item2 is copied, unlike AllItemsMakeCriteria, which returns it
            // as is.
            if (id == null)
            {
                using (var creator = DB.GetAssetCriteriaCreator())
                {
                    if (tup.Item1 == null)
                    {
                        return tup.Item2.CreateCopy();
                    }
                    else
                    {
                        return creator.And(tup.Item1, tup.Item2);
                    }
                }
            }
            using (var creator = DB.GetAssetCriteriaCreator())
            {
                // The catalog is fetched through GD.DB, and its stored criteria take the place of
                // an id condition.
                using (var smartCatalog = GD.DB.GetSmartCatalog(id))
                {
                    using (var Cri = smartCatalog.GetAssetCriteria())
                    {
                        if (tup.Item1 == null)
                        {
                            return creator.And(Cri, tup.Item2);
                        }
                        else
                        {
                            using (var CriTmp = creator.And(tup.Item1, Cri))
                            {
                                return creator.And(CriTmp, tup.Item2);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same shape as the album case, but there is no null check on the import log id.
        /// </summary>
        private ILrdAssetCriteria ImportLogIdMakeCriteria(Tuple<ILrdAssetCriteria, ILrdAssetCriteria> tup, LrdImportLogID id)
        {
            using (var creator = DB.GetAssetCriteriaCreator())
            using (var cri = creator.ImportLogID(id))
            {
                if (tup.Item1 == null)
                {
                    return creator.And(cri, tup.Item2);
                }
                else
                {
                    using (var criTmp = creator.And(tup.Item1, cri))
                    {
                        return creator.And(criTmp, tup.Item2);
                    }
                }
            }
        }
        /// <summary>
        /// Builds an asset-id condition from list and combines it as (Item1 AND Item2) AND ids.
        /// When Item1 is null, the result is ids AND Item2.
        /// </summary>
        private ILrdAssetCriteria AssetItemsMakeCriteria(List<LrdAssetID> list, Tuple<ILrdAssetCriteria, ILrdAssetCriteria> tup)
        {
            using (var creator = DB.GetAssetCriteriaCreator())
            {
                ILrdAssetCriteria Cri = null;
                // An ILrdCoreException is swallowed, and whatever Cri holds at that point is
                // returned, possibly null.
                try
                {
                    using (var vec = new ILrdAssetIDVector())
                    {
                        foreach (LrdAssetID id in list)
                            vec.Add(id);
                        Cri = creator.AssetIDs(vec);
                    }
                    if (tup.Item1 == null)
                    {
                        // If no id criteria was produced, the non-display criteria alone is
                        // returned.
                        if (Cri != null)
                            Cri = creator.And(Cri, tup.Item2);
                        else
                            Cri = tup.Item2;
                    }
                    else
                    {
                        if (Cri != null)
                        {
                            using (var criTmp = creator.And(tup.Item1, tup.Item2))
                                Cri = creator.And(criTmp, Cri);
                        }
                        else
                            Cri = creator.And(tup.Item1, tup.Item2);
                    }
                }
                catch (ILrdCoreException) { }
                return Cri;
            }
        }
        #endregion
        #region 指定 contentDB からサムネイルやイメージの UIElement を表示

        /// <summary>
        /// Recomputes the page count and rebuilds the page-number buttons asynchronously on the UI
        /// thread. bupdate forces a rebuild even when the count is unchanged, for example after
        /// CurrentPage has moved.
        /// </summary>
        internal void UpdatePageNumber(uint tTotalCount, bool bupdate = false)
        {
            // The view mode is read on the calling thread, before the dispatch.
            LrdViewMode curView = (LrdViewMode)GD[LrdGlobalConst.CurrentView];


            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // For example, 250 assets at 100 per page give (249 / 100) + 1 = 3 pages. Zero
                // assets give 1 page, which also keeps tTotalCount - 1 from wrapping around in the
                // uint.
                uint needPageNumber = tTotalCount == 0 ? 1 : ((tTotalCount - 1) / AssetCountOf1Page) + 1;
                // The number of pages is not changed
                if (pagenum == needPageNumber && !bupdate) return;

                Grid controlPage = null;
                StackPanel pageContent = null;
                int  selectedBtnfontSize = 34;
                ListBox currentListBox = GetCurrentListBox();
                if (currentListBox != null)
                {
                    // The page strip parts are looked up by their names in the current list box's
                    // template.
                    controlPage = currentListBox.Template.FindName("ContorlPage", currentListBox) as Grid;
                    pageContent = currentListBox.Template.FindName("PageContent", currentListBox) as StackPanel;
                    if (pageContent != null)
                    {
                        // With a single page, the strip is hidden and its buttons cleared. pagenum
                        // is not updated on this path.
                        if (needPageNumber == 1)
                        {
                            controlPage.Visibility = Visibility.Collapsed;
                            pageContent.Children.Clear();
                            return;
                        }
                    }
                    else
                    {
                        // When the template has no page panel, the detail view's own controls are
                        // used, and the selected button gets font size 14 instead of 34.
                        if (uPage is LrdThumbnailDetailView thView)
                        {
                            controlPage = thView.ContorlPage;
                            pageContent = thView.PageContent;
                            if (pageContent == null)
                            {
                                return;
                            }
                            selectedBtnfontSize = 14;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else if (uPage is LrdThumbnailDetailView thView)
                {
                    controlPage = thView.ContorlPage;
                    pageContent = thView.PageContent;
                    if (pageContent == null)
                    {
                        return;
                    }
                    selectedBtnfontSize = 14;
                }
                else
                {
                    return;
                }
                // pagenum is stored only after usable controls have been found.
                pagenum = needPageNumber;
          
                int fpn = 1;
                int lpn = (int)pagenum;
                // Shows at most 9 buttons around the zero-based CurrentPage. With 20 pages and
                // CurrentPage 10, fpn = 7 and lpn = 15. With CurrentPage 16, 16 + 5 >= 20, so fpn
                // = 12 and lpn = 20.
                if (pagenum >= 9)
                {
                    if ((int)(CurrentPage - 3) <= 1)
                        fpn = 1;
                    else if ((CurrentPage + 5) >= pagenum)
                        fpn = (int)pagenum - 8;
                    else
                        fpn = (int)CurrentPage - 3;

                    lpn = (fpn + 8) <= pagenum ? fpn + 8 : (int)pagenum;
                }
                controlPage.Visibility = Visibility.Visible;
                pageContent.Children.Clear();
                if (pagenum > 1)
                {
                    foreach (var page in Enumerable.Range(fpn, lpn - fpn + 1))
                    {
                        var tb = new TextBlock();
                        tb.Text = page.ToString(CultureInfo.InvariantCulture);
                        // Tag holds the zero-based page index for Page_Selected, while Text shows
                        // the one-based number.
                        tb.Tag = page - 1;
                        tb.PreviewMouseLeftButtonDown += Page_Selected;
                        if (CurrentPage == page - 1)
                        {
                            tb.FontSize = selectedBtnfontSize;
                            // Only thumbnail mode colours the current page; the other modes only
                            // enlarge its font.
                            if(curView == LrdViewMode.modeThumbnail)
                                tb.Foreground = new SolidColorBrush(Color.FromRgb(119, 185, 66));
                        }
                        pageContent.Children.Add(tb);
                    }
                }
                // Also refreshes the hit-range label used by the detail view.
                PageDisplayForListDetailView((int)pagenum);
            }));
        }

        /// <summary>
        /// Rebuilds the range label from the stored pagenum without recounting.
        /// </summary>
        internal void PageStrinUpdate()
        {
            PageDisplayForListDetailView((int)pagenum);
        }
        /// <summary>
        /// Rebuilds the "x to y hits" label and the page-strip visibility in the detail view; any
        /// other view is left untouched.
        /// </summary>
        private void PageDisplayForListDetailView(int needPage)
        {
            if (this.uPage is LrdThumbnailDetailView uiView)
            {
                var numberOfString = uiView.NumberOfString;
                numberOfString.Children.Clear();

                if (needPage == 1)
                {
                    uiView.ContorlPage.Visibility = Visibility.Collapsed;
                }
                else
                {
                    uiView.ContorlPage.Visibility = Visibility.Visible;
                }

                var numberString = new TextBlock();
                if (TotalCount != 0)
                {
                    // With 100 per page and TotalCount 250 over 3 pages: CurrentPage 0 shows "1 to
                    // 100". CurrentPage 2 is the last page, so needPage == CurrentPage + 1 and it
                    // shows "201 to 250". A single page shows only the total.
                    if (needPage == 1)
                        numberString.Text = TotalCount.ToString(CultureInfo.InvariantCulture) + " " + Days.Properties.Resources.RES_strSearchHit;
                    else if (needPage == CurrentPage + 1)
                        numberString.Text = (CurrentPage * AssetCountOf1Page + 1).ToString(CultureInfo.InvariantCulture) + " " + Days.Properties.Resources.RES_v02_strTo + " " + TotalCount.ToString(CultureInfo.InvariantCulture) + " " + Days.Properties.Resources.RES_strSearchHit;
                    else
                        numberString.Text = (CurrentPage * AssetCountOf1Page + 1).ToString(CultureInfo.InvariantCulture) + " " + Days.Properties.Resources.RES_v02_strTo + " " + ((CurrentPage + 1) * AssetCountOf1Page).ToString(CultureInfo.InvariantCulture) + " " + Days.Properties.Resources.RES_strSearchHit;
                }
                else
                    numberString.Text = TotalCount.ToString(CultureInfo.InvariantCulture) + " " + Days.Properties.Resources.RES_strSearchHit;

                numberString.FontSize = 14;
                numberString.Opacity = 0.7;
                numberString.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                numberOfString.Children.Add(numberString);
            }
        }
        #region タイムラインビューで表示するアイテムを取得
        /// <summary>
        /// Counts the matching assets, then fetches day-grouped ids one page at a time, starting at
        /// CurrentPage.
        /// </summary>
        private ILrdAssetIDTimeDayGroupVector TimelineViewGetAsset(ILrdAssetCriteria cri, bool btrash, bool bImportLog, CancellationToken ct, ILrdContentDB db)
        {
            ILrdAssetIDTimeDayGroupVector item = null;
            ILrdContentDB.AssetStateFilter stateFilter = ILrdContentDB.AssetStateFilter.NormalMask;
            // The import log view uses NormalMask whatever the trash flag says. Other views show
            // either trashed assets only or displayable assets only.
            if (!bImportLog)
            {
                stateFilter = btrash ? ILrdContentDB.AssetStateFilter.TrashOnly : ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY;
            }
            // TotalCount is stored before any page is fetched, so the hit label and the page math
            // below use the same count.
            TotalCount = db.GetCountOfAsset(cri, stateFilter);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                HitCount.Text = TotalCount.ToString(CultureInfo.CurrentCulture);
            }));
            if (ct.IsCancellationRequested) return null;
            // loop is the page count, for example 250 / 100 rounded up to 3.
            double loop = Math.Ceiling((double)TotalCount / AssetCountOf1Page);
            uint nextPage;
            // Stops when the page contains the scroll target, or when no target is set. Otherwise
            // it moves on, and at the last page it exits with that page's items. With the target
            // on page index 2, pages 0, 1 and 2 are fetched.
            do
            {
                item = db.GetAssetIDTimeDayGroups(AssetCountOf1Page * CurrentPage, AssetCountOf1Page, cri, stateFilter);
                if (CheckIncludingWantedItem(item)) break;
                nextPage = CurrentPage + 1;
                if (nextPage < loop) CurrentPage = nextPage;
            } while (nextPage < loop);
            // Forces a page strip refresh, because CurrentPage may have moved during the search.
            UpdatePageNumber(TotalCount, true);
            return item;
        }
        #endregion

        #region サムネイルビューで表示するアイテムを取得
        /// <summary>
        /// Same counting and target search as the timeline version, but the result is a flat
        /// id/time vector and the fetch follows Order.
        /// </summary>
        private ILrdAssetIDTimeVector ThumbnailViewGetAsset(ILrdAssetCriteria cri, bool btrash, bool bImportLog, CancellationToken ct, ILrdContentDB db)
        {
            ILrdAssetIDTimeVector item = null;
            ILrdContentDB.AssetStateFilter stateFilter = ILrdContentDB.AssetStateFilter.NormalMask;
            if (!bImportLog)
            {
                stateFilter = btrash ? ILrdContentDB.AssetStateFilter.TrashOnly : ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY;
            }
            TotalCount = db.GetCountOfAsset(cri, stateFilter);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                HitCount.Text = TotalCount.ToString(CultureInfo.CurrentCulture);
            }));

            if (ct.IsCancellationRequested) return null;
            double loop = Math.Ceiling((double)TotalCount / AssetCountOf1Page);
            // Paging is used only when the count exceeds one page; otherwise everything is fetched
            // in one call with no offset.
            if (TotalCount > AssetCountOf1Page)
            {
                for (int i = 0; i < loop; i++)
                {
                    item = db.GetAssetIDTimes(AssetCountOf1Page * CurrentPage, AssetCountOf1Page, cri, stateFilter, Order);
                    // Stops at the page that holds the target, or at the last page, whichever
                    // comes first.
                    if (CheckIncludingWantedItem(item) || CurrentPage + 1 >= loop) break;
                    ++CurrentPage;
                }
            }
            else
            {
                item = db.GetAssetIDTimes(cri, stateFilter, Order);
            }

            // Checked again after the query, so a cancelled run leaves the page strip alone.
            if (ct.IsCancellationRequested) return null;
            UpdatePageNumber(TotalCount, true);
            return item;
        }
        #endregion

        /// <summary>
        /// Recounts the assets only, without fetching any items, and then refreshes the hit label
        /// and page strip.
        /// </summary>
        private void ThumbnailViewUpdatePageNumber(shared_ref<ILrdAssetCriteria> cri, bool btrash, CancellationToken ct, ILrdContentDB db)
        {
            if (cri == null || cri.ref_count == 0)
                return;

            // A shared copy keeps the criteria alive during the count and is released by the using
            // block. On an ILrdCoreException, TotalCount keeps its previous value.
            using (var _cri = cri.shared_copy())
            {
                try
                {
                    if (_cri != null)
                        TotalCount = db.GetCountOfAsset(_cri.@get, btrash ? ILrdContentDB.AssetStateFilter.TrashOnly : ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                }
                catch (ILrdCoreException)
                {
                }
            }

            if (ct.IsCancellationRequested) return;
            // The count is passed as an argument, so the UI uses the value read when the dispatch
            // was queued.
            Action<uint> act = (arg) =>
            {
                HitCount.Text = arg.ToString(CultureInfo.CurrentCulture);
                UpdatePageNumber(arg, true);
            };
            Application.Current.Dispatcher.BeginInvoke(act, TotalCount);
        }
        #endregion

        #region 特定のアセットの ID をチェック
        /// <summary>
        /// Returns true when no target is set or the list is null, so "true" also means there is
        /// nothing left to search for. The target id is stored in GD as a decimal string.
        /// </summary>
        private bool CheckIncludingWantedItem(ILrdAssetIDTimeDayGroupVector list)
        {
            if (GD[LrdGlobalConst.ScrollTargetAssetId] == null || list == null)
                return true;

            var id = ulong.Parse((string)GD[LrdGlobalConst.ScrollTargetAssetId]);
            foreach (var day in list)
            {
                // Each day's id vector is disposed once it has been scanned.
                using (var items = day.GetAssetIDTimes())
                {
                    if (items == null || items.Count <= 0)
                        continue;

                    var finditem = items.FirstOrDefault(p => p.GetAssetID().id == id);
                    if (finditem != null)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Flat-list version with the same rule: true when no target is set. Unlike the day-grouped
        /// version, it does not check list for null.
        /// </summary>
        private bool CheckIncludingWantedItem(ILrdAssetIDTimeVector list)
        {
            if (GD[LrdGlobalConst.ScrollTargetAssetId] != null)
            {
                var id = ulong.Parse((string)GD[LrdGlobalConst.ScrollTargetAssetId]);
                var finditem = list.FirstOrDefault(p => p.GetAssetID().id == id);
                if (finditem != null)
                    return true;
                return false;
            }
            return true;
        }
        #endregion

        #region 特定のアセットにスクロールさせる
        /// <summary>
        /// Must run off the UI thread: it blocks on operation.Wait for work queued to the
        /// dispatcher, which could not run if the UI thread itself were blocked.
        /// </summary>
        private void SetSpecifiedAsset(CancellationToken ct)
        {
            // スクロール許可判定
            if (GD.Contaions(LrdGlobalConst.VerticalScrollEnable))
            {
                // When scrolling is disabled, the target is cleared so that later fetches stop
                // paging in search of it.
                if (!(bool)GD[LrdGlobalConst.VerticalScrollEnable])
                {
                    GD[LrdGlobalConst.ScrollTargetAssetId] = null; // スクロールしないならスクロール対象解除
                    return;
                }
            }

            if (GD[LrdGlobalConst.ScrollTargetAssetId] != null)
            {
                // Makes up to 100 attempts with a 10 ms sleep between them, giving the list time
                // to fill before ScrollIntoView succeeds.
                for (int i = 0; i < 100; ++i)
                {
                    bool bSuccess = false;
                    // UI スレッドです。
                    var operation = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (ct.IsCancellationRequested) return;
                        try
                        {
                            // Any exception inside the dispatched action, including a parse
                            // failure, is swallowed and counts as a failed attempt.
                            var id = ulong.Parse((string)GD[LrdGlobalConst.ScrollTargetAssetId]);
                            object item = this.GetCurrentViewObject();
                            if (item is ISelectedAssetList<ListBoxItem, ListBox> photoBox)
                            {
                                if (photoBox.GetPhotoList() != null && photoBox.GetPhotoList().Count() != 0)
                                {
                                    bSuccess = photoBox.ScrollIntoView(id);
                                }
                            }
                            else if (item is ISelectedAssetList<System.Windows.Controls.ListViewItem, ListView> photoView)
                            {
                                if (photoView.GetPhotoList() != null && photoView.GetPhotoList().Count() != 0)
                                {
                                    bSuccess = photoView.ScrollIntoView(id);
                                }
                            }
                        }
                        catch (Exception) { }
                    }));
                    // Cancellation is checked before blocking. The queued action also checks the
                    // token and returns early.
                    if (ct.IsCancellationRequested) return;
                    operation.Wait();
                    if (bSuccess)
                    {
                        GD[LrdGlobalConst.ScrollTargetAssetId] = null;
                        break;
                    }
                    Thread.Sleep(10);
                }
                // The target is cleared after the loop whether or not scrolling succeeded, so a
                // later refresh does not search for it again.
                if (GD[LrdGlobalConst.ScrollTargetAssetId] != null) 
                    GD[LrdGlobalConst.ScrollTargetAssetId] = null;
            }
        }
        #endregion

        /// <summary>
        /// Reruns the query with the stored criteria and leaves CurrentPage as it is.
        /// </summary>
        private void UpdateThumbnailViewForPageUpdate()
        {
            UpdateThumbanilViewFlag flag = new UpdateThumbanilViewFlag();
            this.UpdateThumbnailViewSub(this.AssetCriteria, flag);
        }
        /// <summary>
        /// Clears the preview, returns to the first page and sets bPassTypeCriteria before
        /// querying.
        /// </summary>
        internal void UpdateThumbnailSmart(bool bUseAsset)
        {
            this.ClearPreview(true);
            this.CurrentPage = 0;
            this.pagenum = 1;
            
            UpdateThumbanilViewFlag uptFlag = new UpdateThumbanilViewFlag();
            uptFlag.bUseAsset = bUseAsset;
            uptFlag.bPassTypeCriteria = true;
            this.UpdateThumbnailViewSub(this.AssetCriteria, uptFlag);
        }
        /// <summary>
        /// Returns to the first page and reruns the query with the stored criteria and default
        /// flags.
        /// </summary>
        internal void UpdateThumbnailViewAddSearch()
        {
            this.CurrentPage = 0;
            this.pagenum = 1;

            UpdateThumbanilViewFlag uptFlag = new UpdateThumbanilViewFlag();
            this.UpdateThumbnailViewSub(this.AssetCriteria, uptFlag);
        }
        /// <summary>
        /// Returns to the first page and queries with the given criteria and default flags.
        /// </summary>
        internal void UpdateThumbnailView(ILrdAssetCriteria aCriteria)
        {
            CurrentPage = 0;
            this.pagenum = 1;

            UpdateThumbanilViewFlag uptFlag = new UpdateThumbanilViewFlag();
            this.UpdateThumbnailViewSub(aCriteria, uptFlag);
        }
        /// <summary>
        /// Like the overload above, but forwards bPassNonParam to ChangeNonDispCriteria.
        /// </summary>
        internal void UpdateThumbnailView(ILrdAssetCriteria aCriteria, bool bPassNonParam)
        {
            CurrentPage = 0;
            pagenum = 1;

            UpdateThumbanilViewFlag uptFlag = new UpdateThumbanilViewFlag();
            uptFlag.bPassNonParam = bPassNonParam;
            this.UpdateThumbnailViewSub(aCriteria, uptFlag);
        }
        /// <summary>
        /// Returns to the first page and forwards bUseAsset, which only the Smart sidebar handler
        /// receives.
        /// </summary>
        internal void UpdateThumbnailViewFromChange(ILrdAssetCriteria aCriteria,  bool bUseAsset)
        {
            this.CurrentPage = 0;
            this.pagenum = 1;

            UpdateThumbanilViewFlag uptFlag = new UpdateThumbanilViewFlag();
            uptFlag.bUseAsset = bUseAsset;
            this.UpdateThumbnailViewSub(aCriteria, uptFlag);
        }
        /// <summary>
        /// サムネイルビュー更新
        /// </summary>
        internal void UpdatethumbanilDup(ILrdAssetCriteria aCriteria)
        {
            // bExistCheck reaches only the FileSystem and Duplicate handlers.
            this.CurrentPage = 0;
            this.pagenum = 1;

            UpdateThumbanilViewFlag uptFlag = new UpdateThumbanilViewFlag();
            uptFlag.bExistCheck = true;
            this.UpdateThumbnailViewSub(aCriteria, uptFlag);
        }

        /// <summary>
        /// Exposes UpDateViewEvent, which UpdateThumbnailViewSub resets before starting each
        /// update.
        /// </summary>
        internal ManualResetEventSlim GetUpdateEventFlag() { return UpDateViewEvent; }
        #region 操作プロパティ
        /// <summary>
        /// Reads and writes the shared criteria reference kept in ap.currnt_criteria.
        /// </summary>
        shared_ref<ILrdAssetCriteria> CurrentViewCriteria
        {
            get
            {
                return ap.currnt_criteria.CurrentViewCriteria;

            }
            set
            {
                ap.currnt_criteria.CurrentViewCriteria = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns null when the shared reference is empty; otherwise returns the criteria inside a
        /// new shared copy. Callers pair this with releaseCurrentCriteria, as
        /// GetAssetIDsWithCurrentViewCriteria does.
        /// </summary>
        internal ILrdAssetCriteria getCurrentCriteria()
        {
            if (ap.currnt_criteria.CurrentViewCriteria.ref_count == 0)
                return null;
            return ap.currnt_criteria.CurrentViewCriteria.shared_copy().get;
        }
        /// <summary>
        /// Disposes the stored shared reference itself, not a copy of it.
        /// </summary>
        internal void releaseCurrentCriteria()
        {
            ap.currnt_criteria.CurrentViewCriteria.Dispose();
        }
        /// <summary>
        /// Starts one background query for the current sidebar. It returns without doing anything
        /// while the window is closing, while UpDateViewEvent is null, while tf1 is null, or when
        /// the FileSystem view has no current DB.
        /// </summary>
        internal void UpdateThumbnailViewSub(ILrdAssetCriteria aCriteria, UpdateThumbanilViewFlag flag)
        {
            if (bClosing)
            {
                return;
            }

            // bCancel first cancels and drains the updates already running.
            if (flag.bCancel == true)
                UpdateViewCancel();
            if (UpDateViewEvent == null) return;
            UpDateViewEvent.Reset();
            // TaskFactoryの作成に使用するキャンセルトークン
            var tokenSource = new CancellationTokenSource();
            Task task = null;

            // The non-display criteria depend on bPassNonParam and travel alongside the main
            // criteria in every tuple except Trash and FileSystem.
            ILrdAssetCriteria NonDispCri = ChangeNonDispCriteria(flag.bPassNonParam);
            using (var creator = GD.DB.GetAssetCriteriaCreator())
            {
                if (aCriteria != null)
                {
                    // The photo/movie filter is ANDed in front of the caller's criteria; with no
                    // caller criteria, the filter alone is used.
                    using (var blankCri = GetShowPhotoMovieFlag(flag.bPassTypeCriteria))
                    {
                        if (aCriteria != null)
                            aCriteria = creator.And(blankCri, aCriteria);
                    }
                }
                else
                {
                    aCriteria = GetShowPhotoMovieFlag(flag.bPassTypeCriteria);
                }
            }
            // Default payload; each sidebar case below chooses the tuple shape its handler
            // expects.
            object o = new Tuple<ILrdAssetCriteria, ILrdAssetCriteria>(aCriteria, NonDispCri);
            LrdCurrentSideBar sb = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
            ShowThumbnailHandler SBMenu_exe = null;
            switch (sb)
            {
                case LrdCurrentSideBar.All:
                    o = new Tuple<ILrdAssetCriteria, ILrdAssetCriteria>(aCriteria, NonDispCri);
                    SBMenu_exe = ShowThumbnail_All;
                    break;
                case LrdCurrentSideBar.Favorite:
                    o = new Tuple<ILrdAssetCriteria, ILrdAssetCriteria>(aCriteria, NonDispCri);
                    SBMenu_exe = ShowThumbnail_Favorite;
                    break;
                case LrdCurrentSideBar.Trash:
                    // Trash receives the bare criteria, without the non-display filter.
                    o = aCriteria;
                    SBMenu_exe = ShowThumbnail_Trash;
                    break;
                case LrdCurrentSideBar.Album:
                    o = new Tuple<ILrdAssetCriteria, ILrdAssetCriteria>(aCriteria, NonDispCri);
                    SBMenu_exe = ShowThumbnail_Album;
                    break;
                case LrdCurrentSideBar.Offline:
                    o = new Tuple<ILrdAssetCriteria, ILrdAssetCriteria>(aCriteria, NonDispCri);
                    SBMenu_exe = ShowThumbnail_Offline;
                    break;
                case LrdCurrentSideBar.Smart:
                    // Smart puts bUseAsset first in the tuple.
                    o = new Tuple<bool, ILrdAssetCriteria, ILrdAssetCriteria>(flag.bUseAsset, aCriteria, NonDispCri);
                    SBMenu_exe = ShowThumbnail_SmartCatalog;
                    break;
                case LrdCurrentSideBar.ImportLog:
                    o = new Tuple<ILrdAssetCriteria, ILrdAssetCriteria>(aCriteria, NonDispCri);
                    SBMenu_exe = ShowThumbnail_ImportLog;
                    break;
                case LrdCurrentSideBar.FileSystem:
                    // FileSystem needs a current content DB and starts nothing without one.
                    if (GetCurrentDB() == null || GetCurrentDB().get == null) return;
                    o = new Tuple<ILrdAssetCriteria, ILrdContentDB, bool>(aCriteria, GetCurrentDB().get ?? GD.DB, flag.bExistCheck);
                    SBMenu_exe = ShowThumbnail_System;
                    break;
                case LrdCurrentSideBar.Duplicate:
                    o = new Tuple<ILrdAssetCriteria, ILrdAssetCriteria, bool>(aCriteria, NonDispCri, flag.bExistCheck);
                    SBMenu_exe = ShowThumbnail_Duplicate;
                    break;
            }

            if (tf1 == null) return;
            // The token is passed to StartNew as well as to the handler, so a task cancelled
            // before it starts never runs the delegate.
            task = tf1.StartNew(delegate (object args)
            {
                ClearPreview(false);
                SBMenu_exe(args, tokenSource.Token);
                if (ListBarUpDate != null)
                    ListBarUpDate();
            }, o, tokenSource.Token);

            // Registering the task and its source under the task id lets UpdateViewCancelSync find
            // the source to cancel.
            tasks.Enqueue(task);
            tokenSourceQueue.TryAdd(task.Id, tokenSource);
        }

        #region フィーチャー

        /// <summary>
        /// 表示中のアセットID一覧を取得
        /// </summary>
        internal List<LrdAssetID> GetAssetIDsWithCurrentViewCriteria()
        {
            // Lists the ids of every asset matching the current view criteria, in the current
            // Order.
            ILrdAssetCriteria currentViewCriteria = getCurrentCriteria();
            try
            {
                // The state filter mirrors the fetch helpers: trash only for Trash, NormalMask for
                // ImportLog, displayable assets otherwise.
                ILrdContentDB.AssetStateFilter stateFilter = ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY;
                LrdCurrentSideBar sb = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                if (sb == LrdCurrentSideBar.Trash)
                {
                    stateFilter = ILrdContentDB.AssetStateFilter.TrashOnly;
                }
                else if (sb == LrdCurrentSideBar.ImportLog)
                {
                    stateFilter = ILrdContentDB.AssetStateFilter.NormalMask;
                }
                // When the shared reference was empty, a null criteria is passed as it is.
                ILrdAssetIDVector ret = GD.DB.GetAssetIDs(currentViewCriteria, stateFilter, Order);
                return ret.ToList();
            }
            catch {/*ignore all*/}
            finally
            {
                // Any failure makes the method return null. In every case the finally block
                // disposes the stored current criteria.
                this.releaseCurrentCriteria();
            }
            return null;
        }
        #endregion
    }
}
