/*
 * A toggle icon with a size caption that stands for one screen. A click passes the control's ID to
 * the selectionScreen callback, and the owner sets the caption and the toggle state through
 * SetScreenText, Check and UnCheck.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Days.ClientApplication
{
    public partial class LrdDisplayIcon : UserControl
    {
        /// <summary>
        /// Set by the owner; while it is null, clicks only toggle the button.
        /// </summary>
        public SelectionScreenHandler selectionScreen;
        private string _ID;

        public LrdDisplayIcon()
        {
            InitializeComponent();
        }

        private void SelectScreen(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            if (button == null) return;
            if (selectionScreen != null) selectionScreen(this.ID);
        }

        public void SetScreenText(string text)
        {
            this.ScreenSizeText.Text = text;
        }
        public void UnCheck()
        {
            this.ScreenIcon.IsChecked = false;
        }
        public void Check()
        {
            this.ScreenIcon.IsChecked = true;
        }
        public string ID
        {
            get { return _ID; }
            set { this._ID = value; }
        }
    }
}
