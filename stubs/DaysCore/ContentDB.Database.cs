// Stand-in for the native core: the content database object itself (see ContentDB.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Days.LrdConstant;
using LrdCoreDotNet;
using Filter = ILrdContentDB.AssetStateFilter;

internal partial class DaysCorePINVOKE {

  internal class ContentDB {
    static readonly Dictionary<string, ContentDB> opened = new Dictionary<string, ContentDB>(StringComparer.OrdinalIgnoreCase);

    /// <summary>The database of a file path; opening a path again gives the same database.</summary>
    internal static ContentDB Open(string path) {
      lock (opened) {
        ContentDB db;
        if (!opened.TryGetValue(path ?? "", out db)) opened[path ?? ""] = db = new ContentDB { path = path };
        return db;
      }
    }

    public string path, software = "", version = "8.3.0.320";
    bool inMemory;
    ulong lastId;
    public readonly SortedDictionary<ulong, Asset> assets = new SortedDictionary<ulong, Asset>();
    public readonly List<Album> albums = new List<Album>();
    public readonly List<Tag> tags = new List<Tag>();
    public readonly List<SmartCatalog> catalogs = new List<SmartCatalog>();
    public readonly List<ImportLog> logs = new List<ImportLog>();
    public readonly List<Listener> listeners = new List<Listener>();

    internal ulong NewId() { lock (this) return ++lastId; }

    internal T Find<T>(List<T> list, ulong id) where T : Item {
      lock (this) return list.FirstOrDefault(o => o.id == id);
    }

    // Registration, for the register and import engines of the stand-in.

    internal Asset Register(string path, ulong importLog) {
      var a = new Asset { db = this, id = NewId(), path = path, name = Path.GetFileName(path), importLog = importLog, type = TypeOf(path) };
      Read(a);
      lock (this) assets[a.id] = a;
      Changed(importLog != 0 ? AssetChangeType.kLrsdMACTAssetImported : AssetChangeType.kLrsdMACTAssetCreated, a.id);
      return a;
    }

    /// <summary>Reads the size and dates of the asset's file (again).</summary>
    internal static void Read(Asset a) {
      var fi = new System.IO.FileInfo(a.path);
      if (fi.Exists) { a.size = (ulong)fi.Length; a.shoot = a.lastWrite = fi.LastWriteTime; }
    }

    /// <summary>The asset registered with this file, or null.</summary>
    internal Asset FindAsset(string path) {
      lock (this) return assets.Values.FirstOrDefault(a => string.Equals(a.path, path, StringComparison.OrdinalIgnoreCase));
    }

    // Still sequences: the stills leave the list for the one asset that stands for them, and come back when it is cancelled.

    internal Asset AddSequence(IEnumerable<ulong> ids) {
      Asset seq;
      lock (this) {
        var stills = ids.Where(assets.ContainsKey).Select(i => assets[i]).OrderBy(a => a.shoot).ThenBy(a => a.id).ToList();
        Asset first = stills[0];
        seq = new Asset { db = this, id = NewId(), path = first.path, name = first.name, type = LrdAssetType.Video, clip = LrdClipType.ClipType_Still_Sequence,
          shoot = first.shoot, lastWrite = first.lastWrite, size = (ulong)stills.Sum(a => (decimal)a.size), cx = first.cx, cy = first.cy, stills = stills };
        seq.rate.num = Media.FrameRate;   // a new sequence plays at the media layer's rate until the properties pane sets another
        foreach (Asset a in stills) assets.Remove(a.id);
        assets[seq.id] = seq;
      }
      Changed(AssetChangeType.kLrsdMACTAssetDeleted, seq.stills.Select(a => a.id).ToArray());
      Changed(AssetChangeType.kLrsdMACTAssetCreated, seq.id);
      return seq;
    }

    internal List<Asset> CancelSequence(Id id) {
      Asset seq = GetAsset(id);
      lock (this) {
        assets.Remove(seq.id);
        foreach (Asset a in seq.stills) assets[a.id] = a;
      }
      Changed(AssetChangeType.kLrsdMACTAssetDeleted, seq.id);
      Changed(AssetChangeType.kLrsdMACTAssetCreated, seq.stills.Select(a => a.id).ToArray());
      return seq.stills;
    }

