using System.ComponentModel;

namespace Days.ClientApplication
{
    /// <summary>
    /// One row of the offline restore window: an asset whose file is missing, the file found for it
    /// (newpath, shown shortened as NewPath), whether that file equals the original and whether to restore it.
    /// </summary>
    public class LrdOfflineClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string orignalPath, newPath;
        private bool? offlineConsistency, restore;
        private bool loadingConsistency, loadingPath, loadingRestore;

        public LrdAssetID AssetID { get; set; }
        public string originalpath { get; set; }
        public string newpath { get; set; }
        public bool bExist { get; set; }

        public string OrignalPath { get { return orignalPath; } set { orignalPath = value; Notify("OrignalPath"); } }
        public string NewPath { get { return newPath; } set { newPath = value; Notify("NewPath"); } }
        public bool? OfflineConsistency { get { return offlineConsistency; } set { offlineConsistency = value; Notify("OfflineConsistency"); } }
        public bool? Restore { get { return restore; } set { restore = value; Notify("Restore"); } }
        public bool LoadingConsistency { get { return loadingConsistency; } set { loadingConsistency = value; Notify("LoadingConsistency"); } }
        public bool LoadingPath { get { return loadingPath; } set { loadingPath = value; Notify("LoadingPath"); } }
        public bool LoadingRestore { get { return loadingRestore; } set { loadingRestore = value; Notify("LoadingRestore"); } }

        private void Notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
