// Stand-in for the native core: the criteria of the content database and the smart catalogs made
// of them (see ContentDB.cs). A criteria is a predicate that tests the asset, tag or import log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Days.LrdConstant;
using LrdCoreDotNet;

internal partial class DaysCorePINVOKE {

  internal class CriteriaCreator {
    public ContentDB db;

    static Criteria Is(Func<Asset, bool> test) { return new Criteria(o => test((Asset)o)); }
    static bool Has(string text, string part) { return (text ?? "").IndexOf(part ?? "", StringComparison.CurrentCultureIgnoreCase) >= 0; }

    static bool Compare(ulong value, ulong to, AssetCompareFlag flag) {
      switch (flag) {
        case AssetCompareFlag.AssetCompareFlag_Equal: return value == to;
        case AssetCompareFlag.AssetCompareFlag_Greater: return value > to;
        case AssetCompareFlag.AssetCompareFlag_Less: return value < to;
        case AssetCompareFlag.AssetCompareFlag_NotGreater: return value <= to;
        case AssetCompareFlag.AssetCompareFlag_NotLess: return value >= to;
        case AssetCompareFlag.AssetCompareFlag_NotEqual: return value != to;
        default: return false;
      }
    }

    public Criteria And(Criteria a, Criteria b) { return new Criteria(o => Criteria.Pass(a, o) && Criteria.Pass(b, o)); }
    public Criteria Or(Criteria a, Criteria b) { return new Criteria(o => Criteria.Pass(a, o) || Criteria.Pass(b, o)); }
    public Criteria AssetIDs(Vec ids) { var set = new HashSet<ulong>(ids.Ids()); return Is(a => set.Contains(a.id)); }
    public Criteria AlbumID(Id id) { ulong al = id.id; return Is(a => InAlbum(al, a)); }
    public Criteria AlbumIDs(Vec ids) { var list = ids.Ids().ToList(); return Is(a => list.Any(al => InAlbum(al, a))); }
    public Criteria AssetAlbum(Album album) { return album.GetAssetCriteria(); }
    public Criteria TagID(Id id) { ulong t = id.id; return Is(a => HasTag(t, a)); }
    public Criteria TagIDs(Vec ids) { var list = ids.Ids().ToList(); return Is(a => list.Any(t => HasTag(t, a))); }
    public Criteria NotSetTag(string category) { return Is(a => { lock (db) return !db.HasTagOf(a, category); }); }
    public Criteria ImportLogID(Id id) { ulong l = id.id; return Is(a => a.importLog == l); }
    public Criteria AssetType(LrdAssetType type) { return Is(a => a.type == type); }
    public Criteria ClipType(LrdClipType type) { return Is(a => a.clip == type); }
    public Criteria Favorite(int favorite) { return Is(a => a.favorite == favorite); }
    public Criteria Favorite(uint favorite, bool orHigher) { return Is(a => orHigher ? a.favorite >= favorite : a.favorite == favorite); }
    public Criteria Comment(string text) { return Is(a => Has(a.comment, text)); }
    public Criteria FileName(string text) { return Is(a => Has(a.name, text)); }
    public Criteria URI(string uri) { return Is(a => string.Equals(a.GetURI(), uri, StringComparison.OrdinalIgnoreCase)); }
    public Criteria DataSize(ulong size, AssetCompareFlag flag) { return Is(a => Compare(a.size, size, flag)); }
    public Criteria DurationSec(ulong sec, AssetCompareFlag flag) { return Is(a => Compare(a.duration, sec, flag)); }
    public Criteria FrameRate(uint flags) { return Is(a => (a.FrameRateFlag & flags) != 0); }

