// Stand-in for the native core: the content database, kept in memory. Assets, albums, tags,
// favourites, smart catalogs, the trash box and import logs live in managed objects; the handles
// that LrdCoreDotNet's proxies hold lead to them (ContentDB.PINVOKE.cs). IDs come from one counter, so they
// stay unique. Criteria are predicates that really test the assets, lists are ordered by the order
// setting, and every change is told to the registered change listeners.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Days.LrdConstant;
using LrdCoreDotNet;

internal partial class DaysCorePINVOKE {

  /// <summary>The value behind every ID proxy; 0 names nothing.</summary>
  internal class Id {
    public readonly ulong id;
    public Id(ulong id) { this.id = id; }
    public override bool Equals(object o) { return o is Id && ((Id)o).id == id; }
    public override int GetHashCode() { return id.GetHashCode(); }
  }

  /// <summary>The std::vector behind every vector proxy: IDs and objects as the stand-in objects, values boxed.</summary>
  internal class Vec : List<object> {
    public Vec() { }
    public Vec(int capacity) : base(capacity) { }
    public Vec(IEnumerable<object> items) : base(items) { }
    public IEnumerable<ulong> Ids() { return this.Select(o => ((Id)o).id); }
  }

  internal class Fraction {
    public int num, den = 1;
    public double Value { get { return den == 0 ? 0 : (double)num / den; } }
  }

  internal class Size {
    public int cx, cy;
  }

  internal class SuperAlbumID {
    public readonly bool trash;
    public SuperAlbumID(bool trash) { this.trash = trash; }
  }

  internal class Time {
    public DateTime t;
    public Time(DateTime t) { this.t = t; }
    public int GetYear() { return t.Year; }
    public int GetMonth() { return t.Month; }
    public int GetDay() { return t.Day; }
    public int GetHour() { return t.Hour; }
    public int GetMinute() { return t.Minute; }
    public int GetSecond() { return t.Second; }
    public string GetTimeString() { return t.ToString("yyyy/MM/dd HH:mm:ss"); }
    public bool IsEqualTimeSec(Time o) { return o != null && Math.Abs((t - o.t).TotalSeconds) < 1; }
  }

  internal class Period {
    public Time from, to;
    public Time GetFrom() { return from; }
    public Time GetTo() { return to; }
  }

  internal class IDTime {
    public Id id;
    public Time time;
    public Id GetAssetID() { return id; }
  }

  /// <summary>The assets of one day (a day group, a calendar day).</summary>
  internal class DayGroup {
    public Vec times = new Vec();
    public Vec GetAssetIDTimes() { return new Vec(times); }
    public Vec GetAssetIDStackIDTimes() { return new Vec(times); }
    public uint GetCountOfDayAsset() { return (uint)times.Count; }
  }

  internal class FileInfo {
    public string path;
    public string GetPath() { return path; }
  }

  internal class AdditionalInfo : Dictionary<string, string> {
    public new string Get(string key) { string v; return TryGetValue(key, out v) ? v : ""; }
    public void Set(string key, string value) { this[key] = value; }
  }

  /// <summary>A condition: assets for asset criteria, tags for tag criteria, import logs for log criteria.</summary>
  internal class Criteria {
    public readonly Func<object, bool> test;
    public Criteria(Func<object, bool> test) { this.test = test; }
    public Criteria CreateCopy() { return new Criteria(test); }
    public static bool Pass(Criteria c, object o) { return c == null || c.test(o); }
  }

  /// <summary>The object behind a director: the delegates that its proxy connected, called back by the stand-in.</summary>
  internal class Listener {
    public Delegate[] callbacks = new Delegate[0];
    /// <summary>Calls the override in the slot (none after LrdCoreDisableCallbacks); its exception is the caller's.</summary>
    public void Call(int slot, params object[] args) {
      if (callbacksDisabled || slot >= callbacks.Length || callbacks[slot] == null) return;
      try {
        callbacks[slot].DynamicInvoke(args);
      } catch (System.Reflection.TargetInvocationException e) {
        throw e.InnerException;
      }
    }
  }

  /// <summary>Something of the database that has an ID.</summary>
  internal class Item {
    public ContentDB db;
    public ulong id;
  }

