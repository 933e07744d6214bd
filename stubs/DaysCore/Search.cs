// Stand-in for the native core's offline search, offline restore and duplicate search: registered assets
// whose files are gone, re-linked to files found again; assets that are the same by name, size, date and
// content id, as the search's flags ask. Their notifiers hear each step.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

internal partial class DaysCorePINVOKE {

  /// <summary>An offline search: the assets to check and how far it has come.</summary>
  internal class OfflineSearch {
    internal Asset[] assets;
    internal uint processed;
    internal Listener notifier;
    internal volatile bool canceled;
  }

  public static IntPtr GetOfflineSearchExecuter(HandleRef db) {
    return Call(() => Put(new OfflineSearch { assets = Get<ContentDB>(db).Query(null, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY).ToArray() }));
  }

  public static void delete_ILrdOfflineSearchExecuter(HandleRef self) { Delete(self); }
  public static void ILrdOfflineSearchExecuter_Cancel(HandleRef self) { Get<OfflineSearch>(self).canceled = true; }
  public static void ILrdOfflineSearchExecuter_SetProgressUpdater(HandleRef self, HandleRef pNotifier) { Get<OfflineSearch>(self).notifier = Get<Listener>(pNotifier); }
  public static uint ILrdOfflineSearchExecuter_GetCountOfTotalCheckAsset(HandleRef self) { return (uint)Get<OfflineSearch>(self).assets.Length; }
  public static uint ILrdOfflineSearchExecuter_GetCountOfProcessedAsset(HandleRef self) { return Get<OfflineSearch>(self).processed; }

  public static void ILrdOfflineSearchExecuter_Execute(HandleRef self) {
    Call(() => {
      OfflineSearch s = Get<OfflineSearch>(self);
      foreach (Asset a in s.assets) {
        if (s.canceled) break;
        if (!File.Exists(a.path)) s.notifier?.Call(0, Put(new Id(a.id)));
        s.processed++;
        s.notifier?.Call(1);
      }
    });
  }

  public static IntPtr new_ILrdOfflineSearchNotifier() { return NewListener(); }
  public static void delete_ILrdOfflineSearchNotifier(HandleRef self) { Delete(self); }
  public static void ILrdOfflineSearchNotifier_OfflineNotifier(HandleRef self, HandleRef id) { }
  public static void ILrdOfflineSearchNotifier_Update(HandleRef self) { }
  public static void ILrdOfflineSearchNotifier_director_connect(HandleRef self, ILrdOfflineSearchNotifier.SwigDelegateILrdOfflineSearchNotifier_0 d0, ILrdOfflineSearchNotifier.SwigDelegateILrdOfflineSearchNotifier_1 d1) { Connect(self, d0, d1); }

  /// <summary>A restore: the offline assets and the files they are to be re-linked to.</summary>
  internal class Restore {
    internal ContentDB db;
    internal ulong[] assets;
    internal Dictionary<ulong, string> to = new Dictionary<ulong, string>();
    internal Listener notifier;
  }

  /// <summary>One asset of a restore: its old file, its new one, and how they compare.</summary>
  internal class RestoreInfo {
    internal string from, to;
    internal bool exists, notEqual;
  }

  public static IntPtr GetRestoreOfflineExecuter(HandleRef db, HandleRef ids, HandleRef tm) {
    return Call(() => Put(new Restore { db = Get<ContentDB>(db), assets = Get<Vec>(ids).Ids().ToArray() }));
  }

  public static void delete_ILrdRestoreOffline(HandleRef self) { Delete(self); }
  public static void ILrdRestoreOffline_SetProgressUpdater(HandleRef self, HandleRef pNotifier) { Get<Restore>(self).notifier = Get<Listener>(pNotifier); }

  static RestoreInfo InfoOf(Restore r, ulong id) {
    string from = r.db.GetAsset(new Id(id)).path, to;
    r.to.TryGetValue(id, out to);
    Asset other = to == null ? null : r.db.FindAsset(to);
    return new RestoreInfo { from = from, to = to ?? string.Empty, exists = other != null && other.id != id,
      notEqual = to != null && !string.Equals(Path.GetFileName(from), Path.GetFileName(to), StringComparison.OrdinalIgnoreCase) };
  }

  public static IntPtr ILrdRestoreOffline_GetRestoreOfflineInfo(HandleRef self, HandleRef id) {
    return Call(() => {
      Restore r = Get<Restore>(self);
      ulong asset = Get<Id>(id).id;
      return r.assets.Contains(asset) ? Put(InfoOf(r, asset)) : IntPtr.Zero;
    });
  }

  public static void ILrdRestoreOffline_SetRestoreFile(HandleRef self, HandleRef id, string path) {
    Call(() => {
      Restore r = Get<Restore>(self);
      ulong asset = Get<Id>(id).id;
      if (!r.assets.Contains(asset) || !File.Exists(path)) return;
      r.to[asset] = path;
      r.notifier?.Call(0, Put(new Id(asset)));
    });
  }

