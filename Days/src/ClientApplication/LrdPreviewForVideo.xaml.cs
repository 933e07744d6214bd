/*
 * Shows a video preview of the ImageFile in DataContext inside a WPF Page. When the page loads, it
 * takes the shared player from MainWindow, opens the item's media in it, and shows the playback
 * controls in a floating popup pinned to the bottom edge of the preview. Media opens either
 * directly through the player or, for camera-photo devices in the file-system sidebar, through a
 * queued device-open command whose callbacks feed the player. PlayerNotify marshals open results
 * to the dispatcher, fits the view to the frame's aspect ratio and sets bOpenedPlayer, which
 * ShowControl requires before it shows the popup. Player_Event turns raw window messages into the
 * mouse, double-click, touch and multi-touch delegates that owners attach to. Loaded sets Player,
 * so OpenPlayer does nothing before it; Unloaded and the parent window's Closing detach the player
 * and dispose the control, and Loaded rebuilds it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Tools;
using Days.QueuedCommand;
using System.Collections.Generic;
using static Days.JalveRio.FolderTreeViewModel;


namespace Days.ClientApplication
{
    /// <summary>
    /// Lrd_PreviewForVideo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LrdPreviewForVideo : Page, IDisposable, IPreviewForXXX
    {
        /// <summary>
        /// Returns the current player control, which is null after Dispose until the next Loaded
        /// event creates a new one.
        /// </summary>
        internal LrdPlayerControl GetPlayerControl() { return _playerControl; }

        /// <summary>
        /// Mouse callbacks raised from Player_Event. Points come from GetCursorPos, so they are
        /// screen coordinates, not page-relative ones.
        /// </summary>
        internal delegate void MousePlayserHandler(object sender, Point pt, uint timestamp);
        internal MousePlayserHandler MouseMoveOnPlayer = null;
        internal delegate void _MouseDoubleClick(object sender, Point pt);
        internal _MouseDoubleClick MouseDoubleClickOnPlayer = null;
        internal MousePlayserHandler MouseDownPlayer = null;
        internal MousePlayserHandler MouseXDownPlayer = null;
        internal MousePlayserHandler MouseUpPlayer = null;

        /// <summary>
        /// Single-touch callbacks raised from WM_TOUCH when exactly one touch point is reported;
        /// the point is converted from hundredths of a pixel to pixels.
        /// </summary>
        internal delegate void TouchDownHandler(Point point, uint id, uint time);
        internal TouchDownHandler TouchDown_PreviewForMovie = null;
        internal delegate void TouchMoveHandler(Point point, uint id, uint time);
        internal TouchMoveHandler TouchMove_PreviewForMovie = null;
        internal delegate void TouchUpHandler(Point point, uint id, uint time);
        internal TouchUpHandler TouchUp_PreviewForMovie = null;

        /// <summary>
        /// Multi-touch callback raised when a WM_TOUCH message carries more than one point; the
        /// flag is the OR of the per-point event kinds, keyed by touch id.
        /// </summary>
        internal delegate void MultiTouchHandler(uint flag, Dictionary<uint, Point> gesture);
        internal MultiTouchHandler MultiTouch_Handle = null;

        /// <summary>
        /// Shared global settings store; OpenPlayer and Loaded read the current sidebar, the
        /// play-open queue and the view-page zebra settings from it.
        /// </summary>
        private Days.LrdGlobalDataName.LrdGlobalData GD = (Days.LrdGlobalDataName.LrdGlobalData.GetInstance());
        /// <summary>
        /// Player instance owned by MainWindow, taken in Loaded and released in CleanupPlayer; it
        /// is not disposed here.
        /// </summary>
        private ILrdMediaPlayer Player = null;
        /// <summary>
        /// Playback control shown inside the popup; Dispose nulls it and Loaded recreates it with
        /// the same 10-unit margin.
        /// </summary>
        private LrdPlayerControl _playerControl = new LrdPlayerControl();
		/// <summary>
		/// Floating control window, created lazily in ShowControl and closed in Unloaded.
		/// </summary>
		private Days.JalveRio.LrdPopup2 _popupControl = null;

        #region Dispose Pattern
        ~LrdPreviewForVideo()
        {
            // Finalizer path passes false, so only the disposed flag is set and the managed player
            // control is not touched.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The managed work is done, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        bool disposed = false;
        /// <summary>
        /// Idempotent: the disposed flag makes repeat calls from CleanupPlayer and Unloaded no-ops,
        /// and Loaded resets it after rebuilding the control so a later Dispose runs again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (_playerControl != null)
                    {
                        _playerControl.Dispose();
                        _playerControl = null;
                    }
                }

                disposed = true;
            }
        }
        #endregion

        private Window parentWnd = null;
        /// <summary>
        /// Caches the first Window ancestor in the visual tree; while the page is not yet in a
        /// window the lookup returns null and is retried on the next access.
        /// </summary>
        private Window ParentWindow
        {
            get
            {
                if (parentWnd == null)
                {
                    parentWnd = VirtualTreeTools.FindVisualParent<Window>(this);
                }
                return parentWnd;
            }
        }

        public LrdImageItem.MediaType GetMediaType()
        {
            LrdImageItem.ImageFile _imgfile = this.DataContext as LrdImageItem.ImageFile;
            if (_imgfile != null)
            {
                return _imgfile.mediaType;
            }
            // Picture is returned when the DataContext is not an ImageFile.
            return LrdImageItem.MediaType.Picture;
        }

        public LrdPreviewForVideo()
        {
            InitializeComponent();
            _playerControl.Margin = new Thickness(10);
            this.MediaplyerView.Visibility = Visibility.Hidden;
        }

        private bool bOpenedPlayer = false;
        /// <summary>
        /// Both loading-circle methods always return true; the result carries no status.
        /// </summary>
        public bool StartLoadingCircle()
        {
            LoadingMarker.Begin();
            return true;
        }

        public bool EndLoadingCircle()
        {
            LoadingMarker.Finish();
            return true;
        }

        /// <summary>
        /// check whether popup window is opened or not.
        /// </summary>
        /// <returns>true: opened false: closed</returns>
        public bool IsShowedPopup()
        {
            MainWindow mainwindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainwindow != null && mainwindow.PopupIsOpen())
            {
                return true;
            }
            return false;
        }

        private bool bTouchEvent = false;
        /// <summary>
        /// Subscribes or unsubscribes the same handlers. Removal with a freshly created delegate
        /// works because delegate equality compares target and method. It returns early when there
        /// is no current Application, for example during shutdown.
        /// </summary>
        private void RegisterEvent(bool bregister)
        {
            if (System.Windows.Application.Current == null)
                return;

            MainWindow mainwindow = System.Windows.Application.Current.MainWindow as MainWindow;
			if (mainwindow != null)
			{
				if (bregister)
				{
					mainwindow.LocationChanged += new EventHandler(main_LocationChanged);
				}
				else
				{
					mainwindow.LocationChanged -= new EventHandler(main_LocationChanged);
				}
			}
			if (ParentWindow != null)
			{
				if (bregister)
				{
					ParentWindow.Closing += new System.ComponentModel.CancelEventHandler(parent_Closing);
				}
				else
				{ 
					ParentWindow.Closing -= new System.ComponentModel.CancelEventHandler(parent_Closing);
				}
			}

            if (bregister)
            {
                // Routes player mouse moves into OnMouseMove so the control popup appears when the
                // pointer moves over the video.
                MouseMoveOnPlayer += new MousePlayserHandler(OnMouseMove);
            }
            else
            {
                MouseMoveOnPlayer -= new MousePlayserHandler(OnMouseMove);
            }
        }

        /// <summary>
        /// Detaches the player from the control and the popup-menu handler, drops the Player
        /// reference and disposes this page, which disposes and nulls _playerControl.
        /// </summary>
        private void CleanupPlayer()
        {
            if (_playerControl != null)
            {
                _playerControl.SetPlayer(null, null);
                _playerControl.OpenPopupMenu -= OpenOperationPopup;
            }
            Player = null;
            this.Dispose();
        }

        /// <summary>
        /// The element the IPreviewForXXX interface exposes as the rendered preview surface.
        /// </summary>
        public FrameworkElement ViewElement
        {
            get { return MediaplyerView; }
        }

        /// <summary>
        /// Releases the player as soon as the hosting window starts closing.
        /// </summary>
        private void parent_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CleanupPlayer();
        }

        /// <summary>
        /// Teardown order: unhook window events, stop the spinner, release the player, detach it
        /// from the view, then close the popup and unregister from its owner before the reference
        /// is dropped. The final Dispose is a no-op when CleanupPlayer already ran.
        /// </summary>
        private void ForVideo_unloaded(object sender, RoutedEventArgs e)
        {
            RegisterEvent(false);
            LoadingMarker.Finish();
            CleanupPlayer();

            if (MediaplyerView != null)
            {
                MediaplyerView.SetPlayer(null);
            }

            if (_popupControl != null)
            {
                _popupControl.Close();
                RegisterPopupControls(_popupControl.Owner, false);
                _popupControl = null;
            }

            this.Dispose();
        }

        private void ForVideo_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any NullReferenceException in the steps below ends setup silently at that step,
                // so later wiring such as OpenPlayer may not run.
                RegisterEvent(true);

                MainWindow mainwindow = System.Windows.Application.Current.MainWindow as MainWindow;
                if (mainwindow == null)
                    return;

                // After a previous Unloaded disposed the control, a new one is built and the
                // disposed flag cleared so the Dispose pattern works again.
                if (_playerControl == null)
                {
                    _playerControl = new LrdPlayerControl();
                    _playerControl.Margin = new Thickness(10);
                    disposed = false;
                }

                // The player comes from MainWindow; OpenPlayer returns immediately until this
                // assignment has happened.
                Player = mainwindow.GetPlayerInstance();
				_playerControl.UpdateButtonState(Player.GetState());
				MediaplyerView.SetPlayer(Player);
				// Zebra parameters are applied only when the global view-page settings exist.
				LrdGlobalDataName.ViewPageDlg viewpagedlg = (LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage];
                if (viewpagedlg != null)
                {
                    MediaplyerView.SetZebraParam(
                        viewpagedlg.bShowZebra, viewpagedlg.nZebraUnder, viewpagedlg.nZebraOver,
                        viewpagedlg.clrZebraUnder, viewpagedlg.clrZebraOver);
                }

                if (_playerControl != null)
                {
                    // PlayerNotify receives the player's notifications through the control's
                    // listener.
                    _playerControl.SetPlayer(Player, new LrdPlayerControlEventListener._playerNotify(PlayerNotify));
                    _playerControl.OpenPopupMenu += OpenOperationPopup;
                }

                OpenPlayer();
            }
            catch (NullReferenceException)
            { }
            
        }

        /// <summary>
        /// Reads the display frame size, adjusted by the pixel aspect, before dispatching. The size
        /// and the notification values are passed as arguments to a queued UI-thread action, so the
        /// handler does not read player state later.
        /// </summary>
        private void PlayerNotify(object sender, uint type, int hr)
        {
            Size ImageSize = new Size();
            if (Player != null)
            {
                using (var size = Player.GetFrameSize())
                {
                    using (var ptc = Player.GetPixelAspect())
                    {
                        ImageSize = LrdGUIHelper.GetDisplayFrameSize(size, ptc);
                    }
                }
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<Size, uint, int>((argSize, argType, argHr) =>
            {
                // The popup's owner is used only when it is a full-screen window; otherwise popup
                // is null and the plain HideControl path is used.
                LrdFullScreenWindow popup = (_popupControl != null) ? _popupControl.Owner as LrdFullScreenWindow : null;
                // 다른 곳에서 새로운 비디오 혹은 png일 경우, 화면 사이즈를 키웠다가 줄이거나, 그 반대일 경우
                // hide, show를 잘 처리해 줄 필요가 있음
                switch (argType)
                {
					// Type 0 is an open result. A negative hr, as in the HRESULT convention and as
					// sent by OpendPluginCheck, shows the no-image state in whichever full-screen
					// or main window contains this page, then returns without finishing the
					// spinner or setting bOpenedPlayer.
					case 0:
                        LrdFullScreenWindow fullscreen = VirtualTreeTools.FindVisualParent<LrdFullScreenWindow>(this);
                        if (argHr < 0)
                        {
                            if (fullscreen != null)
                            {
                                fullscreen.SetNoImage();
                            }

                            MainWindow mainwindow = VirtualTreeTools.FindVisualParent<MainWindow>(this);
                            if (mainwindow != null)
                            {
                                mainwindow.SetNoImage();
                            }
                            return;
                        }

                        UpdateImageArea(ImageSize);

                        if (fullscreen != null)
                        {
							// A zero-sized frame falls back to 1920 x 1080 for the full-screen
							// limits; for example, a 3840 x 2160 frame passes its own size
							// instead.
							if (ImageSize.Width != 0 && ImageSize.Height != 0)
							{
								fullscreen.FullScreenMinMaxSize(ImageSize, ImageSize.Width, ImageSize.Height);
							}
							else
							{
								fullscreen.FullScreenMinMaxSize(new Size(1920, 1080), 1920, 1080);
                            }
                            fullscreen.FullScreenCanvasReset(true);
                            fullscreen.FullScreenPreviewFrame.Visibility = Visibility.Visible;
                        }

                        // Marking the player opened is what lets ShowControl show the popup from
                        // here on.
                        LoadingMarker.Finish();
                        bOpenedPlayer = true;

                        if (popup != null)
                        {
                            popup.ShowPopup();
                        }

                        break;
                    // Type 1 hides the controls. The mouse position is recorded so a later mouse
                    // event at the same point does not show them again.
                    case 1:
                        if (popup != null)
                        {
                            popup.HidePopup(true);
                        }
                        else
                        {
                            HideControl();
                        }
                        _ptHideControl = Mouse.GetPosition(this);
                        break;
                }

            }), ImageSize, type, hr);
        }

        /// <summary>
        /// Forwards the control's popup-menu request to MainWindow together with the current
        /// ImageFile, which is null when DataContext is something else.
        /// </summary>
        private void OpenOperationPopup(object sender)
        {
            MainWindow mainwindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainwindow != null)
            {
                LrdImageItem.ImageFile imageFile = this.DataContext as LrdImageItem.ImageFile;
                mainwindow.SpecifiedContextEvent(sender, imageFile);
            }
        }

        public void HideControl()
        {
            HideControl(false);
        }

        /// <summary>
        /// With bForce false the popup decides itself whether to hide; true forces it.
        /// </summary>
        public void HideControl(bool bForce)
        {
			if(_popupControl != null)
			{
				_popupControl.HidePopup(bForce);
			}
        }

		/// <summary>
		/// Blocks the popup from showing again and force-hides it; CanShowControl lifts the block.
		/// </summary>
		public void HideControl2()
		{
			if (_popupControl != null)
			{
				_popupControl.bCanShow = false;
				_popupControl.HidePopup(true);
			}
		}

		public void CanShowControl()
		{
			if (_popupControl != null)
			{
				_popupControl.bCanShow = true;
			}
		}

		/// <summary>
		/// Hooked to the popup's CanHidePopup, so the popup stays up while MainWindow reports its
		/// own popup is open.
		/// </summary>
		public bool CanHideControl()
		{
			// 만약 popup이 실행중인 상황이면, 최소시간을 보장받는 hidepopup을 실행시키지 않고
			// 만약 사용자가 의도적으로 popup을 hide시키면 아마도 popupControl.HidePopup()으로 강제 종료시키게
			if (IsShowedPopup()) return false;
			return true;
		}

		/// <summary>
		/// Used by a full-screen owner; with no popup created there is nothing to keep, so it
		/// reports true.
		/// </summary>
		public bool CanHideControl4FullScreen()
		{
			// 만약 popup이 실행중인 상황이면, 최소시간을 보장받는 hidepopup을 실행시키지 않고
			// 만약 사용자가 의도적으로 popup을 hide시키면 아마도 popupControl.HidePopup()으로 강제 종료시키게

			if (_popupControl == null) return true;
			return _popupControl.CanHide();
		}

		/// <summary>
		/// Only full-screen windows take part; for any other window, or null, nothing is
		/// registered. The full-screen window can then query and hide this page's controls.
		/// </summary>
		private void RegisterPopupControls(Window w, bool bRegister)
        {
			LrdFullScreenWindow fw = w as LrdFullScreenWindow;
			if (fw == null) return;
			if (bRegister)
			{
				fw.CanHideControl += CanHideControl4FullScreen;
				fw.HideControl += HideControl;
			}
			else
			{ 
				fw.CanHideControl -= CanHideControl4FullScreen;
				fw.HideControl -= HideControl;
			}
        }

		/// <summary>
		/// Each guard returns silently: no successful open yet, the page hidden or not laid out, or
		/// a context menu holding keyboard focus.
		/// </summary>
		public void ShowControl()
        {
            if (bOpenedPlayer == false)
                return;

            if (this.IsVisible == false)
                return;
            if (this.ActualWidth <= 0)
                return;

            if (Keyboard.FocusedElement is System.Windows.Controls.ContextMenu)
                return;
			
            if (_popupControl == null)
            {
				// The popup hosts _playerControl as its content, sizes its height to it and starts
				// at zero width; UpdateControlRect sets the real width and position.
				_popupControl = new Days.JalveRio.LrdPopup2();
                _popupControl.SizeToContent = SizeToContent.Height;
                _popupControl.Content = _playerControl;

				_popupControl.Width = 0;
                
				// Setting Owner can throw InvalidOperationException in WPF, for example when the
				// parent window has not been shown. The exception is ignored, and any handler
				// hookups after the failing line are skipped.
				try
                {
                    
                    RegisterPopupControls(ParentWindow, true);
                    _popupControl.Owner = ParentWindow;
                    _popupControl.CanHidePopup += CanHideControl;
                    _popupControl.SizeChanged += PopupControl_SizeChanged;
                }
                catch
                (InvalidOperationException)
                { }
				
			}

			// Under a full-screen owner the popup does not auto-hide; hiding is driven through
			// RegisterPopupControls instead.
			if(_popupControl.Owner is LrdFullScreenWindow)
			{
				_popupControl.AutoHide = false;
			}
            
            // Owner activation is recorded before showing and restored afterward so the owner
            // window keeps focus once the popup appears.
            bool bOwnerActive = _popupControl.Owner != null ? _popupControl.Owner.IsActive : false;
			_popupControl.ShowPopup(1500, 1.0);
            UpdateControlRect();
            if (bOwnerActive && _popupControl.Owner != null)
            {
                _popupControl.Owner.Activate();
            }
        }
    


        private void PopupControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateControlRect();
        }

        /// <summary>
        /// Places the popup along the bottom edge of the preview area. In full screen it spans the
        /// whole monitor; otherwise it spans this page. NullReferenceException, for example when
        /// the page has no PresentationSource, leaves the popup where it was.
        /// </summary>
        private void UpdateControlRect()
        {
			if (_popupControl != null)
            { 
                try
                {   
                    LrdFullScreenWindow FullScreen = VirtualTreeTools.FindVisualParent<LrdFullScreenWindow>(this);
                    if (FullScreen != null)
                    {
                        // 멀티모니터의 문제로 인해, FullScreen에서 실제 보여질 모니터를 알아냄
                        System.Windows.Forms.Screen s = ScreenClass.CurrentScreen(FullScreen.StartPos);
                        // Screen bounds are in physical pixels; the DPI read from the main
                        // window's handle converts them to WPF units.
                        System.Drawing.Rectangle r = s.Bounds;

                        // DPI 변경 확인 및 변경
                        WindowInteropHelper helper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
                        System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(helper.Handle);
                        double scalingFactor = 1.0;

                        if (g.DpiX != 0)
                        {
                            // Example: DpiX 144 gives a factor of 1.5, so a 1920 x 1080 monitor
                            // yields width 1280, and Top is FullScreen.Top / 1.5 + 720 minus the
                            // popup height.
                            scalingFactor = g.DpiX / 96.0;
                        }
                        
                        _popupControl.Left = FullScreen.Left / scalingFactor;
                        _popupControl.Top = FullScreen.Top / scalingFactor + r.Height / scalingFactor - _popupControl.ActualHeight;
                        _popupControl.Width = r.Width / scalingFactor;
                    }
                    else
                    {
                        // The page's bottom-left corner is mapped to screen pixels and then
                        // converted by TransformFromDevice into device-independent units. The
                        // popup's own height is subtracted so it sits inside the page's bottom
                        // edge.
                        Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                        Point ptToScreen = this.PointToScreen(new Point(0, this.ActualHeight));
                        Point ptDevice = m.Transform(ptToScreen);
                        _popupControl.Left = ptDevice.X;
                        _popupControl.Top = ptDevice.Y - _popupControl.ActualHeight;
                        _popupControl.Width = this.ActualWidth;
                    }

                }
                catch(NullReferenceException)
                { }
			}
        }
        
        /// <summary>
        /// Keeps the popup pinned to the preview when the main window moves.
        /// </summary>
        private void main_LocationChanged(object sender, EventArgs e)
        {
            UpdateControlRect();
        }
        /// <summary>
        /// A size change repositions the popup and refits the video view.
        /// </summary>
        private void ForVideo_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            UpdateControlRect();
            UpdateMediaplayerViewRect();
        }

        private Point _ptHideControl = new Point();
        /// <summary>
        /// Shows the controls only when the pointer has actually moved since the last recorded
        /// point, including the point stored when PlayerNotify hid them.
        /// </summary>
        private void ForVideo_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point pt = e.GetPosition(this);
            if (_ptHideControl != pt)
            {
                ShowControl();
            }
            _ptHideControl = pt;
        }

        /// <summary>
        /// Same check as ForVideo_MouseMove for moves reported by the player window; these points
        /// are screen coordinates, while the page handler stores page-relative ones in the same
        /// field.
        /// </summary>
        private void OnMouseMove(object sender, Point pt, uint timestamp)
        {
            if (_ptHideControl != pt)
            {
                ShowControl();
            }
            _ptHideControl = pt;
        }

        /// <summary>
        /// Rendered size of the video view; it is 0 x 0 before layout.
        /// </summary>
        public Size CanvasSize
        {
            get
            {
                return (new Size(MediaplyerView.ActualWidth, MediaplyerView.ActualHeight));
            }
        }

        /// <summary>
        /// Fits the view inside PreviewGrid while keeping the frame's aspect ratio. Example: a 1920
        /// x 1080 frame (ratio about 1.78) in a 1000 x 800 grid (ratio 1.25) gives 1000 x 562.5. In
        /// a 2000 x 800 grid (ratio 2.5) it gives about 1422 x 800. It does nothing until a
        /// positive ImageSize is known.
        /// </summary>
        private void UpdateMediaplayerViewRect()
        {
			if (MediaplyerView == null || ImageSize.Width <= 0 || ImageSize.Height <= 0)
                return;

            double imageRatio = ImageSize.Width / ImageSize.Height;
            double parentRatio = PreviewGrid.ActualWidth / PreviewGrid.ActualHeight;
            if (parentRatio > imageRatio)
            {
                MediaplyerView.Width = PreviewGrid.ActualHeight * imageRatio;
                MediaplyerView.Height = PreviewGrid.ActualHeight;
            }
            else
            {
                MediaplyerView.Width = PreviewGrid.ActualWidth;
                MediaplyerView.Height = PreviewGrid.ActualWidth / imageRatio;
            }

            // The constructor hides the view, so it first becomes visible once a real frame size
            // has been fitted.
            if (MediaplyerView.Visibility != Visibility.Visible)
            {
                MediaplyerView.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Zero or negative sizes are ignored so the previous fit stays. Inside MainWindow the view
        /// is also capped at the frame size, so a 640 x 480 frame is never stretched larger than
        /// 640 x 480.
        /// </summary>
        private void UpdateImageArea(Size size)
        {
            if (size.Width <= 0 || size.Height <= 0)
                return;

            ImageSize = size;

            if (ParentWindow is MainWindow)
            {
                MediaplyerView.MaxWidth = size.Width;
                MediaplyerView.MaxHeight = size.Height;
            }
            UpdateMediaplayerViewRect();
        }

        private Size _ImageSize = new Size();
        public Size ImageSize
        {
            get { return _ImageSize; }
            set { _ImageSize = value; }
        }

        public LrdImageItem.ImageFile ImageFile
        {
            get { return DataContext as LrdImageItem.ImageFile; }
        }

        /// <summary>
        /// Opens the new item, then clears ImageSize so the view is not refitted to the old frame
        /// before the new open result arrives.
        /// </summary>
        private void ForVideo_DataContextChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            OpenPlayer();
            ImageSize = new Size();
        }

        /// <summary>
        /// Hiding force-closes the control popup; becoming visible reopens the current item in the
        /// player.
        /// </summary>
        private void ForVideo_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible == false)
            {
                HideControl(true);
            }
            else
            {
                OpenPlayer();
            }
        }

        /// <summary>
        /// Stop is called only when the player is not already stopped.
        /// </summary>
        public void StopPlayer()
        {
            if (Player != null && Player.GetState() != LrdMediaPlayerState.Stop)
                Player.Stop();
        }

        /// <summary>
        /// Needs Player (set in Loaded) and an ImageFile with a Guid. It clears bOpenedPlayer and
        /// hides the controls, so ShowControl stays blocked until PlayerNotify reports a successful
        /// open. The spinner started here is finished by PlayerNotify or by the catch blocks.
        /// </summary>
        internal void OpenPlayer(bool bForce = false)
        {
            if (Player == null)
                return;


            LrdImageItem.ImageFile asset = DataContext as LrdImageItem.ImageFile;
            if (asset == null || asset.Guid == null)
            {
                return;
            }

            bOpenedPlayer = false;
            HideControl();

            LoadingMarker.Begin();
            LrdMediaPlayerOpenFlag flag = LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagNull;
            if (bForce) flag |= LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagForceStart; // 개발자가 강제 구동 강제 옵션 요청 시 

            try
            {
                bool bDeviceOpen = false;
                // Camera-photo devices selected in the file-system sidebar are not opened
                // directly. Any cancellable pending open in the shared queue is cancelled, and a
                // device open command is queued whose UIBegin and UIEnd callbacks report back
                // here.
                if ((LrdCurrentSideBar)LrdGlobalData.GetInstance()[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem)
                {
                    MainWindow mainwindow = System.Windows.Application.Current.MainWindow as MainWindow;
                    TreeNode currentNode = mainwindow.Sidebinding.treeview.Tree.SelectedItem as TreeNode;
                    if (currentNode == null)
                        return;

                    if (currentNode.GetDeviceMediaType() == LrdMediaDeviceType.kLrdMediaDeviceType_CameraPhoto)
                    {
                        LrdOperationTask operationtask = (GD[LrdGlobalConst.PlayOpenQueue]) as LrdOperationTask;
                        if (operationtask.CanCancel())
                        {
                            operationtask.Cancel();
                        }

                        LrddDevicePlayerOpenCommand _LrdDevicePlayerOpenCommand = new LrddDevicePlayerOpenCommand(bForce, currentNode, null);
                        _LrdDevicePlayerOpenCommand.UIEnd += OpendPlugin;
                        _LrdDevicePlayerOpenCommand.UIBegin += OpendPluginCheck;
                        operationtask.addOperation(_LrdDevicePlayerOpenCommand, asset.GetAsset().GetURI());
                        bDeviceOpen = true;
                    }
                }

                // Direct path: the control's menu visibility depends on whether the item already
                // carries media. A prebuilt media asset is opened as is; otherwise media is
                // created from the asset and disposed once Open returns.
                if (!bDeviceOpen)
                {
                    if (_playerControl == null)
                        return;
                    _playerControl.VisibleUnVisibleMenu(asset.media == null ? true : false);
                    _playerControl.ResetPlayer();

                    if (asset.media != null)
                    {
                        ILrdMediaAsset mediaAsset = asset.media;

                        if (mediaAsset == null)
                            return;

                        Player.Open(mediaAsset, (uint)flag);
                    }
                    else
                    {
                        ILrdAsset lrdasset = asset.GetAsset();
                        if (lrdasset == null)
                            return;
                        using (ILrdMedia media = DaysCore.CreateMedia(lrdasset))
                        {
                            Player.Open(media, (uint)flag);
                        }
                    }
                }
            }
            catch(NullReferenceException)
            {
                LoadingMarker.Finish();
            }
            catch (ILrdCoreException)
            {
                LoadingMarker.Finish();
            }
            
        }

        /// <summary>
        /// Queue callback after a device open. It expects a Tuple whose first item is the media
        /// asset and whose second item is a boxed bool force flag. The asset is disposed in finally
        /// whether Open succeeds, throws a core exception or is skipped because Player is null.
        /// </summary>
        protected void OpendPlugin(object obj, EventArgs e)
        {
            ILrdMediaAsset asset = null;
            try
            {
                Tuple<ILrdMediaAsset, object> args = obj as Tuple<ILrdMediaAsset, object>;
                asset = args.Item1;
                if (asset == null) return;
                LrdMediaPlayerOpenFlag flag = LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagNull;
                if ((bool)args.Item2) flag |= LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagForceStart; // 개발자가 강제 구동 강제 옵션 요청 시 
                Player?.Open(asset, (uint)flag);
            }
            catch (ILrdCoreException)
            { }
            finally
            {
                asset?.Dispose();
            }
        }

        /// <summary>
        /// A null result at the start of the device open is reported as a failed open through
        /// PlayerNotify with hr -1, which shows the no-image state.
        /// </summary>
        protected void OpendPluginCheck(object obj, EventArgs e)
        {
            if (obj == null)
            {
                PlayerNotify(null, 0, -1);
            }
        }

        /// <summary>
        /// Translates window messages from the native player into the page's callback delegates.
        /// </summary>
        private void Player_Event(object sender, DaysCoreDotNet.LrdPlayerEventArgs e)
        {
            switch (e.msg)
            {
                case NativeMethods.WM_MOUSEMOVE:
                    // 플레이어를 누르고 있는 도중에 위치에 따른 맟줌 관련 메시지가 Player로부터 옴.
                    if (MouseMoveOnPlayer != null)
                    {
                        POINT pt;
                        NativeMethods.GetCursorPos(out pt);

                        Point pt2 = new Point(pt.X, pt.Y);
                        // Moves are forwarded only when the cursor position changed. The timestamp
                        // is the milliseconds component of the current time, so it runs from 0 to
                        // 999 and wraps each second.
                        if (_ptPrevMouse != pt2)
                        {
                            int timestamp = new TimeSpan(DateTime.Now.Ticks).Milliseconds;
                            MouseMoveOnPlayer(sender, pt2, (uint)timestamp);
                            _ptPrevMouse = pt2;
                        }
                    }
                    Mouse.SetCursor(Cursors.Arrow);
                    break;

                case NativeMethods.WM_LBUTTONDOWN:
                case NativeMethods.WM_RBUTTONDOWN:
                    // WM_TOUCH sets bTouchEvent. The next button message is consumed and clears
                    // it, so the mouse message that follows a touch is not handled again as a
                    // click.
                    if (bTouchEvent)
                    {
                        bTouchEvent = false;
                        break;
                    }
                    // 플레이어의 owner(PreviewControl)로 부터 정지 명령을 요청함.
                    // 현재 플레이어는 재생 중이므로, 정지 처리
                    if (MouseDownPlayer != null)
                    {
                        POINT pt;
                        NativeMethods.GetCursorPos(out pt);

                        Point pt2 = new Point(pt.X, pt.Y);
                        int timestamp = new TimeSpan(DateTime.Now.Ticks).Milliseconds;
                        MouseDownPlayer(sender, pt2, (uint)timestamp);
                        _ptPrevMouse = pt2;
                    }
                    break;

                case NativeMethods.WM_LBUTTONUP:
                case NativeMethods.WM_RBUTTONUP:
                    if (bTouchEvent)
                    {
                        bTouchEvent = false;
                        break;
                    }

                    // 플레이어의 owner(PreviewControl)로 부터 정지 명령을 요청함.
                    // 현재 플레이어는 재생 중이므로, 정지 처리
                    if (MouseUpPlayer != null)
                    {
                        POINT pt;
                        NativeMethods.GetCursorPos(out pt);

                        Point pt2 = new Point(pt.X, pt.Y);
                        int timestamp = new TimeSpan(DateTime.Now.Ticks).Milliseconds;
                        MouseUpPlayer(sender, pt2, (uint)timestamp);
                        // Resetting the previous point to (0, 0) makes the next move at any other
                        // position count as a change.
                        _ptPrevMouse = new Point();
                    }

                    break;

                case NativeMethods.WM_XBUTTONDOWN:
                    if (MouseXDownPlayer != null)
                    {
                        // X-button presses carry no position or timestamp, only an empty point and
                        // 0.
                        MouseXDownPlayer(null, new Point(), 0);
                    }

                    break;

                case NativeMethods.WM_LBUTTONDBLCLK:
				{
					MainWindow mainwindow = VirtualTreeTools.FindVisualParent<MainWindow>(this);
					// After a touch the flag swallows a double-click only when the page is not
					// inside MainWindow; inside MainWindow the double-click still opens the
					// preview and leaves the flag set.
					if (bTouchEvent && mainwindow == null)
					{
						bTouchEvent = false;
						break;
					}
					if (mainwindow != null)
					{
						mainwindow.DoubleClickPreview(DataContext);
					}

					if (MouseDoubleClickOnPlayer != null)
					{
						POINT pt;
						NativeMethods.GetCursorPos(out pt);

						Point pt2 = new Point(pt.X, pt.Y);
						MouseDoubleClickOnPlayer(sender, pt2);
					}
                }
                    break;

                case NativeMethods.WM_TOUCH:
                {   
                    bTouchEvent = true;
                    // Per Win32, the low word of wParam is the number of touch points and lParam
                    // is the touch-input handle read by GetTouchInputInfo.
                    int inputCount = (int)(e.wParam & 0xffff);
                    LrdNative.TOUCHINPUT[] touchInput = new LrdNative.TOUCHINPUT[inputCount];
                    int touchInputSize = Marshal.SizeOf(typeof(LrdNative.TOUCHINPUT));

                    LrdNative.GetTouchInputInfo(new IntPtr((long)e.lParam), inputCount, touchInput, touchInputSize);

                    if (inputCount == 1)
                    {
                        LrdNative.TOUCHINPUT ti = touchInput[0];

                        if ((ti.dwFlags & NativeMethods.TOUCHEVENTF_DOWN) == NativeMethods.TOUCHEVENTF_DOWN)
                        {
                            // TOUCHINPUT coordinates are in hundredths of a screen pixel, so
                            // dividing by 100 gives pixels. Down is checked before move and move
                            // before up, so only one callback fires per message.
                            TouchDown_PreviewForMovie?.Invoke(new Point(ti.x / 100, ti.y / 100), ti.dwID, ti.dwTime);
                        }
                        else if ((ti.dwFlags & NativeMethods.TOUCHEVENTF_MOVE) == NativeMethods.TOUCHEVENTF_MOVE)
                        {
                            TouchMove_PreviewForMovie?.Invoke(new Point(ti.x / 100, ti.y / 100), ti.dwID, ti.dwTime);
                        }
                        else if ((ti.dwFlags & NativeMethods.TOUCHEVENTF_UP) == NativeMethods.TOUCHEVENTF_UP)
                        {
                            TouchUp_PreviewForMovie?.Invoke(new Point(ti.x / 100, ti.y / 100), ti.dwID, ti.dwTime);
                        }
                    }
                    else if (inputCount > 1)
                    {
                        // Only the first entry per touch id is kept. The flags are ORed across
                        // points, so one call can carry several kinds, for example DOWN | MOVE
                        // when one finger lands while another moves.
                        Dictionary<uint, Point> gestures = new Dictionary<uint, Point>();
                        uint flags = 0;

                        foreach (LrdNative.TOUCHINPUT ti in touchInput)
                        {
                            if (!gestures.ContainsKey(ti.dwID))
                            {
                                gestures.Add(ti.dwID, new Point(ti.x / 100, ti.y / 100));
                                if ((ti.dwFlags & NativeMethods.TOUCHEVENTF_DOWN) == NativeMethods.TOUCHEVENTF_DOWN)
                                {
                                    flags |= NativeMethods.TOUCHEVENTF_DOWN;
                                }
                                else if ((ti.dwFlags & NativeMethods.TOUCHEVENTF_MOVE) == NativeMethods.TOUCHEVENTF_MOVE)
                                {
                                    flags |= NativeMethods.TOUCHEVENTF_MOVE;
                                }
                                else if ((ti.dwFlags & NativeMethods.TOUCHEVENTF_UP) == NativeMethods.TOUCHEVENTF_UP)
                                {
                                    flags |= NativeMethods.TOUCHEVENTF_UP;
                                }
                            }
                        }
                        MultiTouch_Handle?.Invoke(flags, gestures);
                    }

                }
                    break;
            }
            return;
        }

        private Point _ptPrevMouse = new Point();

        /// <summary>
        /// Forwards the volume to the current player control.
        /// </summary>
        internal void SetVolumeValue(float value)
        {
            _playerControl.SetVolumeValue(value);
        }
	}

}