    /// <summary>The asset type of a file by its extension, as the media layer knows it (MediaFiles.cs).</summary>
    internal static LrdAssetType TypeOf(string path) {
      string ext = Path.GetExtension(path).ToLowerInvariant();
      return Has(stillExtensions, ext) ? LrdAssetType.Image : Has(audioExtensions, ext) ? LrdAssetType.AUDIO : LrdAssetType.Video;
    }

    internal ImportLog CreateImportLog(string name, string format, string destination, ILrdImportLog.LrdImportLogProcessType type) {
      var log = new ImportLog { db = this, id = NewId(), name = name, format = format, destination = destination, type = type };
      lock (this) logs.Add(log);
      return log;
    }

    // Change listeners: each change is told, after the change, to every registered listener.

    internal void AddListener(Listener l) { lock (listeners) listeners.Add(l); }
    internal void RemoveListener(Listener l) { lock (listeners) listeners.Remove(l); }

    internal void Changed(AssetChangeType type, params ulong[] ids) { Tell(0, new Vec { type }, IdVec(ids)); }
    internal void AlbumChanged(AlbumChangeType type, params ulong[] ids) { Tell(1, new Vec { type }, IdVec(ids)); }

    void Tell(int slot, Vec types, Vec ids) {
      Listener[] all;
      lock (listeners) all = listeners.ToArray();
      foreach (Listener l in all) {
        IntPtr t = Put(types), i = Put(ids);
        try {
          l.Call(slot, t, i);
        } finally {
          Delete(new HandleRef(null, t));
          Delete(new HandleRef(null, i));
        }
      }
    }

    // Queries.

    internal IEnumerable<Asset> Query(Criteria c, Filter f) {
      lock (this) return assets.Values.Where(a => InState(a, f) && Criteria.Pass(c, a)).ToList();
    }

    bool InState(Asset a, Filter f) {
      switch (f) {
        case Filter.TrashOnly: return a.trashed;
        case Filter.NormalMask: return true;
        case Filter.FLOATING_ONLY: return !a.trashed && !albums.Any(al => al.assets.Contains(a.id));
        default: return !a.trashed;
      }
    }

    /// <summary>Sorts by the order setting's column: ORDER_X ascending, ORDER_USER_X descending, then by registration.</summary>
    internal IEnumerable<Asset> Sort(IEnumerable<Asset> list, LrdAssetOrderSetting o) {
      string name = o.ToString();
      bool desc = name.StartsWith("ORDER_USER_");
      Func<Asset, IComparable> key;
      switch (name.Replace("ORDER_USER_", "").Replace("ORDER_", "")) {
        case "DATE": key = a => a.shoot; break;
        case "IDATE": key = a => a.import; break;
        case "INAME": key = a => a.GetImportName(); break;
        case "FILENAME": key = a => a.name; break;
        case "EXT": key = a => a.Extension; break;
        case "FILE_TYPE": key = a => a.type; break;
        case "PATH": key = a => a.path; break;
        case "SIZE": key = a => a.size; break;
        case "DURATION": key = a => a.duration; break;
        case "FRAME_RATE": key = a => a.rate.Value; break;
        case "FRAME_SIZE": key = a => (long)a.cx * a.cy; break;
        case "FAVORITE": key = a => a.favorite; break;
        case "COMMENT": key = a => a.comment; break;
        case "GPS": key = a => a.gps; break;
        case "HIDDEN_CLIP": key = a => a.hidden; break;
        case "DUPGROUPID": key = a => a.dupGroup; break;
        case "DELETE_DATE": case "DELETED_DATE": key = a => a.trashDate; break;
        default: key = a => a.id; break;
      }
      var sorted = desc ? list.OrderByDescending(key, Comparer<IComparable>.Default) : list.OrderBy(key, Comparer<IComparable>.Default);
      return sorted.ThenBy(a => a.id);
    }

    static Id IdOf(Asset a) { return new Id(a.id); }
    static IDTime IdTime(Asset a) { return new IDTime { id = IdOf(a), time = new Time(a.shoot) }; }

