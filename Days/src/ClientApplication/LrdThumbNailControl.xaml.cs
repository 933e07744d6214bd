/*
 * Runs a horizontal thumbnail strip and the toolbar beside it. The strip is rebuilt from the
 * global photo list and padded at both ends with blank ImageFile entries, so the selected image
 * can be scrolled to the centre of the window. The selection is kept between the first and last
 * items that have a Guid, then centred and passed to the preview through the SetCurrentImage
 * delegate. While the left button is held, the cursor is clipped to the control and selection
 * changes wait until release. Both controls forward ScrollViewer changes through public events,
 * and the toolbar's return button calls the CloseWindow delegate.
 */
#pragma warning disable 1591
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.Tools;
using System.Runtime.CompilerServices;
using System.Linq;


namespace Days.ClientApplication
{
    /// <summary>
    /// LrdThumbnailControl.xaml interaction logic
    /// </summary>
    public partial class LrdThumbNailControl : UserControl
    {
        /// <summary>
        /// Shared global data; UpdateListBox reads its PL list while holding PL's addlock.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        private int _prevSelectedIndex = -1;
        /// <summary>
        /// Passed to AnimationScrollToOffset when centring with animation.
        /// </summary>
        private const double SCROLL_ANIMATION_DURATION = 500.0;  // unit:millisecond

        /// <summary>
        /// Set by the host: GetCurrentImage restores the selection after a rebuild, and
        /// SetCurrentImage receives each image that has been centred.
        /// </summary>
        internal delegate ImageFile GetCurrentPreviewImage();
        internal delegate void SetCurrentPreviewImage(ImageFile img);
        internal GetCurrentPreviewImage GetCurrentImage = null;
        internal SetCurrentPreviewImage SetCurrentImage = null;

        /// <summary>
        /// Raised by ScrollChanging for every ScrollChanged of the list, so a subscriber can follow
        /// the strip's scrolling.
        /// </summary>
        public event System.Windows.Controls.ScrollChangedEventHandler ScrollChange_ListBox;
        /// <summary>
        /// Called first on every PreviewKeyDown; a true result marks the key handled.
        /// </summary>
        internal ProcessingKeyEventWithExternal ProcessingKeyEvent = null;

        /// <summary>
        /// Bound as DataContext; holds the blank padding entries around the real images.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<ImageFile> ImageLists2;
        /// <summary>
        /// Cached on the first successful lookup; a null result is retried on the next call.
        /// </summary>
        System.Windows.Controls.ScrollViewer _scrollViewer = null;
        System.Windows.Window _parentWnd = null;
        /// <summary>
        /// False until the first SelectionChanged is handled, so the first centring jumps without
        /// animation.
        /// </summary>
        private bool _bInitializedPosition = false;
        /// <summary>
        /// True from a left press until release; while it is set, ListBox_SelectionChanged ignores
        /// changes.
        /// </summary>
        private bool _bLimitCursorClip = false;

        # region  Lambda APIs

        /// <summary>
        /// Returns true when the list has no ImageFile items or the selection already lies in
        /// [first, last] from GetSideImageIndex. Otherwise it clamps the selection and returns
        /// false. Example: first 3, last 7, SelectedIndex 1 (or -1) gives setIndex 3; SelectedIndex
        /// 9 gives 7.
        /// </summary>
        private Func<ListBox, LrdThumbNailControl, bool> checkIndex = (ListBox box, LrdThumbNailControl ctrl) =>
        {
            IEnumerable<ImageFile> files = box.Items.OfType<ImageFile>();
            int imageCount = files.Count();
            if (imageCount == 0)
            {
                return true;
            }

            int prevIndex = box.SelectedIndex;
            int nFirst, nLast;
            if (!ctrl.GetSideImageIndex(out nFirst, out nLast))
            {
                return false;
            }

            int setIndex = 0;
            if (prevIndex < nFirst)
            {
                setIndex = nFirst;
            }
            else if (nLast < prevIndex)
            {
                setIndex = nLast;
            }
            else
            {
                return true;
            }
            if (setIndex >= 0 && setIndex < imageCount)
            {
                box.SelectedItem = files.ElementAt(setIndex);
            }
            // False tells callers to skip centring; the new SelectedItem raises SelectionChanged
            // again, which checks and centres the clamped item.
            return false;
        };