    /// <summary>
    /// Every word of the text holds: a plain word is in the name, comment, path or a tag value of
    /// the asset; "tag:", "album:", "comment:" and "file:" look for the rest of the word in that
    /// field alone, "gps:" takes the assets with a location and "date:" a shooting day or a range
    /// of days (y/m/d or y/m/d-y/m/d), the keywords the search bar and the smart search write.
    /// </summary>
    public Criteria Search(string text) {
      string[] words = (text ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      return Is(a => words.All(w => SearchWord(a, w)));
    }

    bool SearchWord(Asset a, string word) {
      int colon = word.IndexOf(':');
      string key = colon < 0 ? "" : word.Substring(0, colon + 1).ToLowerInvariant(), value = word.Substring(colon + 1);
      switch (key) {
        case "gps:": return a.gps;
        case "tag:": return TagValues(a).Any(v => Has(v, value));
        case "album:": lock (db) return db.albums.Any(al => al.assets.Contains(a.id) && Has(al.name, value));
        case "comment:": return Has(a.comment, value);
        case "file:": return Has(a.name, value);
        case "date:": {
          string[] days = value.Split('-');
          DateTime from, to;
          if (!DateTime.TryParse(days[0], out from)) return Has(a.shoot.ToString("yyyy/MM/dd"), value);
          if (days.Length < 2 || !DateTime.TryParse(days[1], out to)) to = from;
          return a.shoot >= from.Date && a.shoot < to.Date.AddDays(1);
        }
        default: return Has(a.name, word) || Has(a.comment, word) || Has(a.path, word) || TagValues(a).Any(v => Has(v, word));
      }
    }

    public Criteria Extension(Vec extensions) {
      var list = extensions.Select(e => ((string)e).TrimStart('.').ToUpperInvariant()).ToList();
      return Is(a => list.Contains(a.Extension));
    }

    public Criteria BetweenDate(int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
      DateTime from = new DateTime(fromYear, fromMonth, fromDay), to = new DateTime(toYear, toMonth, toDay).AddDays(1);
      return Is(a => a.shoot >= from && a.shoot < to);
    }

    public Criteria FrameSize(Vec sizes) {
      var list = sizes.Cast<Size>().Select(s => new { s.cx, s.cy }).ToList();
      return Is(a => list.Any(s => s.cx == a.cx && s.cy == a.cy));
    }

    /// <summary>Shown assets are those not hidden whose file is there; the others are hidden, on a missing drive, or gone from it.</summary>
    public Criteria NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType type) {
      switch (type) {
        case ILrdAssetCriteriaCreator.NonDisplayFilterType.NON_DISPLAY: return Is(a => a.hidden);
        // A clip moved to the trash is deleted from the library, whether or not its file is there, so the trash view (ShowThumbnail_Trash) lists it.
        case ILrdAssetCriteriaCreator.NonDisplayFilterType.AI_NONDISP_BECAUSE_VOLUME_DELETED: return Is(a => a.trashed || (!a.Exists && !DriveThere(a)));
        case ILrdAssetCriteriaCreator.NonDisplayFilterType.AI_NONDISP_BECAUSE_PHYSICALLY_DELETED: return Is(a => !a.Exists && DriveThere(a));
        default: return Is(a => !a.hidden && a.Exists);
      }
    }

    static bool DriveThere(Asset a) {
      string root = Path.GetPathRoot(a.path);
      return !string.IsNullOrEmpty(root) && Directory.Exists(root);
    }

    bool InAlbum(ulong album, Asset a) { lock (db) return db.albums.Any(al => al.id == album && al.assets.Contains(a.id)); }
    bool HasTag(ulong tag, Asset a) { lock (db) return db.tags.Any(t => t.id == tag && t.assets.Contains(a.id)); }
    List<string> TagValues(Asset a) { lock (db) return db.tags.Where(t => t.assets.Contains(a.id)).Select(t => t.value).ToList(); }
  }

  internal class TagCriteriaCreator {
    public ContentDB db;

    static Criteria Is(Func<Tag, bool> test) { return new Criteria(o => test((Tag)o)); }

