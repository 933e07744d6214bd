/*
 * Code-behind for a WPF list of photos grouped by date, where each day's items sit behind a header
 * item of type Header_Date. Each UpdateContainEvent from the tile panel goes to TilePanel_Update,
 * which first restores or records the scroll position through ViewItemInfoHelper. It then releases
 * thumbnails outside the visible index range plus a margin on a background task, and hands the
 * realized items to the main window's thumbnail loader. Collection changes rebuild the panel's
 * group ranges and recount each header's children, removing headers left with none. The remaining
 * handlers do rubber-band selection, culture-dependent date formatting and a date popup shown
 * while the scroll thumb is dragged. Events are attached in Page_Loaded and detached in
 * Page_Unloaded; some static fields carry the initial-scroll state across instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.Tools;
using DDW = System.Drawing;

namespace Days.ClientApplication
{
    //----------------------------------------------------------------------

    /// <summary>
    /// GarsavelTimelineView.xaml 
    /// </summary>
    /// 
    public partial class GarsavelTimelineView : LrdThumbnailViewBase, ISelectedAssetList<ListBoxItem, ListBox>
    {
        /// <summary>
        /// Key under which the top visible item's position is stored in ViewItemInfoHelper. Because
        /// it is a constant, a new instance of this view reads back what an earlier instance saved.
        /// </summary>
        const string key_TopItemInfo = "TimelineView_TopItemInfo";

        /// <summary>
        /// Static, so the tf3 factory of every instance queues its thumbnail-release work on this
        /// one scheduler.
        /// </summary>
        static RemoveReentryTaskScheduler bts3 = new RemoveReentryTaskScheduler();
        TaskFactory tf3 = new TaskFactory(bts3);

        /// <summary>
        /// Resolved once in the constructor; Page_Unloaded and TilePanel_Update read its thumclass
        /// without checking main itself for null.
        /// </summary>
        MainWindow main;
        // https://stackoverflow.com/questions/647355/how-to-get-at-scrollviewer-of-a-wpf-listbox
        ScrollViewer _scrollViewer = null;
        /// <summary>
        /// Cached by GetPanel on the first successful lookup; it stays null until the ListBox
        /// template has produced the panel.
        /// </summary>
        GarsavelVirtualizingTilePanelEx _panel = null;

        LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// A value of -1 means no index window has been processed yet. LastMaxIndex is static, and
        /// GetTopItemInfo and ResetInitialScrollPosition set it back to -1, which makes the next
        /// TilePanel_Update queue thumbnails again.
        /// </summary>
        int LastMinIndex = -1;
        static int LastMaxIndex = -1;

        /// <summary>
        /// Cleared by the constructor and by ResetInitialScrollPosition. While it is false, the
        /// next TilePanel_Update restores a scroll position instead of recording one.
        /// </summary>
        static bool bInitScrollPosition = false;
        /// <summary>
        /// Set by Listbox_ScrollChanged on a plain vertical scroll. TilePanel_Update then records
        /// the top item and clears the flag. While the flag is false, every update re-applies the
        /// saved position, so layout changes that are not user scrolls keep the same item in place.
        /// </summary>
        bool bUpdateTopItem = true;

        /// <summary>
        /// Last zoom and viewport width seen by Listbox_ScrollChanged. A vertical scroll counts as
        /// a user scroll only when both are unchanged or still 0.
        /// </summary>
        double prevZoom;
        double prevViewportWidth;

        /// <summary>
        /// Last culture passed to ChangeCultureInfo, used to skip work when the culture repeats.
        /// </summary>
        CultureInfo cultureInfo;

        //======================================================================

        internal PhotoList ImageLists = new PhotoList(LrdGlobalData.GetInstance().DB);
        /// <summary>
        /// Date passed to the constructor. TilePanel_Update scrolls to it once and then resets it
        /// to default.
        /// </summary>
        DateTime InitDate = default(DateTime);

        /// <summary>
        /// Index of the focused container, captured just before headers are removed. The next
        /// TilePanel_Update refocuses it; -1 means there is nothing to restore.
        /// </summary>
        int _focusedIndex = -1;

        //----------------------------------------------------------------------

        ScrollViewer GetScrollViewer()
        {
            // If the template has not been applied yet, the lookup returns null and is retried on
            // the next call.
            if (_scrollViewer == null)
            {
                _scrollViewer = VirtualTreeTools.FindVisualChild<ScrollViewer>(TimelineListbox);
            }
            return _scrollViewer;
        }

        GarsavelVirtualizingTilePanelEx GetPanel()
        {
            if (_panel == null)
            {
                _panel = VirtualTreeTools.FindVisualChild<GarsavelVirtualizingTilePanelEx>(TimelineListbox);
            }
            return _panel;
        }

        //----------------------------------------------------------------------

        public GarsavelTimelineView(DateTime date = default(DateTime))
        {
            InitializeComponent();

            main = Application.Current.MainWindow as MainWindow;
            if (date != default(DateTime))
            {
                InitDate = date;
            }
            else
            {
                // With no start date, the position id of the remembered selection is published in
                // global data. ulong.MaxValue is treated as having no position.
                var ssi = ViewItemInfoHelper.GetSelectedItemInfo();
                if (ssi != null && ssi.posInfo != null && ssi.posInfo.id != ulong.MaxValue)
                {
                    GD[LrdConstant.LrdGlobalConst.lrdglobal_ViewMarkedAssetID] = ssi.posInfo.id.ToString();
                }
            }

            // Resets the shared static flag, so the first panel update of this instance restores a
            // scroll position.
            bInitScrollPosition = false;

            this.DataContext = ImageLists;
        }

        public ListBox GetListControl()
        {
            return TimelineListbox;
        }

        /// <summary>
        /// Sets the drag anchor to the origin and draws to the origin, giving the same zero-size
        /// stroke that ListBox_MouseUp uses to end a drag.
        /// </summary>
        public void ClearSelectRect()
        {
            _position.X = 0;
            _position.Y = 0;
            DrawStroke(new Point(0, 0), ScreenArea2);
        }

        public PhotoList GetPhotoList() { return ImageLists; }
        /// <summary>
        /// Only the field is replaced; the DataContext set in the constructor and the
        /// CollectionChanged subscription made in RegisterEvent are not changed here.
        /// </summary>
        public void SetListData(PhotoList list) { ImageLists = list; }

        /// <summary>
        /// Lazily yields asset ids of the selected items. It skips items that are not ImageFile and
        /// files whose Guid is null or whose id is 0.
        /// </summary>
        public IEnumerable<UInt64> GetSelectedList()
        {
            foreach (var val in TimelineListbox.SelectedItems)
            {
                var ifile = val as ImageFile;
                if (ifile == null)
                    continue;
                if (ifile.Guid != null && ifile.Guid.id > 0)
                {
                    yield return ifile.Guid.id;
                }
            }
        }

        /// <summary>
        /// true switches to Multiple, where a click toggles an item; false switches to Extended,
        /// where Ctrl and Shift are needed to add items.
        /// </summary>
        public void SetSelectionMode(bool mode)
        {
            if (mode)
            {
                TimelineListbox.SelectionMode = SelectionMode.Multiple;
            }
            else
            {
                TimelineListbox.SelectionMode = SelectionMode.Extended;
            }
        }

        public bool IsMultiSelectionMode()
        {
            return (TimelineListbox.SelectionMode == SelectionMode.Multiple);
        }

        /// <summary>
        /// Returns false when the panel is missing or has no rect for the item. Otherwise it asks
        /// the panel to bring that rect into view and returns true whether or not a container
        /// exists yet.
        /// </summary>
        public bool ScrollIntoView(ImageFile ifile)
        {
            var panel = GetPanel();
            if (panel == null)
                return false;

            var rect = panel.GetItemRect(ifile);
            if (rect == Rect.Empty)
                return false;

            panel.BringIntoView(rect);

            var info = panel.ItemContainerGenerator.GetItemContainerGeneratorForPanel(panel);
            if (info != null)
            {
                // A missing container means the item is not realized yet; UpdateLayout forces the
                // panel to generate it now.
                var container = info.ContainerFromItem(ifile);
                if (container == null)
                {
                    panel.UpdateLayout();
                }
            }
            return true;
        }

        public bool ScrollIntoView(ulong assetID)
        {
            // Asset id 0 means the top of the list.
            if (assetID == 0)
            {
                var svl = GetScrollViewer();
                if (svl != null)
                {
                    svl.ScrollToHome();
                }
                return true;
            }

            if (ImageLists != null)
            {
                ImageFile ifile = null;
                // Same lock that CreateGroupedInfo and the background thumbnail-release task take
                // around the list.
                lock (ImageLists.addlock)
                {
                    ifile = ImageLists.FirstOrDefault(p => (p.Guid != null && p.Guid.id == assetID));
                }
                // A null result from the search is still passed on to the ImageFile overload.
                return ScrollIntoView(ifile);
            }

            return false;
        }

        public void SwitchSelectionChangedHandler(bool bOnOff)
        {
            if (bOnOff == true)
            {
                TimelineListbox.SelectionChanged += Listbox_SelectionChanged;
            }
            else if (bOnOff == false)
            {
                TimelineListbox.SelectionChanged -= Listbox_SelectionChanged;
            }
        }

        //======================================================================

        bool ScrollToAsset(ulong assetID, double offset = 0, bool bSelect = false)
        {
            // Finds the file by asset id and scrolls so that its top sits offset pixels from the
            // viewport top. The item is selected only if the scroll succeeded and bSelect is set.
            // Callers pass -rect.Top from a saved ItemPosInfo. For example, a saved Top of 120
            // gives offset -120, which puts the item back 120 px below the viewport top.
            var panel = GetPanel();
            if (panel != null && ImageLists != null)
            {
                ImageFile ifile = null;
                lock (ImageLists.addlock)
                {
                    ifile = ImageLists.FirstOrDefault(p => (p.Guid != null && p.Guid.id == assetID));
                }
                if (ifile == null)
                    return false;

                var ret = ScrollToItem(ifile, offset);
                if (ret == true)
                {
                    if (bSelect == true)
                    {
                        TimelineListbox.SelectedItem = ifile;
                    }
                }
                return ret;
            }

            return false;
        }

        object TilePanel_GetObjectTag(object obj)
        {
            // Handler for the panel's GetObjectTag: returns the media type for files and null for
            // any other object.
            var file = obj as ImageFile;
            if (file == null)
                return null;
            return file.mediaType;
        }

        bool TilePanel_CanSelectObject(object obj)
        {
            // Header items cannot be selected; every other object, including one that is not an
            // ImageFile, can.
            var file = obj as ImageFile;
            if (file != null && file.mediaType == MediaType.Header_Date)
                return false;
            return true;
        }

        //----------------------------------------------------------------------

        public List<ListBoxItem> GetViewedList()
        {
            // Containers the panel has currently realized; returns an empty list when the panel is
            // not available.
            var panel = GetPanel();
            if (panel != null && panel.VisualItems != null)
            {
                return panel.VisualItems.Cast<ListBoxItem>().ToList();
            }

            return new List<ListBoxItem>();
        }

        //----------------------------------------------------------------------

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Registration runs here rather than in the constructor because GetPanel only finds
            // the panel once the template is applied.
            RegisterEvent(true);

            //Override Default Scroll Event Interceptor
            //https://stackoverflow.com/questions/9159084/wpf-the-button-mousedown-event-not-triggered

            List<RepeatButton> controls = new List<RepeatButton>();
            // The scroll bars' repeat buttons are made non-focusable, so clicking them does not
            // take keyboard focus from the list items.
            VirtualTreeTools.FindVisualChild<RepeatButton>(TimelineListbox, controls);

            foreach (var b in controls)
            {
                b.Focusable = false;
            }

            if (LoadedThumbNailWindow != null)
                LoadedThumbNailWindow();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            RegisterEvent(false);

            // Stops thumbnail loading when the view leaves; thread start and state exceptions from
            // Cancel are swallowed.
            if (main.thumclass != null)
            {
                try { main.thumclass.Cancel(); }
                catch (ThreadStartException) { }
                catch (ThreadStateException) { }
            }
        }

        //----------------------------------------------------------------------

        bool ScrollToItem(object obj, double offset = 0)
        {
            // Moves the scroll viewer so the item's top lands offset pixels below the viewport
            // top. It returns false when the panel or viewer is missing or the item has no rect.
            var panel = GetPanel();
            if (panel != null)
            {
                var rt = panel.GetItemRect(obj);
                var sv = GetScrollViewer();
                if (sv != null && rt.IsEmpty == false)
                {
                    // Converts the item's top from panel coordinates to scroll-viewer coordinates,
                    // which gives its distance from the viewport top. For example, at
                    // VerticalOffset 500 with pt.Y 80 and offset 0, the target is 580.
                    var pt = panel.TransformToAncestor(sv).Transform(new Point(0, rt.Top));
                    var trOffset = sv.VerticalOffset + pt.Y + offset;
                    // Skips the scroll call when the item is already at the target.
                    if (trOffset != sv.VerticalOffset)
                    {
                        sv.ScrollToVerticalOffset(trOffset);
                    }

                    return true;
                }
            }
            return false;
        }

        //......................................................................
        //ちょっとシステム依存（このルールは、撮影日を基準に、小さい日付にスクロールさせる）

        void ScrollToDateTime(DateTime date)
        {
            // Matches against the InitDate field, which is also the value TilePanel_Update passes
            // in. The first header in item order whose date is on or before InitDate wins. If
            // headers run newest first, as in 10th, 8th, 5th, then InitDate of the 9th picks the
            // 8th.
            if (TimelineListbox.Items == null)
                return;

            ImageFile ifile = null;
            try
            {
                // If the items change during enumeration, an exception is thrown and the method
                // gives up without scrolling.
                ifile = TimelineListbox.Items.OfType<ImageFile>().FirstOrDefault(p => p.mediaType == MediaType.Header_Date && p.DTime.Date <= InitDate.Date);
            }
            catch (NullReferenceException)
            {
                return;
            }
            catch (InvalidOperationException)
            {
                return;
            }

            if (ifile != null)
            {
                ScrollToItem(ifile, 0);
            }
        }

        //......................................................................

        async void TilePanel_Update(object sender, JalveRio.UpdateContainEventArgs e)
        {
            // A thumb drag only sets a flag; the popup is shown here, once the panel has updated
            // to the new position.
            if (bShowScrollNavi == true)
            {
                ShowScrollNaviPopup(null, 1000);
                bShowScrollNavi = false;
            }

            // Restore branch, taken on the first update and whenever no user scroll has set
            // bUpdateTopItem. Priority order: the constructor date, then a single remembered
            // selection, then the saved top item, then the very top.
            if (bInitScrollPosition == false || bUpdateTopItem == false)
            {
                bInitScrollPosition = true;
                if (InitDate != default(DateTime))
                {
                    ScrollToDateTime(InitDate);
                    InitDate = default(DateTime); // 一回のみ（一度、使ったら使わない）
                }
                else
                {
                    bool bret = false;
                    var si = ViewItemInfoHelper.GetSelectedItemInfo();
                    // The remembered selection is used only when exactly one item was selected and
                    // its position was recorded. That item is re-selected and placed at its saved
                    // viewport offset.
                    if (si != null && si.selected != null && si.selected.Count == 1 && si.posInfo != null && si.posInfo.id != ulong.MaxValue)
                    {
                        bret = ScrollToAsset(si.posInfo.id, -si.posInfo.rect.Top, true);
                    }
                    if (bret == false)
                    {
                        // GetTopItemInfo also resets LastMaxIndex, so the thumbnail queue below
                        // runs during this same call.
                        var pi = GetTopItemInfo();
                        if (pi != null && pi.id != ulong.MaxValue)
                        {
                            ScrollToAsset(pi.id, -pi.rect.Top);
                        }
                        else
                        {
                            var sv = GetScrollViewer();
                            if (sv != null)
                            {
                                sv.ScrollToVerticalOffset(0);
                            }
                        }
                    }
                }
            }
            else if (bUpdateTopItem == true)
            {
                // After a user scroll, this records the new top item and the selection for the
                // next restore, and the flag is cleared.
                UpdateTopItemInfo();
                UpdateSelectedItemInfo();
                bUpdateTopItem = false;
            }

            // Restores keyboard focus to the index captured before header removal, then clears it
            // so this happens only once.
            if (_focusedIndex != -1)
            {
                var panel = GetPanel();
                if (panel != null)
                {
                    panel.FocusItem(_focusedIndex, false);
                }
                _focusedIndex = -1;
            }

            // Widens the visible index range by 10 on each side. Visible 25..60 gives 15..70, and
            // visible 3..20 gives 0..30. The upper bound is not clamped to the item count.
            var min = (e.minIndex - 10) < 0 ? 0 : e.minIndex - 10;
            var max = e.maxIndex + 10;
            // Captured before the stored bounds change, so the very first update always queues
            // thumbnails.
            bool bFirst = (LastMaxIndex == -1);

            // Releasing requires both bounds to change (&&), while re-queueing below needs only
            // one (||). The release runs in parallel under addlock on tf3. Exceptions of the four
            // listed types end the pass silently.
            if (LastMinIndex != min && LastMaxIndex != max)
            {
                await tf3.StartNew(() => {
                    try
                    {
                        lock (ImageLists.addlock)
                        {
                            // Pairs each file with its list position, so files outside min..max
                            // can be found by index.
                            var files = ImageLists.Select((val, index) => new { val, index }).AsParallel();
                            files.Where(p => p != null && ((p.index < min) || (p.index > max))).ForAll(item => {
                                if (item != null)
                                {
                                    item.val.ResetBitmapThumbanil(false);
                                }
                            });
                        }
                    }
                    catch (System.InvalidOperationException) { }
                    catch (System.NullReferenceException) { }
                    catch (System.AggregateException) { }
                    catch (System.ArgumentException) { }
                });
            }

            if (LastMinIndex != min || LastMaxIndex != max || bFirst)
            {
                // Store the new window first, so an update with the same window skips this block.
                LastMinIndex = min;
                LastMaxIndex = max;
                if (main.thumclass != null)
                {
                    // Any pending loading is cancelled before the currently realized files are
                    // queued.
                    main.thumclass.Cancel();
                }

                var panel = GetPanel();
                if (panel != null && panel.VisualItems != null)
                {
                    var fileList = new List<ImageFile>();
                    foreach (ListBoxItem item in panel.VisualItems)
                    {
                        var file = item.DataContext as ImageFile;
                        if (file != null)
                        {
                            fileList.Add(file);
                        }
                    }

                    if (fileList.Count > 0)
                    {
                        if (main.thumclass != null)
                        {
                            main.thumclass.AddList(fileList, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats every item in the day's group except one as a child of its header. A group
        /// holding only the header is put on the removal list. Otherwise the count is updated, and
        /// ChildrenMaxCount is lowered by one but not below the new count. Example: a group of 6
        /// items with an old max of 7 gives count 5 and diff -1, so the max becomes max(6,5)=6.
        /// </summary>
        void UpdateGroupHeaderChildrenCount(IGrouping<DateTime, ImageFile> group, ref List<ImageFile> removeList)
        {
            int group_count = group.Count();
            if (group_count == 0)
                return;

            var header = group.FirstOrDefault(p => IsHeader(p.mediaType));
            if (header == null)
                return;

            int count = group_count - 1;
            if (count <= 0)
            {
                removeList.Add(header);
            }
            else
            {
                if (header.ChildrenCount != count)
                {
                    var diff = count - group_count;
                    var max = Math.Max(header.ChildrenMaxCount + diff, count);

                    header.ChildrenMaxCount = (UInt32) max;
                    header.ChildrenCount = count;
                }
            }
        }

        /// <summary>
        /// Recounts headers for every date in the list when dates is null or empty, otherwise only
        /// for the given dates. The removals are then posted to the UI dispatcher.
        /// </summary>
        async void UpdateGroupHeaderAsync(PhotoList pl, List<DateTime> dates)
        {
            if (pl == null)
                return;

            List<ImageFile> removeList = new List<ImageFile>();
            // GroupBy is deferred, so each FirstOrDefault below groups the whole list again.
            var groups = pl.GroupBy(p => p.DTime.Date);

            if (dates == null || dates.Count == 0)
            {
                foreach (var group in groups)
                {
                    if (group != null)
                        UpdateGroupHeaderChildrenCount(group, ref removeList);
                }
            }
            else
            {
                foreach (var key in dates)
                {
                    var group = groups.FirstOrDefault(p => p.Key.Date == key.Date);
                    if (group != null)
                        UpdateGroupHeaderChildrenCount(group, ref removeList);
                }
            }

            if (removeList.Count > 0)
            {
                // Before removing headers, the index of the focused container is saved so that
                // TilePanel_Update can refocus it.
                await Application.Current.Dispatcher.BeginInvoke(new Action<object>(arg => { 
                    var item = Keyboard.FocusedElement as System.Windows.DependencyObject;
                    if (item != null)
                    {
                        _focusedIndex = TimelineListbox.ItemContainerGenerator.IndexFromContainer(item);
                    }

                    var list = arg as List<ImageFile>;
                    pl.RemoveRange(list);
                }), removeList);
            }
        }

        /// <summary>
        /// Splits the list into consecutive runs of (start index, length). A new run starts when
        /// the date changes or when the item switches between header and non-header. Example: H5,
        /// A5, B5, H4, C4 gives (0,1), (1,2), (3,1), (4,1). An empty list gives one (0,0).
        /// </summary>
        List<Tuple<int,int>> CreateGroupedInfo(PhotoList pl)
        {
            List<Tuple<int, int>> grouped = new List<Tuple<int, int>>();
            lock (pl.addlock)
            {
                int beginIndex = 0;
                int endIndex = 0;
                DateTime currDate = default(DateTime);
                bool bHeader = false;
                foreach (var file in pl)
                {
                    var b = IsHeader(file.mediaType);
                    if (file.DTime.Date != currDate.Date || bHeader != b)
                    {
                        if (endIndex - beginIndex > 0)
                        {
                            grouped.Add(new Tuple<int, int>(beginIndex, endIndex - beginIndex));
                        }
                        beginIndex = endIndex;
                        currDate = file.DTime;
                        bHeader = b;
                    }

                    endIndex++;
                }

                // The last run is added after the loop, because the loop only adds a run when the
                // next one starts.
                grouped.Add(new Tuple<int, int>(beginIndex, endIndex - beginIndex));
            }

            return grouped;
        }

        bool IsHeader(MediaType type)
        {
            return (type == MediaType.Header_Date);
        }

        /// <summary>
        /// Each change gives the panel freshly computed group ranges. A Reset recounts every header
        /// (the empty dates list means all dates). Other actions recount only the dates of added or
        /// removed non-header items, so headers removed by UpdateGroupHeaderAsync add no dates
        /// here.
        /// </summary>
        void ImageLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var pl = sender as PhotoList;
            if (pl == null)
                return;

            var panel = GetPanel();
            if (panel != null)
            {
                var grouped = CreateGroupedInfo(pl);
                panel.GroupedInfo = grouped;
            }

            List<DateTime> dates = new List<DateTime>();
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                UpdateGroupHeaderAsync(pl, dates);
                return;
            }
            else
            {
                IList[] list = { e.NewItems, e.OldItems };
                foreach (var items in list)
                {
                    if (items == null)
                        continue;

                    var group = items.Cast<ImageFile>().Where(p => (!IsHeader(p.mediaType))).GroupBy(p => p.DTime.Date);
                    foreach (var val in group)
                    {
                        dates.Add(val.Key);
                    }
                }
            }

            if (dates.Count > 0)
            {
                UpdateGroupHeaderAsync(pl, dates);
            }
        }



        //----------------------------------------------------------------------

        // https://social.msdn.microsoft.com/Forums/vstudio/en-US/1b5da905-63f2-4c05-a962-4c10edb8feb9/wpf-listview-selection-rectangle-or-marquee?forum=wpf
        // https://stackoverflow.com/questions/2917272/is-there-a-great-rubber-band-selection-utility-for-wpf

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Touch input does not drive the selection band.
            if (_bTouchedDown)
                return;

            Point pos = new Point(0, 0);
            // With the left button held, the band runs from the anchor to the pointer. Without it,
            // the anchor is reset and the stroke collapses to the origin.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var listbox = sender as IInputElement;
                if (listbox != null)
                {
                    pos = e.GetPosition(listbox);
                }
            }
            else
            {
                _position = new Point(0, 0);
            }

            var rc = DrawStroke(pos, ScreenArea2);
            if (rc.Width == 0 || rc.Height == 0)
                return;

            // The band is truncated to whole pixels for the System.Drawing rectangle handed to the
            // selection helper.
            DDW.Rectangle rect = new DDW.Rectangle((int)rc.Left, (int)rc.Top, (int)rc.Width, (int) rc.Height);
            Task.Factory.StartNew((object rec) => {

                DDW.Rectangle trc = (DDW.Rectangle)rec;

                double scaleX = 1;
                double scaleY = 1;

                // The task only marshals back to the UI thread, so the panel scale and the item
                // hit-testing are read there, after this handler returns.
                Application.Current.Dispatcher.Invoke(delegate {

                    var olb = TimelineListbox;
                    var panel = GetPanel();
                    if (panel == null)
                        return;

                    // With no ScaleTransform on the panel, a scale of 1 is used.
                    var trans = panel.LayoutTransform as ScaleTransform;
                    if (trans != null)
                    {
                        scaleX = trans.ScaleX;
                        scaleY = trans.ScaleY;
                    }

                    DrowStrokeHelper.GetList(olb, GetViewedList(), trc, scaleX, scaleY);
                });

            }, rect);
         }

        //----------------------------------------------------------------------

        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var olb = sender as ListBox;
            if (olb == null)
                return;

            // Clears the selection and marks the event handled, so the ListBox does not process
            // this press further.
            olb.SelectedItem = null;
            if (e != null)
                e.Handled = true;
        }


        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var olb = sender as ListBox;

            // Draws the final band to the release point, then resets the anchor. A non-empty band
            // is erased by drawing again to the origin.
            var rc = DrawStroke(e.GetPosition(olb), ScreenArea2);
            _position = new Point(0, 0);
            if (rc.Width == 0 || rc.Height == 0)
                return;

            DrawStroke(_position, ScreenArea2);
        }

        //----------------------------------------------------------------------

        void Listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The shared base handling runs first; then the selection and its position are saved
            // for a later restore.
            base_SelectionChanged(sender, e);
            UpdateSelectedItemInfo();
        }

        //----------------------------------------------------------------------

        void Listbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only a pure vertical scroll counts, with no change in extent or viewport size.
            // Resizes and zoom changes are ignored.
            if ((e.ExtentHeightChange == 0 &&
                e.ExtentWidthChange == 0 &&
                e.ViewportHeightChange == 0))
            {
                if (e.ViewportWidthChange != 0)
                    return;

                if (e.VerticalChange != 0 && e.ExtentHeightChange == 0 && e.ExtentWidthChange == 0 &&
                    e.ViewportHeightChange == 0 && e.ViewportWidthChange == 0)
                {
                    var panel = GetPanel();
                    var trans = panel != null ? panel.LayoutTransform as ScaleTransform : null;
                    // Zoom is 0 when the panel has no ScaleTransform, which also lets the scroll
                    // count as a user scroll.
                    double scaleX = trans != null ? trans.ScaleX : 0;

                    // The first scroll, or a scroll with unchanged zoom and width, marks the top
                    // item for recording in the next TilePanel_Update.
                    if (prevZoom == 0 || prevViewportWidth == 0 ||
                        (prevZoom == scaleX && prevViewportWidth == e.ViewportWidth))
                    {
                        bUpdateTopItem = true;
                    }
                    prevZoom = scaleX;
                    prevViewportWidth = e.ViewportWidth;
                }
            }
        }

        //......................................................................

        bool IsVisibleRect(Rect rc)
        {
            var sv = GetScrollViewer();
            if (sv != null)
            {
                // The viewport is taken as a rect at (0,0) with the viewer's DesiredSize, so rc
                // must already be in scroll-viewer coordinates.
                var rect = Rect.Intersect(new Rect(sv.DesiredSize), rc);
                return !rect.IsEmpty;
            }

            return false;
        }

        //......................................................................

        void UpdateSelectedItemInfo()
        {
            // posInfo is null when nothing is selected, because SelectedIndex is then -1.
            var info = new ViewItemInfoHelper.SelectedItemInfo() {
                posInfo = CalcItemPosInfo(TimelineListbox.SelectedIndex),
                selected = GetSelectedList().ToList()
            };
            ViewItemInfoHelper.SetSelectedItemInfo(info);
        }

        //......................................................................

        ViewItemInfoHelper.ItemPosInfo CalcItemPosInfo(int ItemIndex)
        {
            return CalcItemPosInfo(TimelineListbox, GetPanel(), ItemIndex);
        }

        /// <summary>
        /// Returns null unless the index is in range, the item is an ImageFile with a nonzero id,
        /// and the panel has a rect for it. The rect is converted to scroll-viewer coordinates, so
        /// Top is negative when the item starts above the viewport. ScrollToAsset undoes this by
        /// passing -Top.
        /// </summary>
        ViewItemInfoHelper.ItemPosInfo CalcItemPosInfo(ListBox box, GarsavelVirtualizingTilePanelEx panel, int ItemIndex)
        {
            ViewItemInfoHelper.ItemPosInfo info = null;

            if (box != null && panel != null &&
                ItemIndex >= 0 && ItemIndex < box.Items.Count)
            {
                var ifile = box.Items.GetItemAt(ItemIndex) as ImageFile;
                if (ifile != null)
                {
                    if (ifile.Guid != null && ifile.Guid.id != 0)
                    {
                        var rect = panel.GetItemRect(ItemIndex);
                        var sv = GetScrollViewer();
                        if (sv != null && rect.IsEmpty == false)
                        {
                            var rc = panel.TransformToAncestor(sv).TransformBounds(rect);

                            if (rc.IsEmpty == false)
                            {
                                info = new ViewItemInfoHelper.ItemPosInfo();
                                info.id = ifile.Guid.id;
                                info.rect = rc;
                            }
                        }
                    }
                }
            }

            return info;
        }

        //......................................................................

        void SetTopItemInfo(ViewItemInfoHelper.ItemPosInfo info)
        {
            ViewItemInfoHelper.SetScrollPositionInfo(key_TopItemInfo, info);
        }

        /// <summary>
        /// Side effect: resets LastMaxIndex, so the next index-window check queues thumbnails
        /// again.
        /// </summary>
        ViewItemInfoHelper.ItemPosInfo GetTopItemInfo()
        {
            LastMaxIndex = -1;
            return ViewItemInfoHelper.GetScrollPositionInfo(key_TopItemInfo);
        }

        /// <summary>
        /// Also clears the saved top item, so a new view without selection info starts at offset 0.
        /// </summary>
        static public void ResetInitialScrollPosition()
        {
            bInitScrollPosition = false;
            ViewItemInfoHelper.SetScrollPositionInfo(key_TopItemInfo, null);
            LastMaxIndex = -1;
        }

        /// <summary>
        /// Saves the first realized file, in VisualItems order, that is visible with at most 20% of
        /// its height above the viewport top. With height 100, Top -15 passes (85-80=5) but Top -30
        /// fails (70-80=-10). If none qualifies, null is saved. With no realized items, the
        /// existing saved value is kept.
        /// </summary>
        void UpdateTopItemInfo()
        {
            ViewItemInfoHelper.ItemPosInfo info = null;
            var panel = GetPanel();
            if (panel != null && panel.VisualItems != null && panel.VisualItems.Count > 0)
            {
                foreach (ListBoxItem box in panel.VisualItems)
                {
                    var ifile = box.Content as ImageFile;
                    if (ifile != null)
                    {
                        if (ifile.Guid != null && ifile.Guid.id != 0)
                        {
                            var index = TimelineListbox.Items.IndexOf(ifile);
                            var item = CalcItemPosInfo(index);
                            if (item != null)
                            {
                                if (IsVisibleRect(item.rect))
                                {
                                    if (item.rect.Bottom - item.rect.Height * 0.8 >= 0)
                                    {
                                        info = item;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                info = GetTopItemInfo();
            }

            SetTopItemInfo(info);
        }

        // タイムラインビューで上詰めで表示させると右下のサムネイルの選択マークが表示されない件
        #region タイムラインビューで上詰めで表示させると右下のサムネイルの選択マークが表示されない件

        bool _bTouchedDown = false;

        /// <summary>
        /// Records the drag anchor unless the press is in the rightmost 20 px. A touch over the
        /// scroll viewer zeroes the anchor and makes ListBox_MouseMove ignore the drag.
        /// </summary>
        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var ctrl = sender as ListBox;
            if (ctrl == null)
                return;

            var pt = e.GetPosition(ctrl);
            if (pt.X < ctrl.ActualWidth - 20)
            {
                _position = pt;
            }

            var sv = GetScrollViewer();
            _bTouchedDown = (sv != null && sv.AreAnyTouchesOver);
            if (_bTouchedDown)
            {
                _position = new Point(0, 0);
            }
        }
        #endregion

        //----------------------------------------------------------------------

        void RegisterEvent(bool bregister)
        {
            // Attaching and detaching are symmetric. If the panel is not found at load, its three
            // events are never attached.
            var MainWindow = Application.Current.MainWindow as MainWindow;
            var panel = GetPanel();

            if (bregister == true)
            {
                CultureResources.UpdateCultureInfo += ChangeCultureInfo;
                ImageLists.CollectionChanged += ImageLists_CollectionChanged; ;
                if (MainWindow != null)
                {
                    MainWindow.LocationChanged += main_LocationChanged;
                }

                if (panel != null)
                {
                    panel.UpdateContainEvent += TilePanel_Update;
                    panel.GetObjectTag += TilePanel_GetObjectTag;
                    panel.CanSelectObject += TilePanel_CanSelectObject;
                }
            }
            else
            {
                CultureResources.UpdateCultureInfo -= ChangeCultureInfo;
                ImageLists.CollectionChanged -= ImageLists_CollectionChanged;
                if (MainWindow != null)
                {
                    MainWindow.LocationChanged -= main_LocationChanged;
                }

                if (panel != null)
                {
                    panel.UpdateContainEvent -= TilePanel_Update;
                    panel.GetObjectTag -= TilePanel_GetObjectTag;
                    panel.CanSelectObject -= TilePanel_CanSelectObject;
                }
            }
        }

        //......................................................................

        string _strDateFormat = "D";

        /// <summary>
        /// Removes the first "dddd," and then the first "ddd," from the long date pattern and trims
        /// the result, falling back to "D" if nothing remains. "dddd, MMMM d, yyyy" becomes "MMMM
        /// d, yyyy". A weekday not directly followed by a comma stays in the pattern.
        /// </summary>
        string GetDateTimeFormat(CultureInfo info)
        {
            var ret = "D";
            if (info != null)
            {
                var pattern = info.DateTimeFormat.LongDatePattern;
                if (pattern != null)
                {
                    string[] weekArray = { "dddd,", "ddd," };
                    foreach (var day in weekArray)
                    {
                        int index = pattern.IndexOf(day);
                        if (index != -1)
                        {
                            pattern = pattern.Remove(index, day.Count());
                        }
                    }

                    pattern = pattern.Trim();

                    if (pattern.Count() > 0)
                        ret = pattern;

                }
            }

            return ret;
        }

        void ChangeCultureInfo(CultureInfo info)
        {
            // The view refresh regenerates items for the new culture. MinWidth is reset so the
            // date popup can shrink to fit the new culture's text.
            if (info != null && cultureInfo != info)
            {
                _strDateFormat = GetDateTimeFormat(info);
                ICollectionView view = CollectionViewSource.GetDefaultView(((ItemsControl)TimelineListbox).ItemsSource);
                if (view != null)
                {
                    view.Refresh();
                }

                ScrollPopupGrid.MinWidth = 0;
            }

            cultureInfo = info;
        }

        //......................................................................

        void main_LocationChanged(object sender, System.EventArgs e)
        {
            UpdatePopupPosition();
        }

        //......................................................................

        bool bShowScrollNavi = false;
        /// <summary>
        /// Only flags the drag; TilePanel_Update shows the popup after the panel has updated.
        /// </summary>
        void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            bShowScrollNavi = true;
        }

        //.....

        void ShowScrollNaviPopup(string text = null, int msec = 1000)
        {
            // The first realized header in VisualItems order sets the date, whether or not it is
            // visible. Until a header is reached, the first visible non-header supplies the date.
            if (text == null)
            {
                // 画面左上に見えている写真の撮影日を取得
                var panel = GetPanel();
                if (panel != null && panel.VisualItems != null)
                {
                    DateTime type = new DateTime();
                    foreach (ListBoxItem item in panel.VisualItems)
                    {
                        var ifile = item.Content as ImageFile;
                        if (ifile == null)
                            continue;

                        if (ifile.mediaType == MediaType.Header_Date)
                        {
                            type = ifile.DTime;
                            break;
                        }
                        if (type == default(DateTime))
                        {
                            var sv = GetScrollViewer();
                            if (sv != null)
                            {
                                var rect = panel.GetItemRect(ifile);
                                var rc = panel.TransformToAncestor(sv).TransformBounds(rect);
                                if (IsVisibleRect(rc))
                                {
                                    type = ifile.DTime;
                                }
                            }
                        }
                    }

                    if (type != default(DateTime))
                    {
                        if (_strDateFormat != null)
                        {
                            text = type.ToString(_strDateFormat, Days.Properties.Resources.Culture);
                        }
                        else
                        {
                            text = type.ToString("D", Days.Properties.Resources.Culture);
                        }
                    }
                }
            }

            // The popup is re-measured only when the text actually changes.
            var updated = textInfoDate.Text != text;
            if (updated == true)
            {
                // https://stackoverflow.com/questions/24709458/wpf-bind-popup-width-to-parent-contentpresenter
                textInfoDate.Text = text;
                ScrollPopupGrid.InvalidateMeasure();
            }
            

            // No date means no popup.
            if (textInfoDate.Text == null || textInfoDate.Text.Count() == 0)
                return;

            popupScrollPos.ShowPopup(msec, 0.7);

            if (updated == true)
            {
                // https://social.msdn.microsoft.com/Forums/vstudio/en-US/e8c42fa3-7ae4-4505-960b-60a94b6e9d28/popup-size-not-automatically-adjusted?forum=vbgeneral
                UpdatePopupPosition();

                // MinWidth only grows while dates change, so the popup does not narrow and shift
                // between dates. ChangeCultureInfo resets it.
                if (ScrollPopupGrid.MinWidth < ScrollPopupGrid.ActualWidth)
                {
                    ScrollPopupGrid.MinWidth = ScrollPopupGrid.ActualWidth;
                }
            }
        }

        /// <summary>
        /// Centers the popup over the viewport. For an 800x600 viewport and a 200x40 popup, the
        /// corner is (300,280) inside the viewer. That point goes to screen pixels and is then
        /// converted to device-independent units for the absolute placement.
        /// </summary>
        void UpdatePopupPosition()
        {
            // Skipped unless this view is the current page and the window is not full screen.
            if (IsTimelineView() == false)
                return;

            try
            {
                var sv = GetScrollViewer();
                if (sv != null)
                {
                    // https://stackoverflow.com/questions/7558251/wpf-find-screen-centre-coordinates
                    var source = PresentationSource.FromVisual(sv);
                    if (source != null)
                    {
                        Matrix m = source.CompositionTarget.TransformFromDevice;
                        Point dpi = sv.PointToScreen(new Point((sv.ViewportWidth - ScrollPopupGrid.ActualWidth) / 2, (sv.ViewportHeight - ScrollPopupGrid.ActualHeight) / 2));
                        Point mydpi = m.Transform(dpi);
                        popupScrollPos.HorizontalOffset = mydpi.X;
                        popupScrollPos.VerticalOffset = mydpi.Y;

                        popupScrollPos.Placement = PlacementMode.Absolute;
                    }
                }
            }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Static so it can check the main window's current page without needing an instance of
        /// this view.
        /// </summary>
        static bool IsTimelineView()
        {
            var MainWindow = Application.Current.MainWindow as MainWindow;
            if (MainWindow != null && MainWindow.IsFullScreenMode() == false)
            {
                if (MainWindow.pageViewMode.CurrentPage is GarsavelTimelineView)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
