// Stand-in for the native core's copy and register executors: copy media files to a folder, register
// media assets in the content database, register still images as a sequence and cancel it, move
// assets' files to the system trash. Their notifiers hear each step.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  /// <summary>A copy of files to a folder: its progress, then its result.</summary>
  internal class CopyJob {
    internal List<string> from;
    internal string folder;
    internal List<KeyValuePair<string, string>> copies = new List<KeyValuePair<string, string>>();
    internal ulong processed, failed, size, copied;
    internal string current = string.Empty;
    internal Listener notifier;
    internal volatile bool canceled;
  }

  static IntPtr NewCopy(IEnumerable<string> files, string folder) {
    List<string> from = files.Where(f => f != null).ToList();
    return Put(new CopyJob { from = from, folder = folder, size = (ulong)from.Where(File.Exists).Sum(f => new System.IO.FileInfo(f).Length) });
  }

  public static IntPtr GetMediaCopyExecuter(HandleRef medias, string destinationFolder) {
    return Call(() => NewCopy(Get<Vec>(medias).OfType<Media>().Select(m => m.Path), destinationFolder));
  }

  public static IntPtr GetMediaAssetCopyExecuter(HandleRef pMediaAsset, string destinationFolder) {
    return Call(() => NewCopy(new[] { Get<Media>(pMediaAsset).Path }, destinationFolder));
  }

  public static void delete_ILrdCopyExecuter(HandleRef self) { Delete(self); }
  public static void ILrdCopyExecuter_Cancel(HandleRef self) { Get<CopyJob>(self).canceled = true; }
  public static void ILrdCopyExecuter_SetProgressUpdater(HandleRef self, HandleRef pNotifier) { Get<CopyJob>(self).notifier = Get<Listener>(pNotifier); }
  public static ulong ILrdCopyExecuter_GetNumberOfFile(HandleRef self) { return (ulong)Get<CopyJob>(self).from.Count; }
  public static ulong ILrdCopyExecuter_GetNumberOfProcessedFile(HandleRef self) { return Get<CopyJob>(self).processed; }
  public static ulong ILrdCopyExecuter_GetFileSize(HandleRef self) { return Get<CopyJob>(self).size; }
  public static ulong ILrdCopyExecuter_GetCopiedFileSize(HandleRef self) { return Get<CopyJob>(self).copied; }
  public static string ILrdCopyExecuter_GetCurrentCopiedFileName(HandleRef self) { return Get<CopyJob>(self).current; }

  /// <summary>Copies each file in turn, a megabyte at a time, telling the notifier after each piece;
  /// a file that can't be copied counts as failed, a cancel stops at once.</summary>
  public static IntPtr ILrdCopyExecuter_Execute(HandleRef self) {
    return Call(() => {
      CopyJob j = Get<CopyJob>(self);
      Directory.CreateDirectory(j.folder);
      foreach (string from in j.from) {
        if (j.canceled) break;
        j.current = Path.GetFileName(from);
        string to = FreeName(j.folder, from);
        try {
          using (FileStream i = File.OpenRead(from))
          using (FileStream o = File.Create(to)) {
            byte[] buffer = new byte[1 << 20];
            int n;
            while (!j.canceled && (n = i.Read(buffer, 0, buffer.Length)) > 0) {
              o.Write(buffer, 0, n);
              j.copied += (ulong)n;
              j.notifier?.Call(0);
            }
          }
          if (j.canceled) {
            File.Delete(to);
            break;
          }
          File.SetLastWriteTimeUtc(to, File.GetLastWriteTimeUtc(from));
          j.copies.Add(new KeyValuePair<string, string>(from, to));
        } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException) {
          j.failed++;
        }
        j.processed++;
        j.notifier?.Call(0);
      }
      j.notifier?.Call(1, j.folder);
      return Put(j);
    });
  }

  public static void delete_ILrdCopyExecuteResult(HandleRef self) { Delete(self); }
  public static ulong ILrdCopyExecuteResult_GetNumberOfFile(HandleRef self) { return (ulong)Get<CopyJob>(self).copies.Count; }
  public static ulong ILrdCopyExecuteResult_GetNumberOfFailedFile(HandleRef self) { return Get<CopyJob>(self).failed; }
  public static string ILrdCopyExecuteResult_GetFromURI(HandleRef self, uint index) { return ConvertFilePathToURI(Get<CopyJob>(self).copies[(int)index].Key); }
  public static string ILrdCopyExecuteResult_GetToURI(HandleRef self, uint index) { return ConvertFilePathToURI(Get<CopyJob>(self).copies[(int)index].Value); }
  public static IntPtr new_ILrdCopyNotifier() { return NewListener(); }
  public static void delete_ILrdCopyNotifier(HandleRef self) { Delete(self); }
  public static void ILrdCopyNotifier_Update(HandleRef self) { }
  public static void ILrdCopyNotifier_CopyFinished(HandleRef self, string str) { }
  public static void ILrdCopyNotifier_director_connect(HandleRef self, ILrdCopyNotifier.SwigDelegateILrdCopyNotifier_0 d0, ILrdCopyNotifier.SwigDelegateILrdCopyNotifier_1 d1) { Connect(self, d0, d1); }

  /// <summary>A register run over media assets: its progress, then the assets it added, found
  /// already registered (unless told not to check) and failed on.</summary>
  internal class RegisterJob {
    internal ContentDB db;
    internal List<string> files;
    internal bool nocheckDuplicate;
    internal ulong processed;
    internal List<ulong>[] ids = { new List<ulong>(), new List<ulong>(), new List<ulong>() };
    internal Listener notifier;
    internal volatile bool canceled;
  }

  public static IntPtr GetRegisterExecutor__SWIG_0(HandleRef db, HandleRef assets, HandleRef tm, bool nocheckDuplicate) {
    return Call(() => Put(new RegisterJob { db = Get<ContentDB>(db), files = Get<Vec>(assets).OfType<Media>().Select(m => m.Path).ToList(), nocheckDuplicate = nocheckDuplicate }));
  }

  public static IntPtr GetRegisterExecutor__SWIG_1(HandleRef db, HandleRef assets, HandleRef tm) { return GetRegisterExecutor__SWIG_0(db, assets, tm, false); }
  public static IntPtr GetRegisterExecutor__SWIG_2(HandleRef db, HandleRef assets) { return GetRegisterExecutor__SWIG_0(db, assets, new HandleRef(null, IntPtr.Zero), false); }
  public static void delete_ILrdRegisterExecutor(HandleRef self) { Delete(self); }
  public static void ILrdRegisterExecutor_Cancel(HandleRef self) { Get<RegisterJob>(self).canceled = true; }
  public static void ILrdRegisterExecutor_SetProgressUpdater(HandleRef self, HandleRef pNotifier) { Get<RegisterJob>(self).notifier = Get<Listener>(pNotifier); }
  public static ulong ILrdRegisterExecutor_GetNumberOfFile(HandleRef self) { return (ulong)Get<RegisterJob>(self).files.Count; }
  public static ulong ILrdRegisterExecutor_GetNumberOfProcessedFile(HandleRef self) { return Get<RegisterJob>(self).processed; }

  public static IntPtr ILrdRegisterExecutor_Execute(HandleRef self) {
    return Call(() => {
      RegisterJob j = Get<RegisterJob>(self);
      foreach (string f in j.files) {
        if (j.canceled) break;
        Result r = RegisterFile(j.db, f, 0, new Vec(), 0);
        ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo info = r.status == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultError ? ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_FAILED
          : r.status == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultDuplicate && !j.nocheckDuplicate ? ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_DUPLICATED
          : ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_SUCCEEDED;
        j.ids[(int)info].Add(r.asset);
        j.processed++;
        j.notifier?.Call(0);
      }
      return Put(j);
    });
  }

  public static void delete_ILrdRegisterExecuteResult(HandleRef self) { Delete(self); }
  public static IntPtr ILrdRegisterExecuteResult_GetAssetIDs(HandleRef self, int info) { return Put(IdVec(Get<RegisterJob>(self).ids[info])); }
  public static ulong ILrdRegisterExecuteResult_GetNumberOfRegisteredFiles(HandleRef self) { return (ulong)Get<RegisterJob>(self).ids[0].Count; }
  public static IntPtr new_ILrdRegisterNotifier() { return NewListener(); }
  public static void delete_ILrdRegisterNotifier(HandleRef self) { Delete(self); }
  public static void ILrdRegisterNotifier_Update(HandleRef self) { }
  public static void ILrdRegisterNotifier_director_connect(HandleRef self, ILrdRegisterNotifier.SwigDelegateILrdRegisterNotifier_0 d0) { Connect(self, d0); }

  // Registering one media asset.
  public static IntPtr Register__SWIG_0(HandleRef db, HandleRef asset, HandleRef tm, HandleRef metadata) {
    return Call(() => {
      RegistrarMetadata m = Get<RegistrarMetadata>(metadata) ?? new RegistrarMetadata();
      return Put(RegisterFile(Get<ContentDB>(db), Get<Media>(asset).Path, m.Rating, m.Tags ?? new Vec(), 0));
    });
  }

  public static IntPtr Register__SWIG_1(HandleRef db, HandleRef asset, HandleRef tm) { return Register__SWIG_0(db, asset, tm, new HandleRef(null, IntPtr.Zero)); }
  public static IntPtr Register__SWIG_2(HandleRef db, HandleRef asset) { return Register__SWIG_0(db, asset, new HandleRef(null, IntPtr.Zero), new HandleRef(null, IntPtr.Zero)); }

  /// <summary>Reads a registered asset's file again; false when the file is not registered.</summary>
  public static bool Update(HandleRef db, HandleRef asset, HandleRef tm) {
    return Call(() => {
      ContentDB d = Get<ContentDB>(db);
      string path = Get<Media>(asset).Path;
      if (d.FindAsset(path) == null) return false;
      RegisterFile(d, path, 0, new Vec(), 0);
      return true;
    });
  }

  public static bool ExistsMediaSource(HandleRef db, HandleRef asset) {
    return Call(() => Get<ContentDB>(db).FindAsset(Get<Media>(asset).Path) != null);
  }

  // Sequences of still images.
  internal const int MaxSequenceLength = 99999;

  internal class SequenceResult {
    internal ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus status;
    internal ulong asset;
  }

  public static IntPtr RegisterAsSequence__SWIG_0(HandleRef db, HandleRef ids, HandleRef tm) {
    return Call(() => {
      ulong[] stills = Get<Vec>(ids).Ids().ToArray();
      if (stills.Length < 2) return Put(new SequenceResult { status = ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResult_NG_FEW });
      if (stills.Length > MaxSequenceLength) return Put(new SequenceResult { status = ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResult_NG_LARGE });
      return Put(new SequenceResult { status = ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResult_OK, asset = Get<ContentDB>(db).AddSequence(stills).id });
    });
  }

  public static IntPtr RegisterAsSequence__SWIG_1(HandleRef db, HandleRef ids) { return RegisterAsSequence__SWIG_0(db, ids, new HandleRef(null, IntPtr.Zero)); }
  public static void delete_ILrdRegisterAsSequenceResult(HandleRef self) { Delete(self); }
  public static int ILrdRegisterAsSequenceResult_GetResultStatus(HandleRef self) { return (int)Get<SequenceResult>(self).status; }
  public static IntPtr ILrdRegisterAsSequenceResult_GetAssetID(HandleRef self) { return Put(new Id(Get<SequenceResult>(self).asset)); }

  public static IntPtr CancelSequence__SWIG_0(HandleRef db, HandleRef assetID, HandleRef tm) {
    return Call(() => Put(IdVec(Get<ContentDB>(db).CancelSequence(Get<Id>(assetID)).Select(a => a.id))));
  }

  public static IntPtr CancelSequence__SWIG_1(HandleRef db, HandleRef assetID) { return CancelSequence__SWIG_0(db, assetID, new HandleRef(null, IntPtr.Zero)); }

  /// <summary>Moves the assets' files to the system trash (or deletes them, nuke) and removes the
  /// assets; those whose files can't be moved go to pending and stay.</summary>
  public static void MoveToSystemTrashBox__SWIG_0(HandleRef db, HandleRef ids, bool bNuke, HandleRef pending) {
    Call(() => {
      ContentDB d = Get<ContentDB>(db);
      List<ulong> removed = new List<ulong>();
      foreach (ulong id in Get<Vec>(ids).Ids().ToList()) {
        Asset a;
        string path;
        lock (d) path = d.assets.TryGetValue(id, out a) ? a.path : null;
        try {
          if (path != null && File.Exists(path)) Trash(path, bNuke);
          removed.Add(id);
        } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is OperationCanceledException || e is PlatformNotSupportedException) {
          if (pending.Handle != IntPtr.Zero) Get<Vec>(pending).Add(new Id(id));
        }
      }
      d.DeleteAssets(removed);
    });
  }

  public static void MoveToSystemTrashBox__SWIG_1(HandleRef db, HandleRef ids, bool bNuke) { MoveToSystemTrashBox__SWIG_0(db, ids, bNuke, new HandleRef(null, IntPtr.Zero)); }

  /// <summary>Deletes a file for good (nuke, or where there is no recycle bin) or moves it to the
  /// system's recycle bin.</summary>
  static void Trash(string path, bool nuke) {
    if (nuke || Environment.OSVersion.Platform != PlatformID.Win32NT) File.Delete(path);
    else Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(path, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
  }
}