    public Criteria And(Criteria a, Criteria b) { return new Criteria(o => Criteria.Pass(a, o) && Criteria.Pass(b, o)); }
    public Criteria Or(Criteria a, Criteria b) { return new Criteria(o => Criteria.Pass(a, o) || Criteria.Pass(b, o)); }
    public Criteria Name(string category) { return Is(t => t.category == category); }
    public Criteria TagIDs(Vec ids) { var set = new HashSet<ulong>(ids.Ids()); return Is(t => set.Contains(t.id)); }
    public Criteria RepresentType(ILrdAssetTag.LrdAssetTagRepresentTypeID type) { return Is(t => true); }

    /// <summary>OperatorOr: tags set on any of the assets; OperatorAnd: tags set on all of them.</summary>
    public Criteria AssetIDs(Vec ids, LrdArrayOperatorType op) {
      var list = ids.Ids().ToList();
      if (op == LrdArrayOperatorType.OperatorAnd) return Is(t => list.Count > 0 && list.All(t.assets.Contains));
      return Is(t => list.Any(t.assets.Contains));
    }

    /// <summary>Tags set on an asset that matches, in the trash box or in the library.</summary>
    public Criteria AssetCriteria(Criteria c, bool trash) {
      ILrdContentDB.AssetStateFilter f = trash ? ILrdContentDB.AssetStateFilter.TrashOnly : ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY;
      return Is(t => db.Query(c, f).Any(a => t.assets.Contains(a.id)));
    }
  }

  internal class ImportLogCriteriaCreator {
    static Criteria Is(Func<ImportLog, bool> test) { return new Criteria(o => test((ImportLog)o)); }

    public Criteria And(Criteria a, Criteria b) { return new Criteria(o => Criteria.Pass(a, o) && Criteria.Pass(b, o)); }
    public Criteria Name(string text) { return Is(l => l.name.IndexOf(text ?? "", StringComparison.CurrentCultureIgnoreCase) >= 0); }
    public Criteria RecentDate(uint days) { DateTime from = DateTime.Today.AddDays(-days); return Is(l => l.date >= from); }
    public Criteria BetweenDate(int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
      DateTime from = new DateTime(fromYear, fromMonth, fromDay), to = new DateTime(toYear, toMonth, toDay).AddDays(1);
      return Is(l => l.date >= from && l.date < to);
    }
  }

  /// <summary>One saved condition of a smart catalog: its kind and the values it was made from.</summary>
  internal class CatalogCriteria {
    public ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType type;
    public Vec list = new Vec();
    public Period period;
    public string text = "";
    public uint mask;
    public ulong lower, upper;
    public bool notSet;

    public ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType GetCriteriaType() { return type; }
    public Vec GetAlbumIDs() { return new Vec(list); }
    public Vec GetAssetTypes() { return new Vec(list); }
    public Vec GetExtension() { return new Vec(list); }
    public Vec GetFrameSize() { return new Vec(list); }
    public Vec GetTagIDs() { return new Vec(list); }
    public Period GetBetweenDate() { return period; }
    public string GetComment() { return text; }
    public string GetFileName() { return text; }
    public string GetSearchText() { return text; }
    public string GetTagName() { return text; }
    public uint GetFavoriteBitMask() { return mask; }
    public uint GetFrameRateFlags() { return mask; }
    public ulong GetDataSizeLower() { return lower; }
    public ulong GetDataSizeUpper() { return upper; }
    public ulong GetDurationSecLower() { return lower; }
    public ulong GetDurationSecUpper() { return upper; }
    public bool IncludeNotSet() { return notSet; }

