/*
 * A draggable question dialog whose buttons close it with one of three outcomes: the first OK
 * button sets DialogResult true, the second sets it true after recording a copy choice, and Close
 * sets it false. After the dialog closes, the caller reads DialogResult and then IsCopy to tell
 * the two accepting buttons apart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdCopyOrRegister.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdCopyOrRegister : Window
    {
        private bool bCopy = false;

        public LrdCopyOrRegister()
        {
            InitializeComponent();
            // Turns the handle of the system question icon into a WPF bitmap, using the whole icon
            // at its own size.
            IconImage.Source = Imaging.CreateBitmapSourceFromHIcon(
            System.Drawing.SystemIcons.Question.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            MouseLeftButtonDown += delegate { DragMove(); };
        }

        void LrdWindow_init(object sender, EventArgs e)
        {
            WindowInteropHelper wih = new WindowInteropHelper(this);
                // wih.Handle でこのウィンドウの HWND が取得できる。
            IntPtr hwnd = wih.Handle;
        }

        private void OKButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OK2ButtonClick(object sender, RoutedEventArgs e)
        {
            // Set before DialogResult, because assigning DialogResult closes a dialog shown with
            // ShowDialog.
            bCopy = true;
            this.DialogResult = true;
        }

        // Close
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public bool IsCopy
        {
            get
            {
                return this.bCopy;
            }
        }
    }
}
