using System.ComponentModel;
using System.IO;
using System.Linq;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;

namespace Days.LrdUtility
{
    /// <summary>
    /// The import bar's figures (the DataContext of MainWindow's TransferGrid): the import folder's
    /// drive (total and used space), the size of the items checked for import and of a bulk import.
    /// </summary>
    public class ImportInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private DriveInfo drive;
        private ulong selectedSize;
        private string bulkItemSize = string.Empty;

        /// <summary>Height of the import bar when it opens.</summary>
        public double ActualHeight { get; set; } = 165;

        /// <summary>The bar's "show the items already imported" toggle.</summary>
        public bool bCheckedToggleImortItem { get; set; }

        public string BulkItemSize
        {
            get { return bulkItemSize; }
            set { bulkItemSize = value; Notify("BulkItemSize"); }
        }

        public ulong BulkItemSizeInt { get; set; }

        public string SelectedItemSize { get { return GetSizeString(selectedSize); } }

        public string FreeSize { get { return GetSizeString(GetTotalSize() - GetUsedSize()); } }

        /// <summary>The import folder (settings, import page) may be on another drive now.</summary>
        public void ChangeDrive()
        {
            var page = LrdGlobalData.GetInstance()[LrdGlobalConst.ImportPage] as ImportPageDlg;
            string folder = page != null ? page.strImportFolder : System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            drive = new DriveInfo(Path.GetPathRoot(folder));
            Notify("FreeSize");
        }

        public ulong GetTotalSize()
        {
            if (drive == null) ChangeDrive();
            return drive.IsReady ? (ulong)drive.TotalSize : 0;
        }

        public ulong GetUsedSize()
        {
            if (drive == null) ChangeDrive();
            return drive.IsReady ? (ulong)(drive.TotalSize - drive.AvailableFreeSpace) : 0;
        }

        public ulong GetSelectedItemSize()
        {
            return selectedSize;
        }

        /// <summary>An item was checked (size &gt; 0) or unchecked (size &lt; 0).</summary>
        public void CalcSelectedItemAdd(long size)
        {
            selectedSize = (ulong)System.Math.Max(0, (long)selectedSize + size);
            Notify("SelectedItemSize");
        }

        public void ClearSelectedItemSize()
        {
            selectedSize = 0;
            Notify("SelectedItemSize");
        }

        public void ClearBulkImportSize()
        {
            BulkItemSizeInt = 0;
            BulkItemSize = string.Empty;
        }

        /// <summary>Counts the items of the list that are checked for import.</summary>
        public void SetList(ref PhotoList list)
        {
            selectedSize = (ulong)list.getArray().Where(p => p.checkItem == true).Sum(p => p.FileSizeDetail);
            Notify("SelectedItemSize");
        }

        public string GetSizeString(ulong size)
        {
            return LrdFileOperation.SizeToString(size);
        }

        /// <summary>
        /// The size of the given assets becomes the selected size; true when they fit on the import
        /// folder's drive.
        /// </summary>
        public bool GetTotalAssetSize(ILrdContentDB db, ILrdAssetIDVector ids)
        {
            ulong size = 0;
            if (db != null)
            {
                foreach (LrdAssetID id in ids)
                {
                    using (ILrdAssetReader reader = db.GetAssetReader(id))
                        size += reader.GetDataSize();
                }
            }
            selectedSize = size;
            Notify("SelectedItemSize");
            return size > 0 && GetUsedSize() + size < GetTotalSize();
        }

        private void Notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// The duplicate bar's figures (the DataContext of MainWindow's DuplicateBarGrid): how many of
    /// the shown duplicates are selected and their size.
    /// </summary>
    public class DupsizeInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int AllCount { get; private set; }
        public int SelectedCount { get; private set; }
        public string SelectedSize { get; private set; } = string.Empty;

        public void ChangeSelectedItem(ILrdContentDB db, ILrdAssetIDVector all, ILrdAssetIDVector selected)
        {
            ulong size = 0;
            foreach (LrdAssetID id in selected)
            {
                using (ILrdAssetReader reader = db.GetAssetReader(id))
                    size += reader.GetDataSize();
            }
            AllCount = all.Count;
            SelectedCount = selected.Count;
            SelectedSize = LrdFileOperation.SizeToString(size);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