    /// <summary>An ID that names nothing in the database is the core's error, as for a native lookup.</summary>
    static T Must<T>(T found, string what) where T : class {
      if (found == null) throw Error(unchecked((int)0x80004005), what + " not found in the content database");
      return found;
    }

    public Asset GetAsset(Id id) { lock (this) { Asset a; return Must(assets.TryGetValue(id.id, out a) ? a : null, "asset"); } }
    public Asset GetAssetReader(Id id) { return GetAsset(id); }
    public Vec GetAssetIDs(Criteria c = null, Filter f = Filter.AI_FILTER_DISP_ONLY, LrdAssetOrderSetting o = LrdAssetOrderSetting.ORDER_NONE) {
      return new Vec(Sort(Query(c, f), o).Select(IdOf));
    }
    public uint GetCountOfAsset(Criteria c, Filter f = Filter.AI_FILTER_DISP_ONLY) { return (uint)Query(c, f).Count(); }
    public Vec GetAssetIDTimes(Criteria c, Filter f, LrdAssetOrderSetting o = LrdAssetOrderSetting.ORDER_NONE) {
      return new Vec(Sort(Query(c, f), o).Select(IdTime));
    }
    public Vec GetAssetIDTimes(uint offset, uint limit, Criteria c, Filter f, LrdAssetOrderSetting o) {
      return new Vec(Sort(Query(c, f), o).Skip((int)offset).Take((int)limit).Select(IdTime));
    }

    /// <summary>The days that have assets, newest first, each with its assets in shooting order. offset
    /// and limit count assets, as the timeline's pages do (AssetCountOf1Page, TotalCount).</summary>
    IEnumerable<DayGroup> Days(Criteria c, Filter f, uint offset = 0, uint limit = int.MaxValue) {
      return Query(c, f).OrderByDescending(a => a.shoot.Date).ThenBy(a => a.shoot).ThenBy(a => a.id).Skip((int)offset).Take((int)limit)
        .GroupBy(a => a.shoot.Date).Select(g => new DayGroup { times = new Vec(g.Select(IdTime)) });
    }
    public Vec GetAssetIDTimeDayGroups(uint offset, uint limit, Criteria c, Filter f) { return new Vec(Days(c, f, offset, limit)); }
    public Vec GetCalendarDay(Criteria c, Filter f) { return new Vec(Days(c, f)); }

    IEnumerable<Asset> Of(Vec ids) { lock (this) return ids.Ids().Where(assets.ContainsKey).Select(i => assets[i]).ToList(); }
    public Vec GetURIList(Vec ids) { return new Vec(Of(ids).Select(a => a.GetURI())); }
    public Vec GetDragPaths(Vec ids) { return new Vec(Of(ids).Select(a => a.path)); }
    public Vec GetExtensions(Vec ids) { return new Vec(Of(ids).Select(a => a.Extension).Distinct()); }
    public ulong GetTotalSize(Vec ids) { return (ulong)Of(ids).Sum(a => (decimal)a.size); }

    void Each(Vec ids, Action<Asset> change, AssetChangeType type) {
      var list = Of(ids);
      lock (this) foreach (Asset a in list) change(a);
      Changed(type, list.Select(a => a.id).ToArray());
    }
    public void SetNonDisplay(Vec ids, bool nonDisplay) { Each(ids, a => a.hidden = nonDisplay, AssetChangeType.kLrsdMACTAssetUpdated); }
    public void SetShootDateDifference(Vec ids, long seconds) { Each(ids, a => a.shoot = a.shoot.AddSeconds(seconds), AssetChangeType.kLrsdMACTAssetUpdated); }
    public void RotateLeft(Vec ids) { Each(ids, a => a.rotation = (a.rotation + 270) % 360, AssetChangeType.kLrsdMACTAssetRotation); }
    public void AddFavoriteAsset(Vec ids, int favorite) { Each(ids, a => a.favorite = favorite, AssetChangeType.kLrsdMACTAssetUpdated); }

    /// <summary>The stand-in keeps no check marks on assets, so there is none to clear.</summary>
    public void ClearCheckState() { }

