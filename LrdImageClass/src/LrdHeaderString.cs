using System.ComponentModel;
using System.Windows;

namespace Days.LrdImageItem
{
    /// <summary>
    /// The header of a detail-view column: its name and the up/down arrow of the sort order.
    /// </summary>
    public class LrdHeaderString : INotifyPropertyChanged
    {
        private string headerName;
        /// <summary>
        /// Both arrows start Collapsed, so no column shows a sort order until one is set.
        /// </summary>
        private Visibility upVisible = Visibility.Collapsed;
        private Visibility downVisible = Visibility.Collapsed;

        public event PropertyChangedEventHandler PropertyChanged;

        public string HeaderName
        {
            get { return headerName; }
            set { headerName = value; Notify("HeaderName"); }
        }

        public Visibility UpVisible
        {
            get { return upVisible; }
            set { upVisible = value; Notify("UpVisible"); }
        }

        public Visibility DownVisible
        {
            get { return downVisible; }
            set { downVisible = value; Notify("DownVisible"); }
        }

        /// <summary>
        /// Raised on the thread that sets the property.
        /// </summary>
        private void Notify(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