        #endregion


        #region LrdThumbnailControl
        public LrdThumbNailControl()
        {
            InitializeComponent();

            // 仮のオブジェクトを作る
            ImageFile img = new ImageFile();

            // Starts with one blank entry so the ListBox generates an item container that
            // UpdateListBox can measure.
            ImageLists2 = new ObservableCollection<ImageFile>();
            ImageLists2.Add(img);
            this.DataContext = ImageLists2;

            this.PreviewKeyDown += LrdThumbNailControl_PreviewKeyDown;
        }

        private void LrdThumbNailControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ProcessingKeyEvent != null)
            {
                bool bRet = ProcessingKeyEvent(sender, e);
                if (bRet)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Releases any cursor clip so it does not outlive the control.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            LimitCursorClip(false, 0);
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded so the list and item widths used for padding are available.
            UpdateListBox();
        }

        /// <summary>
        /// Queued on the dispatcher with BeginInvoke. If the selected image is being removed, the
        /// selection first moves to a neighbour inside [first, last], then the files are removed
        /// and the new selection is centred.
        /// </summary>
        internal void RemoveImageFileFromListBox(List<ImageFile> files)
        {
            if (ImageLists2 == null)
            {
                return;
            }

            //! Dispatcherを使う場合はInvokeアクションで動作させると、
            //! 処理速度が大幅に遅延するので使わないこと
            Application.Current.Dispatcher.BeginInvoke(
            new Action(() =>
            {
                if (files.Contains<object>(ThumbnailListBox.SelectedItem))
                {
                    int nCurrent = ThumbnailListBox.SelectedIndex;
                    int nFirst, nLast;
                    if (nCurrent != -1 && GetSideImageIndex(out nFirst, out nLast))
                    {
                        int next = nCurrent;
                        // Example: first 2, last 7. Removing the item at 7 selects 6; removing the
                        // item at 4 selects 5. Math.Max and Math.Min keep the result in range.
                        if (nCurrent == nLast)
                        {
                            next = Math.Max(nFirst, next - 1);
                        }
                        else
                        {
                            next = Math.Min(nLast, next + 1);
                        }
                        ThumbnailListBox.SelectedIndex = next;
                    }
                }

                foreach (ImageFile img in files)
                {
                    ImageLists2.Remove(img);
                }
                // Layout is refreshed so that centring measures positions after the removal.
                this.UpdateLayout();

                SetItemPositionToCenter(true);
            })
            );
        }