    /// <summary>The favourite value the assets share, or -1 when they differ.</summary>
    public int GetAssetFavorite(Vec ids) {
      var values = Of(ids).Select(a => a.favorite).Distinct().ToList();
      return values.Count == 1 ? values[0] : -1;
    }

    /// <summary>Deleting loses more than the file when an asset is a favourite, in an album or tagged.</summary>
    public bool NeedDeleteWarningForDuplicateSearch(Vec ids) {
      lock (this) return Of(ids).Any(a => a.favorite > 0 || albums.Any(al => al.assets.Contains(a.id)) || tags.Any(t => t.assets.Contains(a.id)));
    }

    public bool IsIncludeImportProcessType(Vec ids, ILrdImportLog.LrdImportLogProcessType type) {
      return Of(ids).Any(a => { ImportLog l = Find(logs, a.importLog); return l != null && l.type == type; });
    }

    internal void Trash(IEnumerable<ulong> ids, bool toTrash) {
      var list = ids.ToList();
      lock (this) foreach (ulong i in list) if (assets.ContainsKey(i)) { assets[i].trashed = toTrash; assets[i].trashDate = DateTime.Now; }
      Changed(toTrash ? AssetChangeType.kLrsdMACTAssetDeleted : AssetChangeType.kLrsdMACTAssetCreated, list.ToArray());
    }

    /// <summary>Takes assets out of the database for good, with their album and tag memberships.</summary>
    internal void DeleteAssets(IEnumerable<ulong> ids) {
      var list = ids.ToList();
      lock (this) {
        foreach (ulong i in list) assets.Remove(i);
        foreach (Album al in albums) al.assets.RemoveAll(list.Contains);
        foreach (Tag t in tags) t.assets.ExceptWith(list);
      }
      Changed(AssetChangeType.kLrsdMACTAssetDeleted, list.ToArray());
    }

    public CriteriaCreator GetAssetCriteriaCreator() { return new CriteriaCreator { db = this }; }
    public TagCriteriaCreator GetTagCriteriaCreator() { return new TagCriteriaCreator { db = this }; }
    public CatalogCriteriaCreator GetAssetSmartCatalogCriteriaCreator() { return new CatalogCriteriaCreator(); }
    public ImportLogCriteriaCreator GetImportLogCriteriaCreator() { return new ImportLogCriteriaCreator(); }
    public TrashBox GetAssetTrashBox() { return new TrashBox { db = this }; }

    public SuperAlbum GetSuperAlbum(SuperAlbumID id) {
      return new SuperAlbum { criteria = new Criteria(a => id.trash ? ((Asset)a).trashed : ((Asset)a).favorite > 0) };
    }

    // Albums.

    public Album GetAlbum(Id id) { return Must(Find(albums, id.id), "album"); }
    public Vec GetAlbumIDs() { lock (this) return IdVec(albums.Select(a => a.id)); }
    public Id CreateAlbum(Vec ids, string name) {
      var al = new Album { db = this, id = NewId(), name = name };
      lock (this) { al.assets.AddRange(ids.Ids().Where(assets.ContainsKey).Distinct()); albums.Add(al); }
      AlbumChanged(AlbumChangeType.kLrsdMALTAlbumCreated, al.id);
      return new Id(al.id);
    }
    public void RemoveAlbum(Id id) {
      lock (this) albums.RemoveAll(a => a.id == id.id);
      AlbumChanged(AlbumChangeType.kLrsdMALTAlbumDeleted, id.id);
    }
    public void SetAlbumOrder(Vec ids) { Reorder(albums, ids); AlbumChanged(AlbumChangeType.kLrsdMALTAlbumUpdated, ids.Ids().ToArray()); }

    /// <summary>Puts the listed items first, in the listed order; the rest keep theirs.</summary>
    void Reorder<T>(List<T> list, Vec ids) where T : Item {
      lock (this) {
        var order = ids.Ids().ToList();
        var sorted = list.OrderBy(o => { int i = order.IndexOf(o.id); return i < 0 ? int.MaxValue : i; }).ToList();
        list.Clear();
        list.AddRange(sorted);
      }
    }

