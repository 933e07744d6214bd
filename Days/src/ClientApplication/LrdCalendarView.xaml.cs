/*
 * Shows photos as a grid of month calendars covering 1, 2, 4, 6 or 12 months. The visible range
 * lives in the global data singleton, so a new view picks up where the last one stopped.
 * UpdateView rebuilds the month controls for a range and UpdateCalendarPhotos fills them from the
 * global photo list; the navigation handlers, the zoom slider and the month clicks call these two
 * in that order. Changes to the photo collection are routed into the shown months as they arrive.
 * Loaded and Unloaded attach and detach every outside subscription.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Days.ClientApplication
{
    using Days.LrdGlobalDataName;
    using Days.LrdImageItem;
    using Days.LrdUtility;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;

    public partial class LrdCalendarView : UserControl, ISelectedAssetList<ListBoxItem, ListBox>
    {
        public IEnumerable<ulong> GetSelectedList()
        {
            return null;
        }
        public PhotoList GetPhotoList()
        {
            return ImageLists;
        }
        public void SetListData(PhotoList list)
        {
        }
        public bool ScrollIntoView(ulong assetID)
        {
            return false;
        }
        public List<ListBoxItem> GetViewedList()
        {
            return new List<ListBoxItem>();
        }

        public void ClearSelectRect()
        {
        }
        public ListBox GetListControl()
        {
            return null;
        }
        public void SetSelectionMode(bool mode)
        {
        }
        public bool IsMultiSelectionMode() { return false; }
        public void SwitchSelectionChangedHandler(bool bOnOff)
        {
        }

        internal DropItemHandler ListBox_DropItems_file;
        internal LoadedThumbNailWindowHnadler LoadedThumbNailWindow;
        internal GetDateTimeFromNumberHandler GetDateTimeFromNumber;
        internal PhotoList ImageLists;
        CultureInfo cultureInfo;

        /// <summary>
        /// Collects the images each month control currently displays, in grid order; controls with
        /// none add nothing, so the result can be empty but is never null.
        /// </summary>
        internal List<ImageFile> GetViewdImageFile()
        {
            List<ImageFile> ret = new List<ImageFile>();
            foreach(LrdCalendarControl ctl in this.CalendarGrid.Children)
            {
                List<ImageFile> tmp = ctl.GetDisplayImages();
                if (tmp != null && tmp.Count > 0)
                    ret.AddRange(tmp);
            }
            return ret;
        }

        LrdGlobalData GD = LrdGlobalData.GetInstance();
        string key_start = "CalendarStart";
        string key_end = "CalendarEnd";
        /// <summary>
        /// Start of the shown range, kept in the global singleton under key_start so it outlives
        /// this control; returns default(DateTime) until first set, and the setter snaps any value
        /// to the first of its month at midnight.
        /// </summary>
        DateTime StartDate
        {
            get
            {
                if (GD.Contaions(key_start))
                    return (DateTime)GD[key_start];
                return default(DateTime);
            }
            set
            {
                GD[key_start] = Normalize(value, true);
            }
        }
        /// <summary>
        /// End of the shown range; the setter snaps a value to the last second of its month, so a
        /// date mid-month becomes that month's final day at 23:59:59.
        /// </summary>
        DateTime EndDate
        {
            get
            {
                if (GD.Contaions(key_end))
                    return (DateTime)GD[key_end];
                return default(DateTime);
            }
            set
            {
                GD[key_end] = Normalize(value, false);
            }

        }

        /// <summary>
        /// Month counts per zoom slider position: index 0 shows 12 months and index 4 shows 1; the
        /// slider value is used directly as the index.
        /// </summary>
        int[] num = new int[] { 12, 6, 4, 2, 1 };
        /// <summary>
        /// Builds the month's first day, and for the end form steps one month ahead and back one
        /// second, which handles months of any length.
        /// </summary>
        static DateTime Normalize(DateTime date, bool first)
        {
            var d = new DateTime(date.Year, date.Month, 1);
            if (!first)
            {
                d = d.AddMonths(1).AddSeconds(-1);
            }
            return d;
        }
        /// <summary>
        /// Counts calendar months in the range inclusively, e.g. November to February of the next
        /// year gives 12*1 + 2 - 11 + 1 = 4.
        /// </summary>
        int GetMonthCount()
        {
            return 12 * (EndDate.Year - StartDate.Year) + EndDate.Month - StartDate.Month + 1;
        }
        /// <summary>
        /// Seeds a missing range with the current month; if the main window has a preview image
        /// with a display date, the range keeps its month count but moves to start at that date's
        /// month. These steps precede InitializeComponent, so only stored state is touched before
        /// the controls exist.
        /// </summary>
        public LrdCalendarView()
        {
            if(StartDate == default(DateTime))
            {
                StartDate = DateTime.Today;
            }
            if(EndDate == default(DateTime))
            {
                EndDate = DateTime.Today;
            }
            var main = Application.Current.MainWindow as MainWindow;
            if(main != null)
            {
                var item = main.GetPreviewImage();
                var now = LrdGUIHelper.GetDisplayDate(item);
                if(now!=default(DateTime))
                {
                    // One less than the month count because the end month is counted inclusively:
                    // a 4-month span starting in May ends in August.
                    var countIndex = GetMonthCount() - 1;
                    StartDate = now;
                    EndDate = now.AddMonths(countIndex);
                }
            }
            InitializeComponent();
            // ImageLists is taken from the "Photos" resource provider after the XAML is loaded,
            // since FindResource needs the initialized resources.
            ImageLists = (PhotoList)(this.FindResource("Photos") as ObjectDataProvider).Data;
        }
        /// <summary>
        /// Removes the handlers added in Loaded, so the culture event, the singleton's collection
        /// and the slider stop calling into a view that has left the tree.
        /// </summary>
        private void LrdCalendarView_Unloaded(object sender, RoutedEventArgs e)
        {
            CultureResources.UpdateCultureInfo -= this.ChangeCultureInfo;
            
            if (GD.PL != null)
                GD.PL.CollectionChanged -= PL_CollectionChanged;

            var sl = GetZoomSlider();
            if (sl != null)
                sl.ValueChanged -= this.Slider_ValueChanged;
        }
        /// <summary>
        /// Subscribes to culture, collection and slider events, sets the earliest photo date, and
        /// picks the date to open on: the stored start, or the date matching the selected item when
        /// its id is not UInt64.MaxValue and a converter is set.
        /// </summary>
        private void LrdCalendarView_Loaded(object sender, RoutedEventArgs e)
        {
            CultureResources.UpdateCultureInfo += this.ChangeCultureInfo;
            if (GD.PL != null)
            {
                GD.PL.CollectionChanged += PL_CollectionChanged;
                if (GD.PL.Count > 0)
                    MinimumDate = GD.PL.Min(p => p.DTime.Date);
            }
            
            var sl = GetZoomSlider();
            if (sl != null)
                sl.ValueChanged += this.Slider_ValueChanged;

            if (LoadedThumbNailWindow != null)
            {
                LoadedThumbNailWindow();
            }
            var update = StartDate;

            var selectedInfo = ViewItemInfoHelper.GetSelectedItemInfo();
            if (selectedInfo != null && selectedInfo.posInfo != null && selectedInfo.posInfo.id != UInt64.MaxValue && GetDateTimeFromNumber != null)
            {
                update = GetDateTimeFromNumber(selectedInfo.posInfo.id);
            }

            // The rebuild is queued on the dispatcher so it runs after loading finishes; the
            // slider position selects the month count through num.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                UpdateView(update, num[(int)sl.Value]);
                UpdateCalendarPhotos(StartDate);
            }));
        }
        /// <summary>
        /// The first notification only records the culture; later ones relabel the header with the
        /// new culture.
        /// </summary>
        void ChangeCultureInfo(CultureInfo info)
        {
            if(cultureInfo != null)
                UpdateLabel(info);
            else
                cultureInfo = info;
        }

        /// <summary>
        /// Returns true when there is nothing to place: no photo list, or an empty one, in which
        /// case every month control is cleared first.
        /// </summary>
        bool PLNullCheck()
        {
            if(GD.PL == null)
            {
                return true;
            }
            if(GD.PL.Count == 0)
            {
                foreach (var item in CalendarGrid.Children)
                {
                    var manual = (LrdCalendarControl)item;
                    manual.AllClear();
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Photos are first narrowed to the year of the given date; each month control, taken in
        /// order from StartDate, then gets those whose display month equals its own.
        /// </summary>
        void UpdateCalendarPhotos(DateTime date)
        {
            if (PLNullCheck())
                return;
            var array = GD.PL.Where(p => LrdGUIHelper.GetDisplayDate(p).Year == date.Year).ToArray();
            int i = 0;
            foreach (var item in CalendarGrid.Children)
            {
                var manual = (LrdCalendarControl)item;
                var next = StartDate.AddMonths(i++);
                manual.UpdatePhotos(array.Where(p => LrdGUIHelper.GetDisplayDate(p).Month == next.Month));
            }
        }
        /// <summary>
        /// Earliest known photo date; it starts far in the future so the first real photo date
        /// replaces it, and OnClickedPrev uses it to stop backward paging.
        /// </summary>
        DateTime MinimumDate = new DateTime(2200, 1, 1);
        /// <summary>
        /// A Reset reloads every shown month and recomputes the earliest date on a worker task;
        /// otherwise each added image goes to the control for its year and month, images outside
        /// the shown range are skipped, and the earliest date only moves earlier.
        /// </summary>
        private void PL_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                UpdateCalendarPhotos(StartDate);
                if(GD.PL != null)
                {
                    if (GD.PL.Count > 0)
                    {
                        Task.Run(() => this.MinimumDate = GD.PL.Min(p => p.DTime.Date));
                    }
                }
                return;
            }
            if (e.NewItems == null)
                return;
            foreach (var item in e.NewItems)
            {
                var img = item as ImageFile;
                var viewItem = CalendarGrid.Children;
                lock (viewItem.SyncRoot)
                {
                    var view = viewItem.Cast<LrdCalendarControl>().FirstOrDefault(p =>
                    p.Date.Year == img.DTime.Year &&
                    p.Date.Month == img.DTime.Month);

                    if (view == null)
                        continue;
                    view.AddItem(img);
                }
                if (MinimumDate > img.DTime)
                    MinimumDate = img.DTime;
            }
        }
        /// <summary>
        /// While false, slider value changes made by UpdateSlider do not trigger UpdateView.
        /// </summary>
        private bool bSliderUodateNotify = true;
        /// <summary>
        /// 슬라이더를 갱신합니다.
        /// </summary>
        /// <param name="bNotify">If set to <c>true</c>, 갱신과 동시에 UpdateView() 가 발생됩니다.</param>
        private void UpdateSlider(bool bNotify = true)
        {
            // UpdateView calls this with false so that moving the slider to match the new count
            // does not start a second rebuild; the flag is restored to true at the end.
            bSliderUodateNotify = bNotify;
            var slide = GetZoomSlider();
            if (slide != null)
            {
                slide.Minimum = 0;
                slide.Maximum = num.Length - 1;
                slide.TickFrequency = 1;
                slide.SmallChange = 1;
                slide.IsSnapToTickEnabled = true;
                slide.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.BottomRight;
                // The slider moves only when the current month count is one of the values in num;
                // other counts leave it where it was.
                for (int i = 0; i < num.Length; i++)
                {
                    if (num[i] == GetMonthCount())
                    {
                        slide.Value = i;
                        break;
                    }
                }
            }
            bSliderUodateNotify = true;
        }
        /// <summary>
        /// Ignored while hidden or during UpdateSlider(false); otherwise rebuilds at the chosen
        /// count from the current start.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if(this.IsVisible && bSliderUodateNotify)
            {
                UpdateView(StartDate, num[(int)e.NewValue]);
                UpdateCalendarPhotos(StartDate);
            }
        }
        /// <summary>
        /// Rebuilds with the current month count and then fills photos for the given date.
        /// </summary>
        public void UpdateView(DateTime date)
        {
            UpdateView(date, this.GetMonthCount());
            UpdateCalendarPhotos(date);
        }

        /// <summary>
        /// 언어변경시 dateSub 와 dateMain 을 갱신합니다.
        /// </summary>
        /// <param name="info">Information.</param>
        private void UpdateLabel(CultureInfo info)
        {
            // Single-month view shows the year in the sub label and the month in the main label;
            // wider views show the year in the main label only.
            if (GridDateSub.Visibility == Visibility.Visible)
            {
                textDateSub.Text = LrdGUIHelper.MakeYearString(StartDate, info);
                textDateMain.Text = LrdGUIHelper.MakeMonthString(StartDate, info);
            }
            else
            {
                textDateMain.Text = LrdGUIHelper.MakeYearString(StartDate, info);
            }
        }
        /// <summary>
        /// Aligns the start to a block of count months within the year: with count 4 and July, 1 +
        /// (6 / 4) * 4 = 5, so May to August; count 12 always starts in January. The count is
        /// clamped to 1..12 first.
        /// </summary>
        public void UpdateView(DateTime date,int count)
        {
            if (CalendarGrid == null)
                return;

            count = Math.Max(1, Math.Min(count, 12));
            var day = 1 + ((date.Month - 1) / count) * count;
            date = new DateTime(date.Year, day, 1);

            var oldStart = this.StartDate;
            var oldEnd = this.EndDate;

            StartDate = date;
            EndDate = StartDate.AddMonths(count).AddSeconds(-1);

            // When the range is unchanged and controls already exist, nothing is rebuilt, so
            // repeated calls are cheap.
            if (CalendarGrid.Children.Count > 0)
            {
                if (oldStart == StartDate
                    && oldEnd == EndDate)
                {
                    return;
                }
            }
            if (CalendarGrid.Children.Count != count)
            {
                UpdateSlider(false);
            }
            // Existing month controls are cancelled before removal so their pending work stops.
            foreach (var item in CalendarGrid.Children)
            {
                var view = (LrdCalendarControl)item;
                view.Cancel();
            }
            CalendarGrid.Children.Clear();

            // Month labels appear on each control only when more than one month is shown; each
            // control's SelectMonth leads back to OnClickMonth.
            for (int i = 0; i < count; i++)
            {
                var item = date.AddMonths(i);
                var view = new LrdCalendarControl(item);
                view.SelectMonth += this.OnClickMonth;
                view.ShowMonthLabel(count > 1 ? true : false);
                CalendarGrid.Children.Add(view);
            }
            GridDateSub.Visibility = count == 1 ? Visibility.Visible : Visibility.Hidden;
            UpdateLabel(Days.Properties.Resources.Culture);
            UpdateGridLayout(new Size(ItemViewer.ActualWidth, ItemViewer.ActualHeight));
        }

        private ScrollBar GetVerticalScrollBar()
        {
            var scrollbar = this.ItemViewer.Template.FindName("PART_VerticalScrollBar", this.ItemViewer) as ScrollBar;
            return scrollbar;
        }
        /// <summary>
        /// Picks a near-square grid: 12 months give sqrt 3.46, so 4 columns by 3 rows; 6 give 3 by
        /// 2; 4 give 2 by 2. When the minimum control width times the columns exceeds the width,
        /// columns shrink to what fits and rows grow to hold all controls.
        /// </summary>
        private void UpdateGridLayout(Size size)
        {
            if (size.Width <= 0 || size.Height <= 0)
                return;
            if (CalendarGrid == null)
                return;
            int count = this.CalendarGrid.Children.Count;
            if (count <= 0)
            {
                return;
            }
            double side = Math.Sqrt(count);
            int col = (int)side + (side % (int)side == 0 ? 0 : 1);
            int row = (int)side;
            if (col * row < count)
                row++;

            var ctl = this.CalendarGrid.Children[0] as LrdCalendarControl;
            double min_width = ctl.MinWidth + 1;
            min_width += ctl.Margin.Left;
            min_width += ctl.Margin.Right;
            if (min_width * col > size.Width)
            {
                col = Math.Max(1, (int)(size.Width / (min_width)));
                row = count / col + (count % col == 0 ? 0 : 1);
            }

            // When rows overflow the height, a vertical scrollbar will take width, so one column
            // is dropped if the remaining width cannot hold the current columns.
            if (col > 1)
            {
                if (ctl.MinHeight * row > size.Height)
                {
                    var scrbar = GetVerticalScrollBar();
                    if (scrbar != null && size.Width - scrbar.Width < min_width * col)
                    {
                        col--;
                        row = count / col + (count % col == 0 ? 0 : 1);
                    }
                }
            }

            if (this.CalendarGrid.Columns != col)
                this.CalendarGrid.Columns = col;

            if (this.CalendarGrid.Rows != row)
                this.CalendarGrid.Rows = row;

            // Each control's height is the row share of the viewer height minus its vertical
            // margins, so the rows fill the visible area.
            var height = Math.Floor(size.Height / CalendarGrid.Rows);
            if (height > 0)
            {
                for (int i = 0; i < this.CalendarGrid.Children.Count; i++)
                {
                    var ctl2 = this.CalendarGrid.Children[i] as UserControl;
                    if (ctl2 != null)
                        ctl2.Height = height - (ctl2.Margin.Bottom + ctl2.Margin.Top);
                }
            }
        }
        public void OnClickMonth(DateTime date)
        {
            UpdateView(date, 1);
            UpdateCalendarPhotos(date);
        }
        /// <summary>
        /// Returns to a 12-month view, which UpdateView aligns to January of the start year;
        /// nothing happens when 12 months are already shown.
        /// </summary>
        private void OnClickedYear(object sender, System.Windows.RoutedEventArgs e)
        {
            var count = GetMonthCount();
            if (count != 12)
            {
                UpdateView(StartDate, 12);
                UpdateCalendarPhotos(StartDate);
            }
        }
        /// <summary>
        /// The paging buttons are disabled until the step ends, and the finally block re-enables
        /// them even on early return; ILrdCoreException is swallowed. Paging stops when the next
        /// range would start after the current month.
        /// </summary>
        private void OnClickedNext(object sender, RoutedEventArgs e)
        {
            this.PreNextStack.IsEnabled = false;
            try
            {
                var count = GetMonthCount();
                var item = StartDate.AddMonths(count);
                if (item.Year > DateTime.Now.Date.Year)
                    return;

                if (item.Year == DateTime.Now.Date.Year && item.Month > DateTime.Now.Date.Month)
                    return;

                UpdateView(item, count);
                UpdateCalendarPhotos(StartDate);
            }
            catch (ILrdCoreException)
            {
            }
            finally
            {
                PreNextStack.IsEnabled = true;
            }
        }
        /// <summary>
        /// Steps back one range length; paging stops when the new start's year is before the
        /// earliest photo year, which is first raised to a fixed floor date.
        /// </summary>
        private void OnClickedPrev(object sender, RoutedEventArgs e)
        {
            PreNextStack.IsEnabled = false;
            try
            {
                var count = GetMonthCount();
                var item = StartDate.AddMonths(-count);

                if (MinimumDate.Date < new DateTime(1975, 08, 09))
                    MinimumDate = new DateTime(1975, 08, 09);

                if (item.Year < MinimumDate.Date.Year)
                    return;

                UpdateView(item, count);
                UpdateCalendarPhotos(StartDate);
            }
            catch(ILrdCoreException)
            {
            }
            finally
            {
                PreNextStack.IsEnabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the column and row layout each time the viewer is resized.
        /// </summary>
        private void ItemViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateGridLayout(e.NewSize);
        }

        private Slider GetZoomSlider()
        {
            Slider sl = this.FindName("zoomSlider") as Slider;
            return sl;
        }

        /// <summary>
        /// Forwards drops to the handler set by the owner, if any.
        /// </summary>
        private void ListBox_DropItems(object sender, DragEventArgs e)
        {
            if (ListBox_DropItems_file != null)
            {
                ListBox_DropItems_file(sender, e);
            }
        }

        /// <summary>
        /// Offers a copy effect only for dragged files; marking the event handled stops further
        /// processing of it.
        /// </summary>
        private void ListBox_DragMove(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
            e.Handled = true;
        }
    }
}