  internal class Asset : Item {
    public ulong importLog, duration;
    public string path, name, comment = "";
    public LrdAssetType type;
    public LrdClipType clip = LrdClipType.NORMAL;
    public DateTime shoot, import = DateTime.Now, lastWrite, trashDate;
    public ulong size;
    public int favorite, rotation, cx, cy;
    public Fraction rate = new Fraction();
    public bool interlaced, hidden, trashed, gps, gpx;
    public int dupGroup;   // the group (1 on) the last duplicate search put it in, 0 none: ORDER_DUPGROUPID sorts by it
    public double latitude, longitude;
    public Dictionary<string, AdditionalInfo> infos = new Dictionary<string, AdditionalInfo>();
    public List<Asset> stills = new List<Asset>();   // the stills a still sequence stands for

    public Id GetID() { return new Id(id); }
    public string GetURI() { return new Uri(path).AbsoluteUri; }
    public string GetOriginalURI() { return GetURI(); }
    public string GetPath(ILrdAsset.PathType type) { return path; }
    public string GetName() { return name; }
    public string GetComment() { return comment; }
    public LrdAssetType GetAssetType() { return type; }
    public LrdClipType GetClipType() { return clip; }
    public Time GetShootDate(bool local = false) { return new Time(shoot); }
    public Time GetImportDate() { return new Time(import); }
    public Time GetLastWriteDate() { return new Time(lastWrite); }
    public string GetImportName() { ImportLog log = db.Find(db.logs, importLog); return log == null ? "" : log.name; }
    public ulong GetDataSize() { return size; }
    public int GetFavorite() { return favorite; }
    public Fraction GetFrameRate() { return new Fraction { num = rate.num, den = rate.den }; }
    public CtsField GetFieldOrder() { return interlaced ? CtsField.CtsFieldUpper : CtsField.CtsFieldProgressive; }
    public bool HaveGpsLocation() { return gps; }
    public bool HaveGpxLocation() { return gpx; }
    public Vec GetAssetFileInfo() { return new Vec { new FileInfo { path = path } }; }
    public Vec GetTagIDs() { lock (db) return IdVec(db.tags.Where(t => t.assets.Contains(id)).Select(t => t.id)); }
    public Vec GetAlbumIDs() { lock (db) return IdVec(db.albums.Where(a => a.assets.Contains(id)).Select(a => a.id)); }
    public void CreateAdditionalInfo(string name) { if (!infos.ContainsKey(name)) infos[name] = new AdditionalInfo(); }
    public AdditionalInfo GetAdditionalInfo(string name) { AdditionalInfo i; return infos.TryGetValue(name, out i) ? i : null; }
    public void SetName(string name) { this.name = name; db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, id); }
    public void SetComment(string comment) { this.comment = comment; db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, id); }
    public void SetGpxCoordinate(double lat, double lon) { latitude = lat; longitude = lon; gpx = gps = true; db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, id); }
    public void DeleteGpxCoordinate() { gpx = gps = false; db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, id); }
    public Asset GetStillSequenceOperation() { return this; }
    public void Relink(string path) { this.path = path; db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, id); }
    public void SetFrameRate(Fraction f) { rate = new Fraction { num = f.num, den = f.den }; db.Changed(AssetChangeType.kLrsdMACTAssetFrameRate, id); }
    public string Extension { get { return Path.GetExtension(path).TrimStart('.').ToUpperInvariant(); } }
    public bool Exists { get { return File.Exists(path) || Directory.Exists(path); } }

    /// <summary>The frame rate as the flag the smart search uses (60p 1, 59.94p 2, 59.94i 4 … 12p 2048), 0 if none fits.</summary>
    public uint FrameRateFlag {
      get {
        double[] rates = { 60, 59.94, 59.94, 50, 50, 30, 29.97, 25, 24, 23.976, 15, 12 };
        bool[] fields = { false, false, true, false, true, false, false, false, false, false, false, false };
        for (int i = 0; i < rates.Length; i++)
          if (Math.Abs(rates[i] - rate.Value) < 0.01 && fields[i] == interlaced) return 1u << i;
        return 0;
      }
    }
  }

  internal class Album : Item {
    public string name;
    public List<ulong> assets = new List<ulong>();
    public string GetName() { return name; }
    public void SetName(string name) { this.name = name; db.AlbumChanged(AlbumChangeType.kLrsdMALTAlbumUpdated, id); }
    public Criteria GetAssetCriteria() { return new Criteria(a => assets.Contains(((Asset)a).id)); }

    /// <summary>Adds the assets not yet in the album; gives those it added.</summary>
    public Vec AddAssets(Vec ids) {
      List<ulong> added;
      lock (db) {
        added = ids.Ids().Where(i => db.assets.ContainsKey(i) && !assets.Contains(i)).Distinct().ToList();
        assets.AddRange(added);
      }
      db.AlbumChanged(AlbumChangeType.kLrsdMALTAlbumUpdated, id);
      return IdVec(added);
    }

    public Vec RemoveAssets(Vec ids) {
      List<ulong> removed;
      lock (db) {
        removed = ids.Ids().Where(i => assets.Contains(i)).Distinct().ToList();
        assets.RemoveAll(i => removed.Contains(i));
      }
      db.AlbumChanged(AlbumChangeType.kLrsdMALTAlbumUpdated, id);
      return IdVec(removed);
    }
  }

  internal class SuperAlbum {
    public Criteria criteria;
    public Criteria GetAssetCriteria() { return criteria.CreateCopy(); }
  }

  internal class Tag : Item {
    public string category = "", value = "";
    public HashSet<ulong> assets = new HashSet<ulong>();
    public Id GetID() { return new Id(id); }
    public string GetValue() { return value; }
    public string GetCategoryName() { return category; }

    /// <summary>False when another tag of the category already has the value.</summary>
    public bool SetValue(string value) {
      lock (db) {
        if (db.tags.Any(t => t != this && t.category == category && t.value == value)) return false;
        this.value = value;
      }
      db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, assets.ToArray());
      return true;
    }

    public void AddAsset(Id asset) { lock (db) assets.Add(asset.id); db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, asset.id); }
    public void RemoveAsset(Id asset) { lock (db) assets.Remove(asset.id); db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, asset.id); }
    public void RemoveAssets(Vec ids) { lock (db) assets.ExceptWith(ids.Ids()); db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, ids.Ids().ToArray()); }
  }

  internal class ImportLog : Item {
    public string name = "", format = "", destination = "";
    public DateTime date = DateTime.Now, deleted;
    public ILrdImportLog.LrdImportLogProcessType type;
    public string GetName() { return name; }
    public void SetName(string name) { this.name = name; }
    public Time GetImportDate() { return new Time(date); }
    // A log whose files were never deleted has no deleted date (null), which the history's Deleted-date column leaves blank.
    public Time GetDeletedDate() { return deleted == default(DateTime) ? null : new Time(deleted); }
    public string GetFormatName() { return format; }
    public string GetImportDestinationURI() { return destination; }
    public ILrdImportLog.LrdImportLogProcessType GetImportType() { return type; }
    public ulong GetDataSize() { lock (db) return (ulong)Assets.Sum(a => (decimal)a.size); }
    public bool IncludeNotSetTag(string category) { lock (db) return Assets.Any(a => !db.HasTagOf(a, category)); }
    internal IEnumerable<Asset> Assets { get { return db.assets.Values.Where(a => a.importLog == id); } }
  }

  internal class TrashBox {
    public ContentDB db;
    public void RemoveAsset(Vec ids) { db.Trash(ids.Ids(), true); }
    public void RestoreAsset(Vec ids) { db.Trash(ids.Ids(), false); }
    public void DeleteAsset(Vec ids) { db.DeleteAssets(ids.Ids()); }
    public void DeleteAlbum(Vec ids) { foreach (ulong i in ids.Ids().ToList()) db.RemoveAlbum(new Id(i)); }
    public void DeleteTag(Vec ids) {
      lock (db) db.tags.RemoveAll(t => ids.Ids().Contains(t.id));
      db.Changed(AssetChangeType.kLrsdMACTAssetUpdated);
    }
  }

  /// <summary>Tracks an ordered list of assets between Start and Stop.</summary>
  internal class ChangeLogger {
    public ContentDB db;
    public Vec Start(uint offset, uint limit, Criteria c = null, ILrdContentDB.AssetStateFilter f = ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY, LrdAssetOrderSetting o = LrdAssetOrderSetting.ORDER_NONE) {
      return db.GetAssetIDTimes(offset, limit, c, f, o);
    }
    public void Stop() { }
  }

  internal static Vec IdVec(IEnumerable<ulong> ids) {
    return new Vec(ids.Select(i => (object)new Id(i)));
  }
}