        /// <summary> サムネイル表示に変更をリクエストする </summary>
        internal void UpdateListBoxByChangeList()
        {
            //! Dispatcherを使う場合はInvokeアクションで動作させると、
            //! 処理速度が大幅に遅延するので使わないこと
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    // Resets to a single blank entry and forces layout so a container exists for
                    // UpdateListBox to measure before it rebuilds.
                    ImageLists2.Clear();
                    ImageFile img = new ImageFile();
                    ImageLists2.Add(img);
                    this.UpdateLayout();

                    UpdateListBox();
                })
            );
        }

        #endregion


        #region Event Processing

        private void ptouchDown_Event(object sender, TouchEventArgs e)
        {
            var elm = Keyboard.FocusedElement;
            // A touch moves keyboard focus to this control, so key events reach PreviewKeyDown.
            Keyboard.Focus(this);
            elm = Keyboard.FocusedElement;
        }

        /// <summary>
        /// Rebuilds the list as padding, real images, padding. Padding count is ceil(listWidth / 2
        /// / itemWidth): width 800 and item 100 give 4 blanks on each side, enough to bring the
        /// first or last image to the centre. With no container or no parent window the count is 0.
        /// </summary>
        private void UpdateListBox()
        {
            int resetNum = 0;

            var item = VirtualTreeTools.FindVisualChild<ListBoxItem>(ThumbnailListBox);
            if (item != null && this.ParentWindow != null)
            {
                resetNum = (int)Math.Ceiling(this.ThumbnailListBox.ActualWidth / 2 / item.ActualWidth);
            }

            // The DataContext is detached while the collection is refilled and reattached at the
            // end. If PL is null the method returns with the DataContext still null.
            this.DataContext = null;
            ImageLists2.Clear();

            for (int i = 0; i < resetNum; i++)
            {
                ImageLists2.Add(new ImageFile());
            }
            PhotoList photoList = GD.PL;
            if (photoList == null)
            {
                return;
            }
            lock (photoList.addlock)
            {
                // Only entries with a Guid whose id is non-zero are shown.
                IEnumerable<ImageFile> ie = photoList.Where(p => p.Guid != null && p.Guid.id != 0);
                foreach (ImageFile img in ie)
                {
                    this.ImageLists2.Add(img);
                }
            }

            for (int i = 0; i < resetNum; i++)
            {
                ImageLists2.Add(new ImageFile());
            }

            this.DataContext = ImageLists2;

            // Restores the host's current image as the selection, which goes through
            // ListBox_SelectionChanged.
            if (GetCurrentImage != null)
            {
                SelectItem(this.GetCurrentImage());
            }
        }

        System.Windows.Controls.ScrollViewer GetScrollViewer()
        {
            if (this._scrollViewer == null)
            {
                _scrollViewer = VirtualTreeTools.FindVisualChild<ScrollViewer>(ThumbnailListBox);
            }
            return this._scrollViewer;
        }
        /// <summary>
        /// Scrolls img into view, then awaits a BeginInvoke so its container exists before it is
        /// measured. Target = HorizontalOffset + itemCentreX - ViewportWidth/2 - offset. Example:
        /// offset 200, centre 500, viewport 800, extra offset 0 gives 300, which puts the item's
        /// centre at the viewport centre.
        /// </summary>
        private async void ScrollToCenterAsync(ImageFile img, double offset, bool bAnimation)
        {
            // 스크롤한 경우에 그 결과에 따라 Items의 아이템이 추가되거나 삭제될 수 있다
            // 그래서 스크롤 하기 전에 ContainerFromItem을 대상으로 하는 Item을 가져오는 데 실패했다
            // 대응 방법
            // 0번째 요소에서 Scroll to에서 Scroll를 실행한 다음 ContainerFromItem에서 Item을 가져온다
            if (img != null && this.ThumbnailListBox.Items.Contains(img))
            {
                var scroll = GetScrollViewer();
                if (scroll != null)
                {
                    ListBoxItem boxItem = null;
                    //Scrolling into view.
                    this.ThumbnailListBox.ScrollIntoView(img);
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //After updating screen, getting item container.
                        boxItem = (this.ThumbnailListBox.ItemContainerGenerator.ContainerFromItem(img) as ListBoxItem);
                    }));
                    if (boxItem != null)
                    {
                        Point p = boxItem.TranslatePoint(new Point(boxItem.ActualWidth / 2, boxItem.ActualHeight / 2), scroll);
                        double to = scroll.HorizontalOffset + p.X - scroll.ViewportWidth / 2 - offset;
                        if (to != scroll.HorizontalOffset)
                        {
                            // Animation is used only when requested and the viewer is an
                            // AnimationScrollViewer; otherwise it jumps.
                            AnimationScrollViewer scroll2 = bAnimation ? scroll as AnimationScrollViewer : null;
                            if (scroll2 != null)
                            {
                                scroll2.AnimationScrollToOffset(to, 0, SCROLL_ANIMATION_DURATION);
                            }
                            else
                            {
                                scroll.ScrollToHorizontalOffset(to);
                            }
                        }
                    }
                }
            }
        }

        private Window ParentWindow
        {
            get
            {
                if (this._parentWnd == null)
                {
                    this._parentWnd = VirtualTreeTools.FindVisualParent<Window>(this);
                }
                return this._parentWnd;
            }
        }

        /// <summary>
        /// Offset = window centre - list centre in window coordinates. Example: window 1000 wide
        /// and list centre at 450 give offset 50, so the item lands 50 px right of the list centre,
        /// at the window centre. InvalidOperationException is swallowed and nothing is scrolled.
        /// </summary>
        private void SetItemPositionToCenter(bool bAnimation)
        {
            try
            {
                // Get selection
                ImageFile img = this.ThumbnailListBox.SelectedItem as ImageFile;
                if (img == null)
                {
                    return;
                }
                _prevSelectedIndex = this.ThumbnailListBox.SelectedIndex;

                // Calculate the offset to 
                double offset = 0;
                if (this.ParentWindow != null)
                {
                    double screenCenter = this.ParentWindow.ActualWidth / 2;
                    Point p = this.ThumbnailListBox.TransformToAncestor(this.ParentWindow).Transform(new Point(this.ThumbnailListBox.ActualWidth / 2, 0));
                    offset = screenCenter - p.X;
                }
                // Scroll to 
                ScrollToCenterAsync(img, offset, bAnimation);
                // Set preview
                if (this.SetCurrentImage != null)
                {
                    // The preview is updated later on the dispatcher, after the scroll request has
                    // been issued.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.SetCurrentImage(img);
                    }
                    ));
                }
            }
            catch (System.InvalidOperationException)
            {
                // [no action] 正常な画像が壊れていると、おかしな値になる場合がある様子
            }
        }

        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Clips the cursor to the control with a 1-pixel margin for the length of the
                // press.
                LimitCursorClip(true, 1);
            }
        }

        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                LimitCursorClip(false, 0);
                // On release the selection is clamped and then centred with animation; this path
                // replaces the SelectionChanged events ignored during the press.
                if (!checkIndex(ThumbnailListBox, this))
                {
                    return;
                }
                SetItemPositionToCenter(true);
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLimitCursorClip())
            {
                if (!checkIndex(ThumbnailListBox, this))
                {
                    return;
                }

                // The first centring is immediate; later ones animate.
                SetItemPositionToCenter(_bInitializedPosition);
                _bInitializedPosition = true;
            }
        }

        /// <summary>
        /// Cancels the selection of a placeholder item.
        /// </summary>
        private void OnSelectedThumbnailItem(object sender, RoutedEventArgs e)
        {
            // An item whose mediaType equals default(MediaType) is deselected as soon as it is
            // selected.
            ListBoxItem boxItem = e.Source as ListBoxItem;
            if (boxItem != null)
            {
                ImageFile item = boxItem.Content as ImageFile;
                if (item != null && item.mediaType == default(MediaType))
                {
                    boxItem.IsSelected = false;
                }
            }
        }

        #endregion

        #region SelectItem Function

        public void SelectItem(ImageFile img)
        {
            this.ThumbnailListBox.SelectedItem = img;
        }

        public void SelectItem(int index)
        {
            ImageFile img = null;
            // An index outside 0..Count-1 selects null, which clears the selection.
            if (index >= 0 && index <= (ThumbnailListBox.Items.Count - 1))
            {
                img = this.ThumbnailListBox.Items.GetItemAt(index) as ImageFile;
            }
            this.SelectItem(img);
        }
        /// <summary>
        /// Cache for GetSideImageIndex; it is reused while Items.Count equals _totalClipCount.
        /// </summary>
        int _totalClipCount = -1, _firstClip = -1, _lastClip = -1;
        /// <summary>
        /// Finds the indices of the first and last items whose Guid is not null. Example: 2 blanks,
        /// 6 images, 2 blanks gives first 2, last 7. Returns false when no item matches or last
        /// &lt; first.
        /// </summary>
        private bool GetSideImageIndex(out int first, out int last)
        {
            first = 0;
            last = this.ThumbnailListBox.Items.Count - 1;
            if (_totalClipCount == this.ThumbnailListBox.Items.Count)
            {
                first = _firstClip;
                last = _lastClip;
            }
            else
            {
                _totalClipCount = -1;
                _firstClip = -1;
                _lastClip = -1;
                try
                {
                    // First and Last throw InvalidOperationException when no item matches; the
                    // catch then returns false and the cache stays reset.
                    ImageFile img = this.ThumbnailListBox.Items.Cast<ImageFile>().First(p => p.Guid != null);
                    if (img != null)
                    {
                        first = this.ThumbnailListBox.Items.IndexOf(img);
                    }
                    img = this.ThumbnailListBox.Items.Cast<ImageFile>().Last(p => p.Guid != null);
                    if (img != null)
                    {
                        last = this.ThumbnailListBox.Items.IndexOf(img);
                    }
                    _totalClipCount = this.ThumbnailListBox.Items.Count;
                    _firstClip = first;
                    _lastClip = last;
                }
                catch (ArgumentNullException)
                {
                    return false;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }
            if (last >= first)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clips the cursor to the control in screen pixels, or releases the clip. Example: margin
        /// 1 and width 300 give x from 1 to 298, a rectangle 297 wide.
        /// </summary>
        private void LimitCursorClip(bool bLimit, int margin)
        {
            _bLimitCursorClip = bLimit;

            if (!_bLimitCursorClip)
            {
                // An empty Rectangle lifts the cursor restriction.
                System.Windows.Forms.Cursor.Clip = new System.Drawing.Rectangle();
            }
            else
            {
                Point topLeft = PointToScreen(new Point(margin, margin));
                Point bottomRight = PointToScreen(new Point(this.RenderSize.Width - margin * 2, RenderSize.Height - margin * 2));

                System.Windows.Forms.Cursor.Clip = new System.Drawing.Rectangle((int)topLeft.X, (int)topLeft.Y, (int)(bottomRight.X - topLeft.X), (int)(bottomRight.Y - topLeft.Y));
            }
        }
        private bool IsLimitCursorClip()
        {
            return _bLimitCursorClip;
        }
        #endregion

        #region ツールバーとサムネイルバーを連動させるための ScrollViewer ハンドラ
        //ツールバーとサムネイルバーを縦向きと横向きに大きさを変更しても連動させる為に追加
        private void ScrollChanging(object sender, ScrollChangedEventArgs e)
        {
            // Passes the list's scroll changes on so the toolbar can follow when its size changes.
            if (this.ScrollChange_ListBox != null)
                this.ScrollChange_ListBox(sender, e);
        }
        #endregion
    }

    /// <summary>
    /// LrdToolBarControl.xaml interaction logic
    /// </summary>
    public partial class LrdToolBarControl : UserControl
    {
        /// <summary>
        /// Set by the host; ReturnButton_Clicked calls it when it is not null.
        /// </summary>
        internal delegate void CloseFullScreenWindow();

        internal CloseFullScreenWindow CloseWindow = null;

        public event System.Windows.Controls.ScrollChangedEventHandler ScrollChange_ToolBar;


        #region LrdToolBarControl
        public LrdToolBarControl()
        {
            InitializeComponent();

        }
        #endregion


        #region Event Processing


        private void ReturnButton_Clicked(object sender, RoutedEventArgs e)
        {
            if (CloseWindow != null)
            {
                CloseWindow();
            }

        }

        #endregion

        #region ツールバーとサムネイルバーを連動させるための ScrollViewer ハンドラ
        //ツールバーとサムネイルバーを縦向きと横向きに大きさを変更しても連動させる為に追加
        private void ScrollChanging(object sender, ScrollChangedEventArgs e)
        {
            // Passes the toolbar's scroll changes on so the thumbnail bar can follow.
            if (this.ScrollChange_ToolBar != null)
                this.ScrollChange_ToolBar(sender, e);
        }
        #endregion
    }
}
#pragma warning restore 1591