    /// <summary>The asset criteria that the saved values stand for.</summary>
    public Criteria ToCriteria(CriteriaCreator cc) {
      switch (type) {
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.ALBUM: return cc.AlbumIDs(list);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.ASSET_TYPES: return new Criteria(o => list.Contains(((Asset)o).type));
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.COMMENT: return cc.Comment(text);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FILE_NAME: return cc.FileName(text);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TEXTSEARCH: return cc.Search(text);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FAVORITE: return new Criteria(o => (mask & (1u << ((Asset)o).favorite)) != 0);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.DATASIZE:
          return cc.And(cc.DataSize(lower, AssetCompareFlag.AssetCompareFlag_NotLess), cc.DataSize(upper, AssetCompareFlag.AssetCompareFlag_NotGreater));
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.DURATION:
          return cc.And(cc.DurationSec(lower, AssetCompareFlag.AssetCompareFlag_NotLess), cc.DurationSec(upper, AssetCompareFlag.AssetCompareFlag_NotGreater));
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.EXTENSION_TAG: return cc.Extension(list);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FRAME_RATE: return cc.FrameRate(mask);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FRAME_SIZE: return cc.FrameSize(list);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.GPS_RECORD: return new Criteria(o => ((Asset)o).gps);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.STILLSEQUENCE_TAG: return cc.ClipType((LrdClipType)mask);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TAKE_DATE:
          return cc.BetweenDate(period.from.t.Year, period.from.t.Month, period.from.t.Day, period.to.t.Year, period.to.t.Month, period.to.t.Day);
        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TAG:
          return notSet ? cc.Or(cc.TagIDs(list), cc.NotSetTag(text)) : cc.TagIDs(list);
        default: return null;
      }
    }
  }

  internal class CatalogCriteriaCreator {
    static CatalogCriteria Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType type) { return new CatalogCriteria { type = type }; }

    public CatalogCriteria AlbumIDs(Vec ids) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.ALBUM); c.list = new Vec(ids); return c; }
    public CatalogCriteria AssetType(Vec types) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.ASSET_TYPES); c.list = new Vec(types); return c; }
    public CatalogCriteria Extension(Vec exts) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.EXTENSION_TAG); c.list = new Vec(exts); return c; }
    public CatalogCriteria FrameSize(Vec sizes) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FRAME_SIZE); c.list = new Vec(sizes); return c; }
    public CatalogCriteria Comment(string text) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.COMMENT); c.text = text; return c; }
    public CatalogCriteria FileName(string text) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FILE_NAME); c.text = text; return c; }
    public CatalogCriteria Search(string text) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TEXTSEARCH); c.text = text; return c; }
    public CatalogCriteria FavoriteBitMask(uint mask) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FAVORITE); c.mask = mask; return c; }
    public CatalogCriteria FrameRate(uint flags) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FRAME_RATE); c.mask = flags; return c; }
    public CatalogCriteria ClipType(LrdClipType type) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.STILLSEQUENCE_TAG); c.mask = (uint)type; return c; }
    public CatalogCriteria HaveGpsLocation() { return Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.GPS_RECORD); }
    public CatalogCriteria DataSizeRange(ulong lower, ulong upper) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.DATASIZE); c.lower = lower; c.upper = upper; return c; }
    public CatalogCriteria DurationSecRange(ulong lower, ulong upper) { var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.DURATION); c.lower = lower; c.upper = upper; return c; }
    public CatalogCriteria BetweenDate(int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
      var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TAKE_DATE);
      c.period = new Period { from = new Time(new DateTime(fromYear, fromMonth, fromDay)), to = new Time(new DateTime(toYear, toMonth, toDay)) };
      return c;
    }
    public CatalogCriteria TagIDs(Vec ids, string name, bool includeNotSet) {
      var c = Make(ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TAG);
      c.list = new Vec(ids); c.text = name; c.notSet = includeNotSet;
      return c;
    }
  }

  internal class SmartCatalog : Item {
    public string name;
    public Vec criterias = new Vec();
    public string GetName() { return name; }
    public void SetName(string name) { this.name = name; }
    public Vec GetSmartCatalogCriterias() { return new Vec(criterias); }
    public void SetSmartCatalogCriterias(Vec criterias) { this.criterias = new Vec(criterias); }

    /// <summary>All the saved conditions together; a catalog with none holds every asset.</summary>
    public Criteria GetAssetCriteria() {
      var cc = db.GetAssetCriteriaCreator();
      Criteria all = null;
      foreach (CatalogCriteria c in criterias) all = cc.And(all, c.ToCriteria(cc));
      return all ?? new Criteria(o => true);
    }
  }
}
