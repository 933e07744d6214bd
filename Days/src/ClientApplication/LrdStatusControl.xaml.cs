using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Days.ClientApplication
{
    /// <summary>
    /// The small window that shows an upload or copy under way: the service or job, the file and its
    /// thumbnail, the bytes done of the file's size, and a cancel button.
    /// </summary>
    public partial class LrdStatusControl : Window
    {
        public delegate void CancelHandler(object sender, RoutedEventArgs e);
        public event CancelHandler CancelClicked;

        private double total, current;

        public LrdStatusControl()
        {
            InitializeComponent();
        }

        /// <summary>The assets still to upload, the first being the one under way.</summary>
        public List<LrdAssetID> AssetIDs { get; set; }
        /// <summary>The uploader's name and setting ID under which an asset keeps its upload reply.</summary>
        public string UploaderName { get; set; }
        public string SettingName { get; set; }
        /// <summary>The tag that uploaded assets get: the service's name.</summary>
        public string TagName { get; private set; }

        public string TitleDesc { set { TitleText.Text = value; TagName = value; } }
        public string Description { set { DescriptionText.Text = value; } }
        public ImageSource Thumbanil { set { UpThumbanil.Source = value; } }
        public string Progress { set { ProgressText.Text = value; } }

        public double SetTotalCount { set { total = value; Update(); } }
        public double SetCurrentCount { set { current = value; Update(); } }

        private void Update()
        {
            ProgressBar.Value = total > 0 ? current / total * 100 : 0;
        }

        private bool ending;

        /// <summary>The job's own close (the upload's or copy's end, the copy's cancel) ends the window.</summary>
        public new void Close()
        {
            ending = true;
            base.Close();
        }

        /// <summary>The user's close (the title bar's x) only hides the window, so the tray's Open status
        /// (UploaderClass.Open, GarsavelFileCopyClass.Open) can show it again while the job runs.</summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!ending)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, e);
        }
    }
}
