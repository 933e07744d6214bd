using System;
using System.Windows;
using System.Windows.Threading;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /// <summary>
    /// The preview shown over a whole screen. The preview page sits in FullScreenPreviewFrame, fitted
    /// to the screen with the frame's aspect; its control bar (a window this one owns) hides when the
    /// mouse rests, if the preview allows it.
    /// </summary>
    public partial class LrdFullScreenWindow : Window
    {
        public delegate bool _CanHideControl();
        public delegate void _HideControl();
        public delegate void SetNoImageHandler();
        public delegate void SetNumberOfAssetHandler(uint Flag);

        public _CanHideControl CanHideControl;
        public _HideControl HideControl;
        public SetNoImageHandler SetNoImage;
        public SetNumberOfAssetHandler SetNumberOfAsset;

        /// <summary>Whether the main window's browser lies under this window (set by the main window).</summary>
        public bool IsAboveBrowser { get; set; }
        /// <summary>The top-left corner of the screen the window covers.</summary>
        public POINT StartPos { get; set; }
        /// <summary>The size of that screen.</summary>
        public Size WindowSize { get; set; }

        private Size frameSize;
        private readonly DispatcherTimer hideTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public LrdFullScreenWindow()
        {
            InitializeComponent();
            hideTimer.Tick += (s, e) => HidePopup(false);
            DataContextChanged += (s, e) => FullScreenPreviewFrame_LoadCompleted(s, null);
        }

        /// <summary>The page in the frame takes the window's item: a frame does not hand its DataContext on.</summary>
        private void FullScreenPreviewFrame_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            FrameworkElement page = FullScreenPreviewFrame.Content as FrameworkElement;
            if (page != null)
                page.DataContext = DataContext;
        }

        /// <summary>Fits a frame of width by height to the screen; size is the frame's display size.</summary>
        public void FullScreenMinMaxSize(Size size, double width, double height)
        {
            frameSize = new Size(width, height);
            UpdateMinMaxValue(new Size());
        }

        /// <summary>Fits the frame again to the given screen size (an empty size keeps the screen).</summary>
        public void UpdateMinMaxValue(Size screen)
        {
            if (!screen.IsEmpty && screen.Width > 0 && screen.Height > 0)
                WindowSize = screen;
            if (frameSize.Width <= 0 || frameSize.Height <= 0)
                return;
            double scale = Math.Min(WindowSize.Width / frameSize.Width, WindowSize.Height / frameSize.Height);
            FullScreenPreviewFrame.Width = frameSize.Width * scale;
            FullScreenPreviewFrame.Height = frameSize.Height * scale;
        }

        /// <summary>Puts the preview back in the middle of the screen; center false lets it fill the screen.</summary>
        public void FullScreenCanvasReset(bool center)
        {
            FullScreenPreviewFrame.HorizontalAlignment = center ? HorizontalAlignment.Center : HorizontalAlignment.Stretch;
            FullScreenPreviewFrame.VerticalAlignment = center ? VerticalAlignment.Center : VerticalAlignment.Stretch;
        }

        /// <summary>Shows the control bar and starts waiting for the mouse to rest.</summary>
        public void ShowPopup()
        {
            foreach (Window w in OwnedWindows)
                w.Visibility = Visibility.Visible;
            hideTimer.Stop();
            hideTimer.Start();
        }

        /// <summary>Hides the control bar: always when forced, else when the preview allows it.</summary>
        public void HidePopup(bool force)
        {
            hideTimer.Stop();
            if (!force && CanHideControl != null && !CanHideControl())
                return;
            foreach (Window w in OwnedWindows)
                w.Visibility = Visibility.Hidden;
            HideControl?.Invoke();
        }

        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ShowPopup();
        }
    }
}