  /// <summary>Looks in the folder and its subfolders for each asset's file by name, preferring a file
  /// that no other asset is registered with.</summary>
  public static void ILrdRestoreOffline_SetRestoreFolder(HandleRef self, string folder) {
    Call(() => {
      Restore r = Get<Restore>(self);
      if (!Directory.Exists(folder)) return;
      ILookup<string, string> found = Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).ToLookup(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase);
      foreach (ulong asset in r.assets) {
        string to = found[Path.GetFileName(r.db.GetAsset(new Id(asset)).path)].OrderBy(f => r.db.FindAsset(f) != null).FirstOrDefault();
        // An asset whose file is not there is told too (its path stays as it was), as the window counts one notice per row.
        if (to == null) r.notifier?.Call(0, Put(new Id(asset)));
        if (to == null) continue;
        r.to[asset] = to;
        r.notifier?.Call(0, Put(new Id(asset)));
      }
    });
  }

  public static void ILrdRestoreOffline_CancelSetRestorePath(HandleRef self) { Get<Restore>(self).to.Clear(); }

  static List<ulong> Targets(Restore r) {
    return r.to.Keys.Where(a => !InfoOf(r, a).exists).ToList();
  }

  public static uint ILrdRestoreOffline_GetCountOfExecuteTarget(HandleRef self) { return (uint)Targets(Get<Restore>(self)).Count; }

  public static void ILrdRestoreOffline_Execute(HandleRef self) {
    Call(() => {
      Restore r = Get<Restore>(self);
      List<ulong> targets = Targets(r);
      for (int i = 0; i < targets.Count; i++) {
        r.db.GetAsset(new Id(targets[i])).Relink(r.to[targets[i]]);
        r.notifier?.Call(1, Put(new Id(targets[i])), (uint)(i + 1), (uint)targets.Count);
      }
    });
  }

  public static void delete_ILrdRestoreOfflineInfo(HandleRef self) { Delete(self); }
  public static string ILrdRestoreOfflineInfo_GetRestoreFromFilePath(HandleRef self) { return Get<RestoreInfo>(self).from; }
  public static string ILrdRestoreOfflineInfo_GetRestoreToFilePath(HandleRef self) { return Get<RestoreInfo>(self).to; }
  public static bool ILrdRestoreOfflineInfo_IsAlreadyExist(HandleRef self) { return Get<RestoreInfo>(self).exists; }
  public static bool ILrdRestoreOfflineInfo_IsNotCompleteryEqual(HandleRef self) { return Get<RestoreInfo>(self).notEqual; }
  public static IntPtr new_ILrdRestoreOfflineNotifier() { return NewListener(); }
  public static void delete_ILrdRestoreOfflineNotifier(HandleRef self) { Delete(self); }
  public static void ILrdRestoreOfflineNotifier_SetRestoreNotifier(HandleRef self, HandleRef id) { }
  public static void ILrdRestoreOfflineNotifier_ExecuteNotifier(HandleRef self, HandleRef id, uint countOfExecutedItems, uint countOfTotalItems) { }
  public static void ILrdRestoreOfflineNotifier_director_connect(HandleRef self, ILrdRestoreOfflineNotifier.SwigDelegateILrdRestoreOfflineNotifier_0 d0, ILrdRestoreOfflineNotifier.SwigDelegateILrdRestoreOfflineNotifier_1 d1) { Connect(self, d0, d1); }

  /// <summary>A duplicate search: its target, its type and flags (name 1, size 2, date 4, id 8), its progress.</summary>
  internal class DuplicateSearch {
    internal ContentDB db;
    internal Asset[] target;
    internal ILrdDuplicateSearchExecutor.SearchType type;
    internal uint flags;
    internal ILrdDuplicateSearchProgress.DuplicateSearchProgressType phase;
    internal uint current, total;
    internal Listener notifier;
    internal volatile bool canceled;
  }

  public static IntPtr GetDuplicateSearchExecutor(HandleRef db) {
    return Put(new DuplicateSearch { db = Get<ContentDB>(db) });
  }

  public static void delete_ILrdDuplicateSearchExecutor(HandleRef self) { Delete(self); }
  public static void ILrdDuplicateSearchExecutor_SetSearchTarget(HandleRef self, HandleRef criteria) { DuplicateSearch s = Get<DuplicateSearch>(self); s.target = s.db.Query(Get<Criteria>(criteria), ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY).ToArray(); }

  public static void ILrdDuplicateSearchExecutor_SetSearchType(HandleRef self, int type, uint flags) {
    DuplicateSearch s = Get<DuplicateSearch>(self);
    s.type = (ILrdDuplicateSearchExecutor.SearchType)type;
    s.flags = flags;
  }

  public static void ILrdDuplicateSearchExecutor_SetProgressUpdater(HandleRef self, HandleRef pNotifier) { Get<DuplicateSearch>(self).notifier = Get<Listener>(pNotifier); }
  public static void ILrdDuplicateSearchExecutor_Cancel(HandleRef self) { Get<DuplicateSearch>(self).canceled = true; }

  /// <summary>The key an asset is compared by: the parts its flags ask for; null for a missing file.</summary>
  static string DuplicateKey(string path, uint flags) {
    System.IO.FileInfo f = path == null ? null : new System.IO.FileInfo(path);
    if (f == null || !f.Exists) return null;
    string key = string.Empty;
    if ((flags & 1) != 0) key += f.Name.ToLowerInvariant() + "|";
    if ((flags & 2) != 0) key += f.Length + "|";
    if ((flags & 4) != 0) key += f.LastWriteTimeUtc.Ticks + "|";
    if ((flags & 8) != 0)
      using (MD5 md5 = MD5.Create())
      using (FileStream s = f.OpenRead())
        key += Convert.ToBase64String(md5.ComputeHash(s));
    return key;
  }

  /// <summary>First reads each asset's key (SameFile), then groups them (Compare): every group of two
  /// or more goes to the notifier. AllMatch compares the target among itself, Library compares it
  /// with the whole library.</summary>
  public static void ILrdDuplicateSearchExecutor_Execute(HandleRef self) {
    Call(() => {
      DuplicateSearch s = Get<DuplicateSearch>(self);
      s.canceled = false;
      Asset[] all = s.db.Query(null, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY).ToArray();
      Asset[] target = s.target ?? all;
      Asset[] pool = s.type == ILrdDuplicateSearchExecutor.SearchType.Library ? all : target;
      if (s.flags == 0) return;
      List<KeyValuePair<string, ulong>> keys = new List<KeyValuePair<string, ulong>>();
      s.phase = ILrdDuplicateSearchProgress.DuplicateSearchProgressType.SameFile;
      s.total = (uint)pool.Length;
      for (s.current = 0; s.current < pool.Length; s.current++) {
        if (s.canceled) return;
        try {
          string key = DuplicateKey(pool[s.current].path, s.flags);
          if (key != null) keys.Add(new KeyValuePair<string, ulong>(key, pool[s.current].id));
        } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
        }
        s.notifier?.Call(0);
      }
      List<ulong[]> groups = keys.GroupBy(k => k.Key, k => k.Value).Select(g => g.ToArray()).Where(g => g.Length > 1 && g.Any(i => target.Any(a => a.id == i))).ToList();
      lock (s.db) { foreach (Asset a in s.db.assets.Values) a.dupGroup = 0; for (int g = 0; g < groups.Count; g++) foreach (ulong i in groups[g]) s.db.assets[i].dupGroup = g + 1; }
      s.phase = ILrdDuplicateSearchProgress.DuplicateSearchProgressType.Compare;
      s.total = (uint)groups.Count;
      for (s.current = 0; s.current < groups.Count; s.current++) {
        if (s.canceled) return;
        s.notifier?.Call(1, Put(IdVec(groups[(int)s.current])));
        s.notifier?.Call(0);
      }
    });
  }

  public static IntPtr ILrdDuplicateSearchExecutor_GetProgress(HandleRef self) {
    DuplicateSearch s = Get<DuplicateSearch>(self);
    return Put(new DuplicateSearch { phase = s.phase, current = s.current, total = s.total });
  }

  public static void delete_ILrdDuplicateSearchProgress(HandleRef self) { Delete(self); }
  public static int ILrdDuplicateSearchProgress_GetProgressType(HandleRef self) { return (int)Get<DuplicateSearch>(self).phase; }
  public static uint ILrdDuplicateSearchProgress_GetCurrent(HandleRef self) { return Get<DuplicateSearch>(self).current; }
  public static uint ILrdDuplicateSearchProgress_GetTotal(HandleRef self) { return Get<DuplicateSearch>(self).total; }
  public static IntPtr new_ILrdDuplicateSearchNotifier() { return NewListener(); }
  public static void delete_ILrdDuplicateSearchNotifier(HandleRef self) { Delete(self); }
  public static void ILrdDuplicateSearchNotifier_Update(HandleRef self) { }
  public static void ILrdDuplicateSearchNotifier_DuplicateNotifier(HandleRef self, HandleRef ids) { }
  public static void ILrdDuplicateSearchNotifier_director_connect(HandleRef self, ILrdDuplicateSearchNotifier.SwigDelegateILrdDuplicateSearchNotifier_0 d0, ILrdDuplicateSearchNotifier.SwigDelegateILrdDuplicateSearchNotifier_1 d1) { Connect(self, d0, d1); }
}
