using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Days.LrdImageItem
{
    /// <summary>
    /// One item that the views show: an asset of the content database read through its
    /// ILrdAssetReader, or a date header of the timeline. Visibility values are kept as flags so
    /// that the item can be made without WPF.
    /// </summary>
    public class ImageFile : INotifyPropertyChanged, IDisposable
    {
        private static BlockingCollection<ImageFile> offlineQueue;

        private ILrdContentDB db;
        private ILrdAssetReader reader;
        private string fileName;
        private double frameWidth, frameHeight;
        private ReaderWriterLockSlim lockObject = new ReaderWriterLockSlim();
        private BitmapSource normalBitmap;
        private bool hasAlbum, alreadyImport, nonDisplay;
        private bool? check, offline;
        private int favorite;
        private DateTime dtime;

        public event PropertyChangedEventHandler PropertyChanged;

        public ImageFile()
        {
            mediaType = MediaType.Null;
        }

        public ImageFile(LrdAssetID id, ILrdContentDB db) : this(id, DateTime.MinValue, db)
        {
        }

        /// <summary>
        /// Reads name, path, comment, size, favourite, GPS and hidden state, duplicate group, frame rate, type and shooting
        /// date of the asset; a date given here (not MinValue) stands instead of the shooting
        /// date. While the offline thread runs, it then looks whether the file exists.
        /// </summary>
        public ImageFile(LrdAssetID id, DateTime time, ILrdContentDB db)
        {
            // A copy: the callers that list the item dispose their ID (using) once it is built.
            Guid = new LrdAssetID(id.id);
            this.db = db;
            using (ILrdAssetReader reader = db.GetAssetReader(id))
            {
                fileName = reader.GetName();
                FilePath = reader.GetURI();
                Comment = reader.GetComment();
                FileSizeDetail = (long)reader.GetDataSize();
                favorite = reader.GetFavorite();
                HaveGPS = reader.HaveGpsLocation();
                nonDisplay = reader.IsNonDisplay();
                DupGroupID = reader.GetDupGroupID();
                AssetType = reader.GetAssetType();
                using (CtsFraction rate = reader.GetFrameRate())
                {
                    if (rate != null && rate.nDenominator != 0) FrameRate = ((double)rate.nNumerator / rate.nDenominator).ToString("0.##") + "p";
                }
                switch (AssetType)
                {
                    case LrdAssetType.Video: mediaType = MediaType.Movie; break;
                    case LrdAssetType.Image: mediaType = MediaType.Picture; break;
                    case LrdAssetType.AUDIO: mediaType = MediaType.Audio; break;
                    default: mediaType = MediaType.Unknown; break;
                }
                if (time != DateTime.MinValue)
                {
                    dtime = time;
                }
                else
                {
                    dtime = ToDateTime(reader.GetShootDate(true));
                }
            }
            var queue = offlineQueue;
            if (queue != null && !queue.IsAddingCompleted) queue.TryAdd(this);
        }

        public ImageFile(BitmapFrame frame, MediaType type)
        {
            normalBitmap = frame;
            mediaType = type;
        }

        /// <summary>The asset's id; setting it (even to itself) tells the views bound to it, so the still preview loads the asset again.</summary>
        public LrdAssetID Guid { get { return guid; } set { guid = value; Notify("Guid"); } }
        private LrdAssetID guid;
        public LrdAssetType AssetType { get; private set; }
        public MediaType mediaType { get; private set; }

        /// <summary>The media of a device's file that the library does not hold; null for the library's assets.</summary>
        public ILrdMediaAsset media { get; set; }
        public string FilePath { get; private set; }
        public string Comment { get; set; }
        public long FileSizeDetail { get; private set; }
        public int DupGroupID { get; set; }
        public LrdImportLogID ImlogID { get; set; }
        public bool bImport { get; set; }
        public bool bFileSystemDB { get; set; }
        public bool Hidden { get; set; }
        public bool HaveGPS { get; private set; }
        public int ChildrenCount { get; set; }
        public uint ChildrenMaxCount { get; set; }
        public List<string> UserTags { get; set; }
        public string Duration { get; set; }
        public string FrameRate { get; set; }
        /// <summary>The check box state; null when undecided.</summary>
        public bool? checkItem
        {
            get { return check; }
            set { check = value; Notify("checkItem"); }
        }
        /// <summary>The check box state kept while the list is rebuilt.</summary>
        public bool bCheckItem { get; set; }

        /// <summary>The clip name; set to null, it is read again from the asset.</summary>
        public string FileName
        {
            get
            {
                if (fileName == null && Guid != null && db != null) fileName = Read(r => r.GetName());
                return fileName;
            }
            set { fileName = value; Notify("FileName"); }
        }

        /// <summary>The file's extension without the dot.</summary>
        public string Ext
        {
            get { return FilePath == null ? null : Path.GetExtension(new Uri(FilePath).LocalPath).TrimStart('.'); }
        }

        /// <summary>When the asset came into the library (read when a view shows it).</summary>
        public DateTime RegisteredDate
        {
            get { return Guid == null || db == null ? new DateTime() : Read(r => ToDateTime(r.GetImportDate())); }
        }

        /// <summary>The application's media settings (poster frame …), set by the main window at start.</summary>
        public static ILrdMediaApplicationSettings MediaApplicationSettings { get; set; }

        /// <summary>The camera's model, its maker and the creator: the asset's tag in the metadata's category; set to null, read again.</summary>
        public string Model
        {
            get { if (model == null && Guid != null && db != null) model = ReadMetaTag("CtsMetaDataId_324"); return model; }
            set { model = value; Notify("Model"); }
        }

        public string Maker
        {
            get { if (maker == null && Guid != null && db != null) maker = ReadMetaTag("CtsMetaDataId_323"); return maker; }
            set { maker = value; Notify("Maker"); }
        }

        public string Creator
        {
            get { if (creator == null && Guid != null && db != null) creator = ReadMetaTag("CtsMetaDataId_308"); return creator; }
            set { creator = value; Notify("Creator"); }
        }

        private string model, maker, creator;

        private string ReadMetaTag(string category)
        {
            using (ILrdAsset asset = db.GetAsset(Guid))
            using (ILrdTagIDVector ids = asset.GetTagIDs())
            {
                foreach (LrdTagID id in ids)
                {
                    using (ILrdAssetTag tag = db.GetTag(id))
                    {
                        if (tag.GetCategoryName() == category) return tag.GetValue();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>The file's name when it was imported.</summary>
        public string ImportedName
        {
            get { return Guid == null || db == null ? null : Read(r => r.GetImportName()); }
        }

        public Size sFrameSize
        {
            get { return new Size(frameWidth, frameHeight); }
            set { frameWidth = value.Width; frameHeight = value.Height; }
        }

        public DateTime DTime
        {
            get { return dtime; }
            set { dtime = value; Notify("DTime"); }
        }

        /// <summary>True when the asset's file is missing; null until the offline thread looked.</summary>
        public bool? Offline
        {
            get { return offline; }
            set { offline = value; Notify("Offline"); }
        }

        public int MyFavoriteCount
        {
            get { return favorite; }
            set { favorite = value; Notify("MyFavoriteCount"); }
        }

        public Visibility HasAlbum
        {
            get { return hasAlbum ? Visibility.Visible : Visibility.Collapsed; }
            set { hasAlbum = value == Visibility.Visible; Notify("HasAlbum"); }
        }

        public Visibility AlreadyImport
        {
            get { return alreadyImport ? Visibility.Visible : Visibility.Collapsed; }
            set { alreadyImport = value == Visibility.Visible; Notify("AlreadyImport"); }
        }

        /// <summary>The hidden mark: Visible when the asset is a hidden clip, Hidden for a shown one.</summary>
        public Visibility bNonDisplay
        {
            get { return nonDisplay ? Visibility.Visible : Visibility.Hidden; }
            set { nonDisplay = value == Visibility.Visible; Notify("bNonDisplay"); }
        }

        /// <summary>The thumbnail the thumbnail thread made; bound by the item templates.</summary>
        public BitmapSource NormalBitamp
        {
            set { normalBitmap = value; Notify("Image"); }
        }

        public BitmapSource Image
        {
            get { return normalBitmap; }
        }

        public BitmapSource GetBitmapThumbnail()
        {
            return normalBitmap;
        }

        public ReaderWriterLockSlim GetLockObject()
        {
            return lockObject;
        }

        /// <summary>The asset, read again from the database; the caller disposes it.</summary>
        public ILrdAsset GetAsset()
        {
            if (db == null || Guid == null) return null;
            return db.GetAsset(Guid);
        }

        /// <summary>Drops the thumbnail so that the thumbnail thread makes it again.</summary>
        public void ResetBitmapThumbanil(bool notify = false)
        {
            normalBitmap = null;
            if (notify) ThumbNailpathUpdate();
        }

        /// <summary>Tells the views that the thumbnail changed.</summary>
        public void ThumbNailpathUpdate()
        {
            Notify("Image");
        }

        /// <summary>The reader later reads go through; null: a new one from the database each time.</summary>
        public void SetReader(ILrdAssetReader reader)
        {
            this.reader = reader;
        }

        private static DateTime ToDateTime(ILrdAssetTime t)
        {
            using (t)
            {
                return new DateTime(t.GetYear(), t.GetMonth(), t.GetDay(), t.GetHour(), t.GetMinute(), t.GetSecond());
            }
        }

        private T Read<T>(Func<ILrdAssetReader, T> read)
        {
            if (reader != null) return read(reader);
            using (ILrdAssetReader r = db.GetAssetReader(Guid))
            {
                return read(r);
            }
        }

        public void ResetHaveGPS()
        {
            HaveGPS = Read(r => r.HaveGpsLocation());
            Notify("HaveGPS");
        }

        public void ResetGpxLocation()
        {
            ResetHaveGPS();
        }

        public void ClearFavorite()
        {
            favorite = 0;
        }

        public void NotifyFavorite()
        {
            MyFavoriteCount = Read(r => r.GetFavorite());
        }

        public void UpdateDuration()
        {
            Notify("Duration");
        }

        public void UpdateFrameRate()
        {
            Notify("FrameRate");
        }

        /// <summary>A timeline header for the day (or month, year) of the date.</summary>
        public static ImageFile CreateDateTimeHeader(DateTime time, int month = 0, int day = 0)
        {
            var header = new ImageFile();
            header.mediaType = MediaType.Header_Date;
            header.dtime = new DateTime(time.Year, month > 0 ? month : time.Month, day > 0 ? day : time.Day);
            return header;
        }

        /// <summary>
        /// Starts the thread that looks whether the files of the items made from the database
        /// exist and sets their Offline; DisposeOfflineThread ends it.
        /// </summary>
        public static void CreateOfflineThread()
        {
            var queue = offlineQueue = new BlockingCollection<ImageFile>();
            var thread = new Thread(() =>
            {
                foreach (var item in queue.GetConsumingEnumerable())
                {
                    Uri uri;
                    if (Uri.TryCreate(item.FilePath, UriKind.Absolute, out uri) && uri.IsFile)
                        item.Offline = !File.Exists(uri.LocalPath);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public static void DisposeOfflineThread()
        {
            var queue = offlineQueue;
            offlineQueue = null;
            if (queue != null) queue.CompleteAdding();
        }

        /// <summary>The dispose that waitDispose started, null before.</summary>
        public Task Dispose_Task { get; private set; }

        /// <summary>Waits until no thumbnail is being written, then disposes.</summary>
        public Task waitDispose()
        {
            return Dispose_Task = Task.Run(() => Dispose());
        }

        public void Dispose()
        {
            var l = lockObject;
            if (l == null) return;
            l.EnterWriteLock();
            lockObject = null;
            normalBitmap = null;
            l.ExitWriteLock();
            l.Dispose();
        }

        private void Notify(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
