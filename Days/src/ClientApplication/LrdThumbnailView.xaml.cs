/*
 * Shows a PhotoList as selectable thumbnails in a ListBox whose items are laid out by a
 * virtualizing tile panel, and keeps the scroll position and selection stable across view switches
 * and resizes. Each time the panel reports a new visible index range, TilePanel_Update either
 * restores a saved position or records the current top item and selection through
 * ViewItemInfoHelper. It then releases thumbnails outside the range widened by ten and queues the
 * visible items on main.thumclass. The static bInitScrollPosition and LastMaxIndex are shared by
 * every instance and reset by the constructor and ResetInitialScrollPosition. Mouse handlers grow
 * a drag rectangle through DrawStroke and pass it to DrowStrokeHelper.GetList on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.Tools;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdThumbnailView.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdThumbnailView : LrdThumbnailViewBase, ISelectedAssetList<ListBoxItem, ListBox>
    {
        /// <summary>
        /// The constructor writes the selected asset id here under CID_RESULTKEY, and
        /// TilePanel_Update reads GD.PL from it to release thumbnails outside the visible range.
        /// </summary>
        private LrdGlobalData                   GD              = LrdGlobalData.GetInstance();
        /// <summary>
        /// Bound as both DataContext and ItemsSource in the constructor; SetListData later replaces
        /// only this field, so the ListBox keeps showing the list it was bound to.
        /// </summary>
        internal PhotoList                      ImageLists      = new PhotoList(LrdGlobalData.GetInstance().DB);
        /// <summary>
        /// Stays null when the application's main window is not a MainWindow, and the constructor
        /// then returns before any binding is set up.
        /// </summary>
        private MainWindow                      main            = null;
        /// <summary>
        /// Cached by GetPanel after the first visual-tree search that finds it; while the template
        /// has not produced the panel, every call searches again.
        /// </summary>
        private GarsavelVirtualizingTilePanelEx      _panel          = null;
        private ScrollViewer                    _scrollViewer   = null;
        private const string                    key_TopItemInfo = "ThumbnailView_TopItemInfo";
        /// <summary>
        /// Static, so it is shared by every instance; false makes the next TilePanel_Update restore
        /// the saved selection or top-item position instead of recording it.
        /// </summary>
        private static bool                     bInitScrollPosition = false;
        /// <summary>
        /// True means the next panel update should record the current top item; pure vertical
        /// scrolls set it and TilePanel_Update clears it after recording, so later updates restore
        /// the saved position until the user scrolls again.
        /// </summary>
        private bool                            bUpdateTopItem  = true;
        /// <summary>
        /// Static scheduler shared by every instance; tf3 runs the thumbnail-release jobs from
        /// TilePanel_Update on it.
        /// </summary>
        private static RemoveReentryTaskScheduler bts3 = new RemoveReentryTaskScheduler();
        private TaskFactory                     tf3 = new TaskFactory(bts3);
        /// <summary>
        /// Zoom and viewport width seen at the last pure vertical scroll; 0.0 means none has been
        /// seen yet, which always counts as unchanged.
        /// </summary>
        private double                          prevZoom = 0.0;
        private double                          prevViewportWidth = 0.0;
        /// <summary>
        /// Last widened index range sent to the thumbnail loader; LastMaxIndex is static and -1
        /// forces the next update to resend the visible items even when the range is unchanged.
        /// </summary>
        private int LastMinIndex = -1;
        private static int LastMaxIndex = -1;

        public LrdThumbnailView()
        {
            InitializeComponent();

            main = Application.Current.MainWindow as MainWindow;
            if (main == null)
            {
                return;
            }
            this.DataContext = ImageLists;
            this.ThumbnailListbox.ItemsSource = ImageLists;

            // Starting from -1 makes the first TilePanel_Update treat its range as new and queue
            // the visible thumbnails.
            LastMinIndex = -1;
            LastMaxIndex = -1;
            bInitScrollPosition = false;

            // サムネイル表示から拡大表示に戻す時に選択アセットを表示
            ViewItemInfoHelper.SelectedItemInfo selectedInfo = ViewItemInfoHelper.GetSelectedItemInfo();
            // When a single asset was selected before leaving this view, its id is stored as text
            // under CID_RESULTKEY; ulong.MaxValue marks a position record without an asset.
            if (selectedInfo != null)
            {
                if (selectedInfo.posInfo != null && selectedInfo.posInfo.id != ulong.MaxValue)
                {
                    GD[LrdGlobalConst.CID_RESULTKEY] = selectedInfo.posInfo.id.ToString();
                }
            }
        }

        /// <summary>
        /// Lazily yields the ids of selected items, reading SelectedItems only when enumerated;
        /// items with a null Guid are skipped, and a selected object that is not an ImageFile makes
        /// the cast throw.
        /// </summary>
        public IEnumerable<ulong> GetSelectedList()
        {
            foreach (var obj in ThumbnailListbox.SelectedItems)
            {
                ImageFile ifile = (ImageFile)obj;
                if (ifile.Guid != null)
                {
                    yield return ifile.Guid.id;
                }
            }
            yield break;
        }

        public PhotoList GetPhotoList()
        {
            return ImageLists;
        }

        public void SetListData(PhotoList list)
        {
            ImageLists = list;
        }

        /// <summary>
        /// Multiple lets each click toggle an item, which the stroke selection relies on; Extended
        /// restores the usual Shift/Ctrl behaviour.
        /// </summary>
        public void SetSelectionMode(bool mode)
        {
            //ストローク選択
            if (mode == true)
            {
                ThumbnailListbox.SelectionMode = SelectionMode.Multiple;
            }
            else
            {
                ThumbnailListbox.SelectionMode = SelectionMode.Extended;
            }
        }

        public Boolean IsMultiSelectionMode()
        {
            return ThumbnailListbox.SelectionMode == SelectionMode.Multiple;
        }

        /// <summary>
        /// An id of 0 means scroll to the top, and this case always returns true. Any other id is
        /// looked up under addlock, holding the lock only for the search, and an unknown id passes
        /// null to the ImageFile overload.
        /// </summary>
        public bool ScrollIntoView(ulong assetID)
        {
            if (assetID == 0)
            {
                ScrollViewer sv = GetScrollViewer();
                if (sv != null)
                {
                    sv.ScrollToHome();
                }
                return true;
            }

            if (ImageLists != null)
            {
                ImageFile ifile = null;

                lock (ImageLists.addlock)
                {
                    ifile = ImageLists.FirstOrDefault(p => p.Guid != null && p.Guid.id == assetID);
                }

                return ScrollIntoView(ifile);
            }
            return false;
        }

        /// <summary>
        /// Brings the item's panel rectangle into view first, so the panel can realize its
        /// container. It returns true only when the container already exists; otherwise it forces a
        /// layout pass, so a later call can find the container, and returns false.
        /// </summary>
        public bool ScrollIntoView(ImageFile ifile)
        {
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            if (panel == null)
            {
                return false;
            }
            // 先に曲がられた広さ分スクロールしておく
            Rect rcitem = panel.GetItemRect(ifile);
            // When the panel cannot place the item, this returns without scrolling or changing the
            // selection.
            if (rcitem == Rect.Empty)
            {
                return false;
            }
            panel.BringIntoView(rcitem);

            bool bpos = false;
            ItemContainerGenerator gen = panel.ItemContainerGenerator.GetItemContainerGeneratorForPanel(panel);
            if (gen != null)
            {
                var item = gen.ContainerFromItem(ifile);
                if (item == null)
                {
                    panel.UpdateLayout();
                    bpos = false;
                }
                else
                {
                    bpos = true;
                }
            }

            // The item is selected whenever its rectangle was found, even when the container was
            // not yet realized.
            ThumbnailListbox.SelectedItem = ifile;

            return bpos;
        }

        /// <summary>
        /// Scrolls so that the asset's top lands at -offset inside the viewer. For example, with
        /// VerticalOffset 300, the item top at 120 in viewer coordinates and offset -40, the target
        /// is 300 + 120 - 40 = 380, which leaves the top 40 below the viewer's edge.
        /// </summary>
        private bool ScrollToAsset(ulong assetID, double offset = 0.0, bool bSelect = false)
        {
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            if (panel != null && ImageLists != null)
            {
                ImageFile ifile = null;
                lock (ImageLists.addlock)
                {
                    ifile = ImageLists.FirstOrDefault(p => p.Guid != null && p.Guid.id == assetID);
                }

                if (ifile == null) return false;

                Rect rcitem = panel.GetItemRect(ifile);

                ScrollViewer scviewer = GetScrollViewer();
                if (scviewer != null && rcitem.IsEmpty == false)
                {
                    // The panel rectangle is in panel coordinates, so only its Top is mapped into
                    // the scroll viewer before the current offset is added.
                    Point posAbsolute = panel.TransformToAncestor(scviewer).Transform(new Point(0.0, rcitem.Top));
                    double dposAbsolute = scviewer.VerticalOffset + posAbsolute.Y + offset;
                    if (dposAbsolute != scviewer.VerticalOffset)
                    {
                        scviewer.ScrollToVerticalOffset(dposAbsolute);
                    }

                    if (bSelect == true)
                    {
                        ThumbnailListbox.SelectedItem = ifile;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the containers the panel has realized, as ListBoxItems; when the panel is not
        /// found yet, an empty list is returned rather than null.
        /// </summary>
        public List<ListBoxItem> GetViewedList()
        {
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            if (panel != null && panel.VisualItems != null)
            {
                return panel.VisualItems.Cast<ListBoxItem>().ToList();
            }

            return new List<ListBoxItem>();
        }

        /// <summary>
        /// Moves the drag anchor to the origin and redraws the stroke with a point at the origin
        /// too, so the drawn selection rectangle is cleared.
        /// </summary>
        public void ClearSelectRect()
        {
            _position.X = 0;
            _position.Y = 0;
            DrawStroke(new Point(0, 0), ScreenArea);
        }

        public ListBox GetListControl()
        {
            return ThumbnailListbox;
        }

        /// <summary>
        /// The -= works because delegates to the same target and method compare equal; calling this
        /// with true twice subscribes the handler twice.
        /// </summary>
        public void SwitchSelectionChangedHandler(bool bOnOff)
        {
            if (bOnOff == true)
            {
                ThumbnailListbox.SelectionChanged += new SelectionChangedEventHandler(this.ThumbnailListbox_SelectionChanged);
            }
            else if (bOnOff == false)
            {
                ThumbnailListbox.SelectionChanged -= new SelectionChangedEventHandler(this.ThumbnailListbox_SelectionChanged);
            }
        }

        /// <summary>
        /// Searches the ListBox's visual tree for the first tile panel, which exists only after the
        /// template has been applied.
        /// </summary>
        private GarsavelVirtualizingTilePanelEx GetPanel()
        {
            if (_panel == null)
            {
                _panel = VirtualTreeTools.FindVisualChild<GarsavelVirtualizingTilePanelEx>(ThumbnailListbox);
            }
            return _panel;
        }
        private ScrollViewer GetScrollViewer()
        {
            if (_scrollViewer == null)
            {
                _scrollViewer = VirtualTreeTools.FindVisualChild<ScrollViewer>(ThumbnailListbox);
            }
            return _scrollViewer;
        }

        /// <summary>
        /// Only a pure vertical scroll gets past these checks; any change to the extent or
        /// viewport, or a zero vertical change, returns early and leaves the previous zoom and
        /// width untouched.
        /// </summary>
        private void ThumbnailListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange != 0.0) return;
            if (e.ExtentWidthChange != 0.0) return;
            if (e.ViewportHeightChange != 0.0) return;
            if (e.ViewportWidthChange != 0.0) return;
            if (e.VerticalChange == 0.0) return;
            if (e.ExtentHeightChange != 0.0) return;
            if (e.ExtentWidthChange != 0.0) return;
            if (e.ViewportHeightChange != 0.0) return;
            if (e.ViewportWidthChange != 0.0) return;

            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            // Zoom is the panel's horizontal ScaleTransform factor, or 0.0 when there is no panel
            // or no such transform.
            ScaleTransform scaleTransform = panel != null ? panel.LayoutTransform as ScaleTransform : null;
            double zoom = scaleTransform != null ? scaleTransform.ScaleX : 0.0;

            // ズームや表示幅が変わっていないスクロールの時は、最上位置アセットを更新する
            if (prevZoom == 0.0 || prevViewportWidth == 0.0 || (prevZoom == zoom && prevViewportWidth == e.ViewportWidth))
            {
                // A scroll at the same zoom and width as the last one counts as a user move, so
                // the next panel update records a new top item; a scroll caused by rezooming or
                // resizing is left alone, so the saved item can be restored.
                bUpdateTopItem = true;
            }

            prevZoom = zoom;
            prevViewportWidth = e.ViewportWidth;
        }

        /// <summary>
        /// The rectangle must be in scroll-viewer coordinates, as CalcItemPosInfo gives it; it
        /// counts as visible when it overlaps a rectangle at the origin sized to the viewer's
        /// DesiredSize.
        /// </summary>
        private bool IsVisibleRect(Rect rc)
        {
            ScrollViewer scrollViewer = GetScrollViewer();
            if (scrollViewer != null)
            {
                Size view_size = scrollViewer.RenderSize;
                Rect rcView = new Rect(scrollViewer.DesiredSize);
                Rect rcMerge = Rect.Intersect(rcView, rc);
                return rcMerge.IsEmpty == false;
            }
            return false;
        }

        /// <summary>
        /// Saves the position of the item at SelectedIndex together with every selected id; posInfo
        /// is null when SelectedIndex is -1 or the item cannot be placed.
        /// </summary>
        private void UpdateSelectedItemInfo()
        {
            ViewItemInfoHelper.SetSelectedItemInfo(new ViewItemInfoHelper.SelectedItemInfo()
            {
                posInfo     = CalcItemPosInfo(ThumbnailListbox.SelectedIndex),
                selected    = GetSelectedList().ToList()
            });
        }

        /// <summary>
        /// Returns the item's id and its bounds mapped into scroll-viewer coordinates, so rect.Top
        /// is negative for an item partly above the viewport. It returns null for an index out of
        /// range, an item without a Guid, or any missing panel, viewer or rectangle.
        /// </summary>
        private ViewItemInfoHelper.ItemPosInfo CalcItemPosInfo(int ItemIndex)
        {
            ViewItemInfoHelper.ItemPosInfo ret = null;
            if (0 <= ItemIndex && ItemIndex < ThumbnailListbox.Items.Count)
            {
                ImageFile ifile = ThumbnailListbox.Items.GetItemAt(ItemIndex) as ImageFile;
                if (ifile != null && ifile.Guid != null)
                {
                    GarsavelVirtualizingTilePanelEx panel = GetPanel();
                    if (panel != null)
                    {
                        Rect rc = panel.GetItemRect(ItemIndex);
                        ScrollViewer sv = GetScrollViewer();
                        if (sv != null && rc.IsEmpty == false)
                        {
                            Rect rcX = panel.TransformToAncestor(sv).TransformBounds(rc);
                            if (rcX.IsEmpty == false)
                            {
                                ret = new ViewItemInfoHelper.ItemPosInfo();
                                ret.id = ifile.Guid.id;
                                ret.rect = rcX;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        private void SetTopItemInfo(ViewItemInfoHelper.ItemPosInfo info)
        {
            ViewItemInfoHelper.SetScrollPositionInfo(key_TopItemInfo, info);
        }

        /// <summary>
        /// Resetting LastMaxIndex here makes the next TilePanel_Update resend the visible items to
        /// the thumbnail loader.
        /// </summary>
        private ViewItemInfoHelper.ItemPosInfo GetTopItemInfo()
        {
            LastMaxIndex = -1;
            return ViewItemInfoHelper.GetScrollPositionInfo(key_TopItemInfo);
        }

        /// <summary>
        /// Static so it can be called without an instance; the next first update then finds no
        /// saved top item and falls back to a saved single selection or to offset 0.
        /// </summary>
        public static void ResetInitialScrollPosition()
        {
            bInitScrollPosition = false;
            ViewItemInfoHelper.SetScrollPositionInfo(key_TopItemInfo, null);
            LastMaxIndex = -1;
        }

        private void UpdateTopItemInfo()
        {
            ViewItemInfoHelper.ItemPosInfo info = null;

            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            if (panel != null && panel.VisualItems != null && panel.VisualItems.Count > 0)
            {
                // 見えている領域のアイテムを読み込んで、有効領域から一番上にあ特定高さ以上があるアイテムを取る
                foreach (ListBoxItem lbitem in panel.VisualItems)
                {
                    // Items are checked in the panel's VisualItems order, and the first visible
                    // one that passes the height test below wins.
                    ImageFile ifile = lbitem.Content as ImageFile;
                    if (ifile != null)
                    {
                        int nitem = ThumbnailListbox.Items.IndexOf(ifile);
                        ViewItemInfoHelper.ItemPosInfo infoT = CalcItemPosInfo(nitem);
                        if (infoT != null && IsVisibleRect(infoT.rect))
                        {
                            // Keeps an item that is at most 20% hidden above the viewer. For a
                            // height of 100, top -15 gives bottom 85 and 85 - 80 = 5, so it is
                            // taken; top -30 gives 70 - 80 = -10, so it is skipped.
                            if (infoT.rect.Bottom - infoT.rect.Height * 0.8  >= 0.0)
                            {
                                info = infoT;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // With nothing realized, the stored record is written back unchanged, and this
                // also resets LastMaxIndex. When items exist but none qualifies, info stays null
                // and the stored record is cleared.
                info = GetTopItemInfo();
            }

            SetTopItemInfo(info);
        }

        private void ThumbnailListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The base handling runs first, and the selection record is saved afterwards.
            base_SelectionChanged(sender, e);

            UpdateSelectedItemInfo();
        }

        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ListBox listbox = sender as ListBox;
            if (listbox == null)
            {
                return;
            }

            // A press within the rightmost 20 units of the list keeps the previous anchor, and a
            // stylus press resets the anchor to the origin.
            Point posPreSelect = e.GetPosition(listbox);
            if (posPreSelect.X < ThumbnailListbox.ActualWidth - 20)
            {
                _position = posPreSelect;
            }

            if (e.StylusDevice != null)
            {
                _position = new Point(0, 0);
            }
        }
        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Stylus releases are ignored here, just as in PreviewMouseDown and MouseMove.
            if (e.StylusDevice != null)
            {
                return;
            }
            Cursor = Cursors.Arrow;

            Point pos = e.GetPosition(ThumbnailListbox);
            // 逆転してるのを取得
            Rect rect = DrawStroke(pos, ScreenArea);
            // The anchor is reset before the second DrawStroke call, which then draws from the
            // origin; that redraw is skipped when the final rectangle had no width or height.
            _position.X = 0;
            _position.Y = 0;
            if (rect.Width == 0 || rect.Height == 0)
            {
                return;
            }
            DrawStroke(_position, ScreenArea);

        }
        /// <summary>
        /// Clears the selection and marks the event handled; PreviewMouseDown has already stored
        /// the anchor by the time this runs.
        /// </summary>
        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ListBox listbox = sender as ListBox;
            if (listbox != null)
            {
                listbox.SelectedIndex = -1;
            }
            e.Handled = true;
        }

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice != null)
            {
                return;
            }

            // When the left button is up, pos stays at the origin and the anchor is reset, so
            // DrawStroke gets a zero-size rectangle and the method returns early.
            Point pos = new Point(0, 0);
            System.Drawing.Rectangle rec = new System.Drawing.Rectangle();
            Rect rect = new Rect();
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                ListBox listbox = sender as ListBox;
                if (listbox != null)
                {
                    pos = e.GetPosition(listbox);
                }
                else
                {
                    // A sender other than the ListBox is treated as a Path, and the position is
                    // taken relative to it.
                    System.Windows.Shapes.Path path = sender as System.Windows.Shapes.Path;
                    pos = e.GetPosition(path);
                }
            }
            else
            {
                _position = new Point(0, 0);
            }

            // 逆転してるのを取得
            rect = DrawStroke(pos, ScreenArea);
            if (rect.Width == 0 || rect.Height == 0)
            {
                return;
            }
            
            // The rectangle is truncated to whole numbers and passed as task state, so each task
            // works on its own copy.
            rec = new System.Drawing.Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);

            if (rect == new Rect())
            {
                return;
            }

            {
                // The task only marshals the work back with a synchronous Dispatcher.Invoke, so
                // the panel's scale is read and the selection is computed on the UI thread.
                Task.Factory.StartNew((state) =>
                {
                    var trc = (System.Drawing.Rectangle)state;
                    double lwidth = 1;
                    double lheight = 1;
                    // runconcurrencyionscheduerにあたって、UIスレッドから呼び出すように設定
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        // Scale factors default to 1 when the panel has no ScaleTransform, so the
                        // rectangle is passed to GetList unscaled.
                        GarsavelVirtualizingTilePanelEx panel = GetPanel();
                        ScaleTransform scaleTransform = panel.LayoutTransform as ScaleTransform;
                        if (scaleTransform != null)
                        {
                            lwidth = scaleTransform.ScaleX;
                            lheight = scaleTransform.ScaleY;
                        }

                        DrowStrokeHelper.GetList(ThumbnailListbox, GetViewedList(), trc, lwidth, lheight);
                    }));
                }, (object)rec);
            }
        }

        /// <summary>
        /// Raised by the panel with its visible index range. The first part restores or records the
        /// scroll position, the second frees thumbnails outside the widened range, and the third
        /// queues the visible items for loading.
        /// </summary>
        private async void TilePanel_Update(object sender, UpdateContainEventArgs e)
        {
            // 表示再更新イベント
            // 初回の時は、セーブ情報にしたがって最終位置、最終開いていたアセット位置に移動する
            if (bInitScrollPosition == false ||  bUpdateTopItem == false)
            {
                // Restoring happens on the first update of an instance and on any later update
                // until a pure vertical scroll sets bUpdateTopItem again.
                bInitScrollPosition = true;

                // とりあえず最後のアセットが分かればスクロール
                bool bReset = false;
                ViewItemInfoHelper.SelectedItemInfo selectedInfo = ViewItemInfoHelper.GetSelectedItemInfo();
                if (selectedInfo != null)
                {
                    if (selectedInfo.selected != null && selectedInfo.selected.Count == 1)
                    {
                        if (selectedInfo.posInfo != null && selectedInfo.posInfo.id != ulong.MaxValue)
                        {
                            // Passing -rect.Top puts the asset back at the same distance from the
                            // viewer's top as when the record was saved; this is tried only for a
                            // single selection.
                            bReset = ScrollToAsset(selectedInfo.posInfo.id, -selectedInfo.posInfo.rect.Top, true);
                        }
                    }
                }

                // 情報が取れなければ常に、top
                if (bReset == false)
                {
                    // Reading the saved top item also resets LastMaxIndex, which forces the
                    // visible items to be resent below.
                    var info = GetTopItemInfo();
                    if (info != null && info.id != ulong.MaxValue)
                    {
                        ScrollToAsset(info.id, -info.rect.Top, false);
                    }
                    else
                    {
                        ScrollViewer sv = GetScrollViewer();
                        if (sv != null)
                        {
                            sv.ScrollToVerticalOffset(0.0);
                        }
                    }
                }
            }
            else
            {
                // ウィンドウリサイズなどの最上位置アセットを修正する必要がある場合は更新
                if (bUpdateTopItem == true)
                {
                    // Both records are refreshed once, and bUpdateTopItem is then cleared until
                    // the next pure vertical scroll.
                    UpdateTopItemInfo();
                    UpdateSelectedItemInfo();
                    bUpdateTopItem = false;
                }
            }

            // VirtualizingTilePanelから最小と最大index取ってるだけ

            int min = e.minIndex - 10 < 0 ? 0 : e.minIndex - 10;
            // The range is widened by ten on each side, and min is clamped at 0: visible 3..20
            // gives 0..30, and 50..70 gives 40..80. max is not clamped to the list length.
            int max = e.maxIndex + 10;
            bool boflag = false;
            // The range is forced as new after construction, GetTopItemInfo or
            // ResetInitialScrollPosition, because each of these sets LastMaxIndex to -1.
            if (LastMaxIndex == -1)
            {
                boflag = true;
            }

            // サムネイルは常に最大最小プラスマイナスのみ取得状態にする
            if ((LastMinIndex != min) && (LastMaxIndex != max))
            {
                // Release runs only when both bounds differ from the last range. Moving from 0..30
                // to 0..35 skips it, because min is unchanged, but still queues the items below.
                // The await lets the release finish before queueing starts.
                await tf3.StartNew(() =>
                {
                    PhotoList tlist = null;

                    try
                    {
                        tlist = GD.PL;
                        lock (tlist.addlock)
                        {
                            // 並列化４もしくはそれ以上のスレッド数が最適(ループ回数が多いときに有効
                            tlist.Select((val, index) => new { val, index }).AsParallel().Where(p => p != null && (p.index < min || p.index > max)).ForAll((item) =>
                            {
                                // Runs in parallel under the list's addlock; every item whose
                                // index lies outside min..max gets ResetBitmapThumbanil(false),
                                // and the listed exceptions are swallowed so a failed pass is
                                // simply dropped.
                                if (item != null)
                                {
                                    item.val.ResetBitmapThumbanil(false);
                                }
                            });
                        }
                    }
                    catch (System.InvalidOperationException) { } //Collection was modified; enumeration operation may not execute. 
                    catch (System.NullReferenceException) { }
                    catch (System.AggregateException) { }
                    catch (System.ArgumentException ) { }
                });
            }

            // サムネイル表示時にフードスルー処理が同時に呼ばれるのでスキップ処理を入れてみる

            if ((LastMinIndex != min) || (LastMaxIndex != max) || (boflag == true))
            {
                // Entered when either bound changed or the update was forced; pending loader work
                // is cancelled before the new visible items are queued.
                LastMinIndex = min;
                LastMaxIndex = max;

                // Threadを作っているので、作り直す前に行うようにする

                if (main.thumclass != null)
                {
                    main.thumclass.Cancel();
                }
                {
                    // 属性更新
                    GarsavelVirtualizingTilePanelEx panel = GetPanel();
                    List<ImageFile> tclist = new List<ImageFile>();
                    if (panel != null && panel.VisualItems != null)
                    {
                        {

                            // DataContext is used as the ImageFile, and nothing is queued when no
                            // container is realized or main.thumclass is null.
                            foreach (ListBoxItem i in panel.VisualItems)
                            {
                                tclist.Add(i.DataContext as ImageFile);
                            }
                        }
                        if (tclist.Count > 0 && main.thumclass != null)
                        {
                            // キャンセルリクエストが出たら、問答無用でこの処理より前を殺すので一度だけにする
                            main.thumclass.AddList(tclist, true);
                        }
                    }
                }
            }
        }

        private void View_unloaded(object sender, RoutedEventArgs e)
        {
            var panel = GetPanel();
            if (panel != null)
            {
                // Detaching on unload pairs with attaching in View_loaded, so a reloaded view
                // keeps a single subscription.
                panel.UpdateContainEvent -= new GarsavelVirtualizingTilePanelEx.UpdateContainEventHandler(TilePanel_Update);
            }
            try
            {
                // Loader work is cancelled on unload, and thread start and state exceptions from
                // the cancel are ignored.
                if (main.thumclass != null)
                {
                    main.thumclass.Cancel();
                }
            }
            catch (ThreadStartException) { }
            catch (ThreadStateException) { }
        }

        private void View_loaded(object sender, RoutedEventArgs e)
        {
            // LoadedThumbNailWindow is raised first, before the panel handler is attached.
            if (LoadedThumbNailWindow != null)
            {
                LoadedThumbNailWindow();
            }

            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            if (panel != null)
            {
                // The panel exists only after load, so its update event can be hooked only from
                // here.
                panel.UpdateContainEvent += new GarsavelVirtualizingTilePanelEx.UpdateContainEventHandler(TilePanel_Update);
            }
            
            List<RepeatButton> lstBtns = new List<RepeatButton>();
            VirtualTreeTools.FindVisualChild<RepeatButton>(this.ThumbnailListbox, lstBtns);
            foreach (RepeatButton button in lstBtns)
            {
                // The scroll bar's repeat buttons are made non-focusable, so clicking them does
                // not take keyboard focus away from the list.
                button.Focusable = false;
            }
        }
    }
}
