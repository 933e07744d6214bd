using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;

namespace Days.LrdImageItem
{
    /// <summary>
    /// The items a view shows (GD.PL is the main window's list), filled from the content database.
    /// The ...NoNotify members change the list without telling the views; ListUpdate then tells
    /// them once. Workers may change the list too: the views take addlock while they read it.
    /// </summary>
    public class PhotoList : ObservableCollection<ImageFile>
    {
        public readonly object addlock = new object();
        /// <summary>The database the items are read from when a caller names none.</summary>
        private ILrdContentDB db;
        private bool dropFrame;

        /// <summary>current, total while a device's files are read.</summary>
        public event Action<int, int> DeviceReadingProcess;

        public PhotoList()
        {
            BindingOperations.EnableCollectionSynchronization(this, addlock);
        }

        public PhotoList(ILrdContentDB db) : this()
        {
            this.db = db;
        }

        public int CheckCount
        {
            get { lock (addlock) return Items.Count(p => p.checkItem == true); }
        }

        public void baseAdd(ImageFile item)
        {
            lock (addlock) base.Add(item);
        }

        public void baseClear()
        {
            lock (addlock) base.Clear();
        }

        public void AddNoNotify(ImageFile item)
        {
            lock (addlock) Items.Add(item);
        }

        public void NoNotifyClear()
        {
            lock (addlock) Items.Clear();
        }

        /// <summary>Tells the views that the whole list changed.</summary>
        public void ListUpdate()
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void InsertItem(int index, ImageFile item, Dispatcher dispatcher)
        {
            dispatcher.Invoke(new Action(() => { lock (addlock) Insert(Math.Min(index, Count), item); }));
        }

        /// <summary>A copy of the items, safe to walk while the list changes.</summary>
        public ImageFile[] getArray()
        {
            lock (addlock) return Items.ToArray();
        }

        public ImageFile FindItem(ulong id)
        {
            lock (addlock) return Items.FirstOrDefault(p => p.Guid != null && p.Guid.id == id);
        }

        /// <summary>The files (of any list) that have the IDs.</summary>
        public static List<ImageFile> FindItem(IEnumerable<ImageFile> files, IEnumerable<LrdAssetID> ids)
        {
            return Find(files, ids.Select(p => p.id));
        }

        private static List<ImageFile> Find(IEnumerable<ImageFile> files, IEnumerable<ulong> ids)
        {
            var set = new HashSet<ulong>(ids);
            return files.Where(p => p.Guid != null && set.Contains(p.Guid.id)).ToList();
        }

        public ImageFile FindItem(LrdAssetID id)
        {
            return id == null ? null : FindItem(id.id);
        }

        public List<ImageFile> FindItem(IEnumerable<ulong> ids)
        {
            lock (addlock) return Find(Items, ids);
        }

        public List<ImageFile> FindItem(IEnumerable<LrdAssetID> ids)
        {
            lock (addlock) return FindItem(Items, ids);
        }

        /// <summary>Puts the file in the slot (a day of the calendar) and tells the views.</summary>
        public void AddIndex(ImageFile item, int index)
        {
            lock (addlock) this[index] = item;
        }

        /// <summary>As AddIndex without telling the views (ListUpdate does that later).</summary>
        public void AddSIndex(ImageFile item, int index)
        {
            lock (addlock) Items[index] = item;
        }

        /// <summary>Adds the files, giving way to the caller's thread every hundred files.</summary>
        public async Task AddRangeAsync(IEnumerable<ImageFile> files, CancellationToken ct, bool notify)
        {
            int n = 0;
            foreach (var file in files)
            {
                if (ct.IsCancellationRequested) break;
                if (notify) baseAdd(file); else AddNoNotify(file);
                if (++n % 100 == 0) await Task.Yield();
            }
            if (!notify) ListUpdate();
        }

        public bool Remove(LrdAssetID id, out ImageFile removeitem)
        {
            removeitem = FindItem(id);
            return removeitem != null && Remove(removeitem);
        }

        /// <summary>Removes the items of the IDs; with notify false the views are not told.</summary>
        public void Remove(IEnumerable<ulong> ids, bool notify)
        {
            foreach (var item in FindItem(ids))
            {
                lock (addlock)
                {
                    if (notify) base.Remove(item); else Items.Remove(item);
                }
            }
        }

        public void RemoveRange(ILrdAssetIDVector ids)
        {
            if (ids == null) return;
            RemoveRange(FindItem(ids));
        }

        public void RemoveRange(IEnumerable<ImageFile> list)
        {
            foreach (var item in list.ToList())
            {
                lock (addlock) base.Remove(item);
            }
        }

        /// <summary>Removes the items from the list that the view shows.</summary>
        public void RemoveRange<TItem, TList>(IEnumerable<ImageFile> list, ISelectedAssetList<TItem, TList> view, bool animate)
        {
            RemoveRange(list);
        }

