/*
 * Code-behind for a WPF page that previews a still image bound through its DataContext as an
 * ImageFile, and hosts a floating LrdPopup2 window holding a single menu button. Mouse movement
 * calls ShowControl, which creates the popup on first use, wires it to the owner window and places
 * it at the page's bottom-right corner, or near the screen's bottom-right when the owner is a
 * LrdFullScreenWindow. Window moves and page resizes reposition it through UpdatePopupPosition.
 * Loaded and Unloaded add and remove the handlers, and Unloaded also closes and drops the popup so
 * the next ShowControl builds a new one.
 */
using Days.JalveRio;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdPreviewForStill.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdPreviewForStill : Page, IPreviewForXXX
    {
        /// <summary>
        /// Created by ShowControl and set back to null on Unloaded; the other members check it for
        /// null before using it.
        /// </summary>
        LrdPopup2 _popupMenu;
        /// <summary>
        /// Timestamp of the last unpaired touch, in milliseconds; reset to 0 once a double tap is
        /// recognised.
        /// </summary>
        int touchedTime;


        public LrdPreviewForStill()
        {
            InitializeComponent();
        }
        public void StopPlayer()
        {

        }
        /// <summary>
        /// Both loading-circle methods delegate to the LoadingMarker element and return true
        /// unconditionally.
        /// </summary>
        public Boolean StartLoadingCircle()
        {
            LoadingMarker.Begin();
            return true;
        }
        public Boolean EndLoadingCircle()
        {
            LoadingMarker.Finish();
            return true;
        }
        /// <summary>
        /// False when the application's main window is not a MainWindow; CanHideControl negates
        /// this result.
        /// </summary>
        public Boolean IsShowedPopup()
        {
            MainWindow w = Application.Current.MainWindow as MainWindow;
            if (w != null)
                return w.PopupIsOpen();
            return false;
        }

        /// <summary>
        /// Removing with a new delegate instance detaches the earlier handler because delegate
        /// equality compares target and method. A NullReferenceException, such as when
        /// Application.Current is null, is swallowed.
        /// </summary>
        void RegisterEvent(bool bregister)
        {
            try
            {
                MainWindow w = Application.Current.MainWindow as MainWindow;
                if (w != null)
                {
                    if (bregister)
                        w.LocationChanged += new System.EventHandler(main_LocationChanged);
                    else
                        w.LocationChanged -= new System.EventHandler(main_LocationChanged);
                }
            }
            catch (NullReferenceException)
            {
                ;
            }
        }
        void main_LocationChanged(object sender, EventArgs e)
        {
            UpdatePopupPosition();
        }
     
        /// <summary>
        /// The fullscreen handlers are removed through the popup's Owner, the same window they were
        /// registered on in ShowControl, so this has to run before _popupMenu is cleared.
        /// </summary>
        private void ForStill_Unloaded(object sender, RoutedEventArgs e)
        {
            PreviewPaneImage.Source = null;

            RegisterEvent(false);

            if (_popupMenu != null)
            {
                _popupMenu.Close();
                RegisterPopupControls(_popupMenu.Owner, false);
                _popupMenu = null;
            }
        }

        /// <summary>
        /// Inside a LrdFullScreenWindow, shows its preview frame and lifts the size caps on the
        /// image so it can fill the screen.
        /// </summary>
        private void ForStill_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterEvent(true);

            var w = VirtualTreeTools.FindVisualParent<Window>(this);
            var fs = w as LrdFullScreenWindow;
            if (fs != null)
            {
                fs.FullScreenPreviewFrame.Visibility = Visibility.Visible;
                PreviewPaneImage.MaxWidth = double.PositiveInfinity;
                PreviewPaneImage.MaxHeight = double.PositiveInfinity;
            }
        }

        /// <summary>
        /// Hides rather than closes the popup when the bound item changes, so the same popup window
        /// is reused.
        /// </summary>
        private void ForStill_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_popupMenu != null)
            {
                _popupMenu.Hide();
            }
        }
        private void ForStill_MouseMove(object sender, MouseEventArgs e)
        {
            ShowControl();
        }
        private void ForStill_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePopupPosition();
        }

        public void HideControl()
        {
            if (_popupMenu != null)
            {
                _popupMenu.HidePopup(false);
            }
        }
        /// <summary>
        /// Unlike HideControl, this also clears bCanShow on the popup, and CanShowControl sets it
        /// back.
        /// </summary>
        public void HideControl2()
        {
            if (_popupMenu != null)
            {
                _popupMenu.bCanShow = false;
                _popupMenu.HidePopup(true);
            }
        }
        public void CanShowControl()
        {
            if (_popupMenu != null)
            {
                _popupMenu.bCanShow = true;
            }
        }
        /// <summary>
        /// Passed to the popup as its CanHidePopup callback in ShowControl, so the popup may hide
        /// only while the main window's popup is not open.
        /// </summary>
        public bool CanHideControl()
        {
            return !IsShowedPopup();
        }
        /// <summary>
        /// Answers the fullscreen window's CanHideControl query. With no popup created, nothing
        /// blocks hiding, so it returns true.
        /// </summary>
        bool CanHideControl4FullScreen()
        {
            if(_popupMenu!=null)
            {
                return _popupMenu.CanHide();
            }
            return true;
        }

        /// <summary>
        /// Owners that are not a LrdFullScreenWindow are ignored, so calls with a MainWindow owner
        /// do nothing.
        /// </summary>
        void RegisterPopupControls(Window w, bool bRegister)
        {
            LrdFullScreenWindow fsw = w as LrdFullScreenWindow;
            if (fsw == null)
            {
                return;
            }

            if (bRegister)
            {
                fsw.CanHideControl += new LrdFullScreenWindow._CanHideControl(CanHideControl4FullScreen);
                fsw.HideControl += new LrdFullScreenWindow._HideControl(HideControl);
            }
            else
            {
                fsw.CanHideControl -= new LrdFullScreenWindow._CanHideControl(CanHideControl4FullScreen);
                fsw.HideControl -= new LrdFullScreenWindow._HideControl(HideControl);
            }
        }
        /// <summary>
        /// The popup is offered only for an ImageFile whose Offline is explicitly false, whose
        /// media is null and whose mediaType is known. Offline is nullable, and null counts the
        /// same as offline.
        /// </summary>
        Boolean IsEnablePopup()
        {
            ImageFile ifile = this.DataContext as ImageFile;
            if (ifile == null)
            {
                return false;
            }
            if (ifile.Offline == true || ifile.Offline == null)
                return false;

            if (ifile.media != null)
            {
                return false;
            }

            if (ifile.mediaType == LrdImageItem.MediaType.Unknown)
            {
                return false;
            }

            return true;
        }

        //以下IPreviewForXXXインタフェース実装

        public Size CanvasSize
        {
            // Rendered size of the image element, which is 0x0 before layout.
            get
            {
                return new Size(PreviewPaneImage.ActualWidth, PreviewPaneImage.ActualHeight);
            }
        }
        public Size ImageSize
        {
            // Returns an empty Size when no ImageFile is bound or its Guid is null. GetImageSize
            // applies the same rule to any item.
            get
            {
                ImageFile file = this.DataContext as ImageFile;
                if (file == null || file.Guid == null)
                    return new Size();

                return file.sFrameSize;
            }
            // Callers must set this only while an ImageFile is bound, because the assignment
            // dereferences it directly.
            set
            {
                ImageFile ifile = this.DataContext as ImageFile;
                ifile.sFrameSize = value;
            }
        }
        public ImageFile ImageFile
        {
            get
            {
                return this.DataContext as ImageFile;
            }
        }
        public Size GetImageSize(ImageFile ifile)
        {
            if (ifile == null || ifile.Guid == null)
                return new Size();

            return ifile.sFrameSize;
        }
        public FrameworkElement ViewElement
        {
            get
            {
                return this.PreviewPaneImage as FrameworkElement;
            }
        }

        /// <summary>
        /// On first use, the popup's owner is the enclosing window and its content is the
        /// contentMenuButton resource styled with FlatButtonStyle. The main window's input and
        /// command bindings are copied so its shortcuts also apply while the popup has focus.
        /// </summary>
        public void ShowControl()
        {
            try
            {
                if (IsEnablePopup() == false)
                {
                    return;
                }

                Object content;
                if (_popupMenu == null)
                {
                    _popupMenu = new LrdPopup2();
                    _popupMenu.Owner = VirtualTreeTools.FindVisualParent<Window>(this); ;
                    _popupMenu.SizeToContent = SizeToContent.WidthAndHeight;
                    content = TryFindResource("contentMenuButton");
                    (content as Button).Style = FindResource("FlatButtonStyle") as Style;
                    _popupMenu.Content = content;
                    _popupMenu.CanHidePopup += new LrdPopup2._CanHidePopup(CanHideControl);
                    RegisterPopupControls(_popupMenu.Owner, true);

                    MainWindow w = Application.Current.MainWindow as MainWindow;
                    if (w != null)
                    {
                        _popupMenu.InputBindings.AddRange(w.InputBindings);
                        _popupMenu.CommandBindings.AddRange(w.CommandBindings);
                    }
                }

                // The size check comes after creation because it compares the popup's actual size
                // with the page; a popup larger than the page is not shown.
                if (CanShowPopup() == false)
                {
                    return;
                }

                // In fullscreen, auto-hide is turned off and hiding is driven by the fullscreen
                // window through its HideControl event.
                if (_popupMenu.Owner is LrdFullScreenWindow)
                {
                    _popupMenu.AutoHide = false;
                }

                // The owner's active state is read before ShowPopup runs, so the check reflects
                // the state before the popup appeared.
                bool bActivate = _popupMenu.Owner.IsActive;
                UpdatePopupPosition();
                _popupMenu.ShowPopup(1500, 1);
                if (bActivate == false)
                {
                    _popupMenu.Owner.Activate();
                }
            }
            catch (NullReferenceException)
            {
                ;
            }
        }
        /// <summary>
        /// Before the popup has been rendered, its ActualWidth and ActualHeight are 0, so a fresh
        /// popup passes the size test.
        /// </summary>
        bool CanShowPopup()
        {
            if (_popupMenu == null || _popupMenu.ActualWidth > this.ActualWidth || _popupMenu.ActualHeight > this.ActualHeight)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Sizes the popup to its button and moves it to the bottom-right of the screen or page,
        /// then hides it if it no longer fits. It does nothing while no item is bound or no popup
        /// exists.
        /// </summary>
        void UpdatePopupPosition()
        {
            if (this.DataContext != null && _popupMenu != null)
            {
                var button = _popupMenu.Content as Button;
                if (button != null)
                {
                    // Fits the window exactly to the button plus its margins; a 40x30 button with
                    // 5-unit margins gives a 50x40 popup.
                    _popupMenu.SizeToContent = SizeToContent.Manual;
                    _popupMenu.Width = button.ActualWidth + button.Margin.Left + button.Margin.Right;
                    _popupMenu.Height = button.ActualHeight + button.Margin.Top + button.Margin.Bottom;
                }
                if (_popupMenu.Owner != null)
                {
                    if (_popupMenu.Owner is LrdFullScreenWindow)
                    {
                        //select nearly screen
                        System.Windows.Forms.Screen screen = ScreenClass.CurrentScreen(_popupMenu.Owner);
                        // Screen bounds are device pixels, so the owner's Left/Top and the screen
                        // size are divided by DpiX/96, and the popup is inset by 20. For example,
                        // a 2880-wide screen at 144 DPI gives a ratio of 1.5. With the owner at
                        // Left 0 and a popup 50 wide, Left = 1920 - 70 = 1850.
                        System.Drawing.Rectangle rc = screen.Bounds;
                        System.Windows.Interop.WindowInteropHelper mainHandle = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow);
                        System.Drawing.Graphics gg = System.Drawing.Graphics.FromHwnd((IntPtr)mainHandle.Handle);

                        double ratio = 1;
                        if (gg.DpiX != 0)
                        {
                            ratio = gg.DpiX / 96;
                        }
                        _popupMenu.Left = ((LrdFullScreenWindow)_popupMenu.Owner).Left / ratio + rc.Width / ratio - (_popupMenu.Width + 20);
                        _popupMenu.Top = ((LrdFullScreenWindow)_popupMenu.Owner).Top / ratio + rc.Height / ratio - (_popupMenu.Height + 20);
                    }
                    else
                    {
                        // The page's bottom-right corner is converted to screen device pixels and
                        // then back to WPF units with TransformFromDevice, so the popup's
                        // bottom-right touches that corner.
                        Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                        Point lp = this.PointToScreen(new Point(this.ActualWidth, this.ActualHeight));//screen coordinate

                        Point lpin = m.Transform(lp);//screen coordinate but used for wpf

                        _popupMenu.Left = lpin.X - _popupMenu.ActualWidth;
                        _popupMenu.Top = lpin.Y - _popupMenu.ActualHeight;
                    }
                }
                // Re-checked after resizing, so a popup that no longer fits, for example after the
                // page shrinks, is hidden.
                if (CanShowPopup() == false)
                {
                    _popupMenu.Hide();
                }
            }
        }
        /// <summary>
        /// Forwards the clicked button and the bound item to the main window's
        /// SpecifiedContextEvent.
        /// </summary>
        private void PopupMenuButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow w = Application.Current.MainWindow as MainWindow;
            if (w != null)
            {
                ImageFile ifile = this.DataContext as ImageFile;
                w.SpecifiedContextEvent(sender, ifile, false);
            }
        }
        public LrdImageItem.MediaType GetMediaType()
        {
            ImageFile j = this.DataContext as ImageFile;
            if (j != null)
            {
                return j.mediaType;
            }

            // Without an item the page reports Picture.
            return LrdImageItem.MediaType.Picture;
        }

        /// <summary>
        /// Outside a MainWindow or LrdFullScreenWindow, the image is capped to 0x0 so it takes no
        /// space.
        /// </summary>
        private void PreviewPaneImage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Window w = VirtualTreeTools.FindVisualParent<Window>(this);
            var mw = w as MainWindow;
            var fsw = w as LrdFullScreenWindow;
            if (mw == null && fsw == null)
            {
                PreviewPaneImage.MaxWidth = 0;
                PreviewPaneImage.MaxHeight = 0;
            }
        }

        /// <summary>
        /// Two touches whose timestamps differ by no more than the system double-click time count
        /// as a double tap. With a 500 ms setting, touches at 1000 and 1400 trigger it. Resetting
        /// to 0 makes a third touch start a new pair.
        /// </summary>
        private void ForStill_TouchDown(object sender, TouchEventArgs e)
        {
            int nTimestamp = e.Timestamp;
            if (Math.Abs(nTimestamp - touchedTime) <= System.Windows.Forms.SystemInformation.DoubleClickTime)
            {
                MainWindow mw = VirtualTreeTools.FindVisualParent<MainWindow>(this);
                if (mw != null)
                {
                    mw.DoubleClickPreview(this.DataContext);
                }
                touchedTime = 0;
            }
            else
                touchedTime = nTimestamp;
        }


    }
}