    // Tags.

    internal bool HasTagOf(Asset a, string category) {
      return tags.Any(t => t.category == category && t.assets.Contains(a.id));
    }
    public Tag GetTag(Id id) { return Must(Find(tags, id.id), "tag"); }
    public Vec GetTagIDs(Criteria c = null) { lock (this) return IdVec(tags.Where(t => Criteria.Pass(c, t)).Select(t => t.id)); }
    public Id CreateTag(string value, Vec ids) { return CreateTag("", value, ids); }

    /// <summary>Sets the tag of that category and value on the assets, making it if it is new.</summary>
    public Id CreateTag(string category, string value, Vec ids) {
      Tag tag;
      lock (this) {
        tag = tags.FirstOrDefault(t => t.category == category && t.value == value);
        if (tag == null) tags.Add(tag = new Tag { db = this, id = NewId(), category = category ?? "", value = value ?? "" });
        tag.assets.UnionWith(ids.Ids().Where(assets.ContainsKey));
      }
      Changed(AssetChangeType.kLrsdMACTAssetUpdated, ids.Ids().ToArray());
      return new Id(tag.id);
    }
    public Id CreateMetaTag(CtsMetaDataId id, string value, Vec ids) { return CreateTag("CtsMetaDataId_" + (int)id, value, ids); }
    public Vec GetTagCategoryNames() { lock (this) return new Vec(tags.Select(t => t.category).Where(c => c != "").Distinct()); }
    public bool IncludeNotSetAssetTag(string category, Criteria c, Filter f) {
      var list = Query(c, f);
      lock (this) return list.Any(a => !HasTagOf(a, category));
    }

    // Smart catalogs.

    public SmartCatalog GetSmartCatalog(Id id) { return Must(Find(catalogs, id.id), "smart catalog"); }
    public Vec GetSmartCatalogIDs() { lock (this) return IdVec(catalogs.Select(c => c.id)); }
    public Vec FindSmartCatalogs() { return GetSmartCatalogIDs(); }
    public Id CreateSmartCatalog(string name) {
      var sc = new SmartCatalog { db = this, id = NewId(), name = name };
      lock (this) catalogs.Add(sc);
      return new Id(sc.id);
    }
    public void DeleteSmartCatalog(Id id) { lock (this) catalogs.RemoveAll(c => c.id == id.id); }
    public void RemoveSmartCatalog(Id id) { DeleteSmartCatalog(id); }
    public void SetSmartCatalogOrder(Vec ids) { Reorder(catalogs, ids); }
    public Vec GetLinkedAssetIDToSmartCatalog(Id id) {
      return GetAssetIDs(GetSmartCatalog(id).GetAssetCriteria());
    }

    public Vec GetAssetAlbumNameFilterByCriteria(Criteria c) {
      var ids = new HashSet<ulong>(Query(c, Filter.AI_FILTER_DISP_ONLY).Select(a => a.id));
      lock (this) return new Vec(albums.Where(al => al.assets.Any(ids.Contains)).Select(al => al.name));
    }

    // Import logs.

    public ImportLog GetImportLog(Id id) { return Must(Find(logs, id.id), "import log"); }
    public Vec GetImportLogIDs(Criteria c) {
      lock (this) return IdVec(logs.Where(l => Criteria.Pass(c, l)).OrderByDescending(l => l.date).Select(l => l.id));
    }

    // The database file.

    public string GetPath() { return path; }
    /// <summary>A database of a device folder's media files (a device's view before its import).</summary>
    public void OpenInMemory(string uri) {
      path = uri;
      inMemory = true;
      foreach (string file in MediaFiles(MediaPath(uri), false)) Register(file, 0);
    }
    public bool IsInMemory() { return inMemory; }
    public void SetManagedSoftwareName(string name) { software = name; }
    public string GetManagedSoftwareName() { return software; }
    public string GetSoftwareVersion() { return version; }

    /// <summary>Each change of the stand-in takes effect at once; a transaction groups nothing.</summary>
    public void BeginTransaction() { }
    public void Commit() { }
    public void RollBack() { }
  }
}