        /// <summary>
        /// Inserts the assets at their indexes (as far as the list reaches) when they are not in
        /// the list yet; returns the added items. The items take their media type from the
        /// database, whatever type the caller names.
        /// </summary>
        public List<ImageFile> AddRange<TItem, TList>(IEnumerable<KeyValuePair<int, LrdAssetID>> list, ISelectedAssetList<TItem, TList> view, ILrdContentDB db, MediaType mtype, bool notify)
        {
            var added = new List<ImageFile>();
            foreach (var pair in list.OrderBy(p => p.Key))
            {
                if (FindItem(pair.Value) != null) continue;
                var file = new ImageFile(pair.Value, db ?? this.db);
                lock (addlock)
                {
                    int index = Math.Min(Math.Max(pair.Key, 0), Items.Count);
                    if (notify) base.InsertItem(index, file); else Items.Insert(index, file);
                }
                added.Add(file);
            }
            if (!notify) ListUpdate();
            return added;
        }

        public void SetDropFrame(bool drop, List<ImageFile> viewed = null)
        {
            dropFrame = drop;
            foreach (var item in viewed ?? getArray().ToList())
            {
                item.UpdateDuration();
            }
        }

        public bool GetDropFrame()
        {
            return dropFrame;
        }

        public void NotifyMediaType()
        {
            ListUpdate();
        }

        /// <summary>
        /// Reads the assets on a worker and shows them: the list is emptied (with or without
        /// telling the views) and filled. bSystem marks items of a file-system database,
        /// bFromImportDevice items of a device being imported from.
        /// </summary>
        public Task RefreshAsync(ILrdAssetIDTimeVector ids, CancellationToken ct, ILrdContentDB db, Dispatcher dispatcher, bool bClearNotify, bool bSystem, bool bFromImportDevice)
        {
            return Task.Run(() => Show(Read(ids, ct, db ?? this.db, bSystem, bFromImportDevice), ct, dispatcher, bClearNotify), ct);
        }

        /// <summary>As above, with a date header before the items of each day.</summary>
        public Task RefreshAsync(ILrdAssetIDTimeDayGroupVector groups, CancellationToken ct, ILrdContentDB db, Dispatcher dispatcher, bool bClearNotify, bool bSystem, bool bFromImportDevice)
        {
            return Task.Run(() =>
            {
                var files = new List<ImageFile>();
                foreach (ILrdAssetIDTimeDayGroup group in groups)
                {
                    using (var ids = group.GetAssetIDTimes())
                    {
                        var day = Read(ids, ct, db ?? this.db, bSystem, bFromImportDevice);
                        if (day.Count == 0) continue;
                        files.Add(ImageFile.CreateDateTimeHeader(day[0].DTime));
                        files.AddRange(day);
                    }
                }
                Show(files, ct, dispatcher, bClearNotify);
            }, ct);
        }

        /// <summary>
        /// The items of a device's in-memory database, marked as already imported when the main
        /// database holds their file; reports its reading progress.
        /// </summary>
        public List<ImageFile> RefreshDevice<T>(T list, CancellationToken ct, ILrdContentDB db, ILrdContentDB mainDb, Dispatcher dispatcher)
        {
            var ids = ((IEnumerable<LrdAssetID>)list).ToList();
            var files = new List<ImageFile>();
            foreach (var id in ids)
            {
                if (ct.IsCancellationRequested) break;
                var file = new ImageFile(id, db) { bImport = true };
                if (mainDb != null)
                {
                    using (var creator = mainDb.GetAssetCriteriaCreator())
                    using (var criteria = creator.URI(file.FilePath))
                    {
                        if (mainDb.GetCountOfAsset(criteria) > 0) file.AlreadyImport = System.Windows.Visibility.Visible;
                    }
                }
                files.Add(file);
                if (DeviceReadingProcess != null) DeviceReadingProcess(files.Count, ids.Count);
            }
            return files;
        }

        private static List<ImageFile> Read(ILrdAssetIDTimeVector ids, CancellationToken ct, ILrdContentDB db, bool bSystem, bool bFromImportDevice)
        {
            var files = new List<ImageFile>();
            foreach (ILrdAssetIDTime idTime in ids)
            {
                ct.ThrowIfCancellationRequested();
                files.Add(new ImageFile(idTime.GetAssetID(), db) { bFileSystemDB = bSystem, bImport = bFromImportDevice });
            }
            return files;
        }

        private void Show(List<ImageFile> files, CancellationToken ct, Dispatcher dispatcher, bool bClearNotify)
        {
            dispatcher.Invoke(new Action(() =>
            {
                if (ct.IsCancellationRequested) return;
                if (bClearNotify) baseClear(); else NoNotifyClear();
                foreach (var file in files) AddNoNotify(file);
                ListUpdate();
            }));
        }
    }
}
