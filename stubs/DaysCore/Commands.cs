// Stand-in for the native core's device commands and import log commands: register the media files of
// folders in the content database, transfer (bulk import) them to the import folder and register the
// copies with an import log, refresh a folder, open a file for the player; verify an import log against
// the disk and delete what an import brought. The database is the content database (ContentDB.Database.cs):
// an import log records its assets, and their size and dates as registered. Progress listeners hear each step.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  /// <summary>The folder that transfers and bulk imports copy into (one subfolder per device and day)
  /// when the program's settings beside the content database name none.</summary>
  internal static string ImportFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Days");

  /// <summary>The import folder of the settings that the program writes beside the content database
  /// (LrdDaysCoreSettings.UpdateImportFolderPath: Settings.xml, ImportPage's strImportFolder), else ImportFolder.</summary>
  static string ImportFolderOf(ContentDB db) {
    string settings = Path.Combine(Path.GetDirectoryName(db.GetPath()) ?? "", "Settings.xml");
    try {
      string folder = File.Exists(settings) ? System.Xml.Linq.XDocument.Load(settings).Descendants("strImportFolder").Select(e => e.Value).FirstOrDefault() : null;
      return string.IsNullOrEmpty(folder) ? ImportFolder : folder;
    } catch (Exception e) when (e is IOException || e is System.Xml.XmlException) {
      return ImportFolder;
    }
  }

  /// <summary>The outcome of registering one file.</summary>
  internal class Result {
    internal ILrdRegisterResult.LrdRegisterResultStatus status;
    internal ulong asset;
  }

  /// <summary>A device command: its node, its targets, its register settings and its results.</summary>
  internal class DeviceCommand {
    internal LrdMediaDeviceCommandID id;
    internal Node node;
    internal List<Node> nodes = new List<Node>();
    internal List<string> assets = new List<string>();
    internal ContentDB db;
    internal ulong album;
    internal int rating;
    internal Vec tags = new Vec();
    internal string deviceName, formatName;
    internal bool recursive = true, verification, transfer;
    internal List<KeyValuePair<string, Result>> results = new List<KeyValuePair<string, Result>>();
    internal string opened;
    internal volatile bool canceled;

    /// <summary>The media files of the targets; without targets, those of the command's own node.</summary>
    internal List<string> Files() {
      List<Node> folders = nodes.Count == 0 && assets.Count == 0 ? new List<Node> { node } : nodes;
      return folders.SelectMany(n => MediaFiles(n.path, recursive)).Concat(assets.Where(File.Exists)).ToList();
    }
  }

  static bool Removable(Node n) {
    return n.device.type == (int)LrdMediaDeviceType.kLrdMediaDeviceType_Removable || n.device.type == (int)LrdMediaDeviceType.kLrdMediaDeviceType_CD;
  }

  /// <summary>The command a node offers for an id, or IntPtr.Zero where it has none.</summary>
  static IntPtr NewDeviceCommand(Node node, int id) {
    LrdMediaDeviceCommandID cid = (LrdMediaDeviceCommandID)id;
    if (cid == LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_BulkImport && !Removable(node))
      return IntPtr.Zero;
    return Put(new DeviceCommand { id = cid, node = node, deviceName = DisplayName(node) });
  }

  static IntPtr Query(HandleRef command, params LrdMediaDeviceCommandID[] ids) {
    DeviceCommand c = Get<DeviceCommand>(command);
    return c != null && ids.Contains(c.id) ? Put(c) : IntPtr.Zero;
  }

  public static IntPtr QueryRegisterCommandInterface(HandleRef p) { return Query(p, LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register, LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_ContainsDirTag); }
  /// <summary>A register command asked for its transfer interface copies before it registers.</summary>
  public static IntPtr QueryTransferCommandInterface(HandleRef p) {
    IntPtr t = Query(p, LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_BulkImport, LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register);
    if (t != IntPtr.Zero) Get<DeviceCommand>(t).transfer = true;
    return t;
  }

  public static IntPtr QueryBulkImportCommandInterface(HandleRef p) { return Query(p, LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_BulkImport); }
  public static IntPtr QueryOpenPlayerCommandInterface(HandleRef p) { return Query(p, LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_OpenPlayer); }
  public static IntPtr ILrdMediaDeviceRegisterCommand_SWIGUpcast(IntPtr p) { return p; }
  public static IntPtr ILrdMediaDeviceTransferCommand_SWIGUpcast(IntPtr p) { return p; }
  public static IntPtr ILrdMediaDeviceBulkImportCommand_SWIGUpcast(IntPtr p) { return p; }
  public static IntPtr ILrdMediaDeviceOpenPlayerCommand_SWIGUpcast(IntPtr p) { return p; }
  public static void delete_ILrdMediaDeviceCommand(HandleRef self) { Delete(self); }
  public static void delete_ILrdMediaDeviceRegisterCommand(HandleRef self) { Delete(self); }
  public static void delete_ILrdMediaDeviceTransferCommand(HandleRef self) { Delete(self); }
  public static void delete_ILrdMediaDeviceBulkImportCommand(HandleRef self) { Delete(self); }
  public static void delete_ILrdMediaDeviceOpenPlayerCommand(HandleRef self) { Delete(self); }

  public static bool ILrdMediaDeviceCommand_CanExecute(HandleRef self) {
    DeviceCommand c = Get<DeviceCommand>(self);
    switch (c.id) {
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Eject: return Removable(c.node) && Directory.Exists(c.node.device.root);
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_OpenPlayer: return c.assets.Any(File.Exists);
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_ContainsDirTag: return c.nodes.Concat(new[] { c.node }).Any(n => Directory.Exists(Path.Combine(n.path, "DCIM")));
      default: return Directory.Exists(c.node.path);
    }
  }

  public static bool ILrdMediaDeviceCommand_Execute__SWIG_0(HandleRef self, bool bAsync) {
    return Call(() => Execute(Get<DeviceCommand>(self), null));
  }

  public static bool ILrdMediaDeviceCommand_Execute__SWIG_1(HandleRef self, HandleRef pListener) {
    return Call(() => Execute(Get<DeviceCommand>(self), Get<Listener>(pListener)));
  }

  public static void ILrdMediaDeviceCommand_Cancel(HandleRef self) { Get<DeviceCommand>(self).canceled = true; }
  public static void ILrdMediaDeviceCommand_SetTarget(HandleRef self, HandleRef nodes) { Get<DeviceCommand>(self).nodes = new List<Node>(Get<List<Node>>(nodes)); }

  /// <summary>The removable medium (card, disc) the command's node is on.</summary>
  public static IntPtr ILrdMediaDeviceCommand_GetMedia(HandleRef self) {
    Node n = Get<DeviceCommand>(self).node;
    return Removable(n) ? Put(new Media { Path = n.device.root }) : IntPtr.Zero;
  }

  public static void ILrdMediaDeviceRegisterCommand_SetTarget(HandleRef self, HandleRef assets) { Get<DeviceCommand>(self).assets = Get<Vec>(assets).Cast<Media>().Select(m => m.Path).ToList(); }
  public static void ILrdMediaDeviceTransferCommand_SetTarget(HandleRef self, HandleRef assets) { ILrdMediaDeviceRegisterCommand_SetTarget(self, assets); }
  public static void ILrdMediaDeviceOpenPlayerCommand_SetTarget(HandleRef self, HandleRef assets) { ILrdMediaDeviceRegisterCommand_SetTarget(self, assets); }
  public static IntPtr ILrdMediaDeviceRegisterCommand_GetRegisterInfoSetter(HandleRef self) { return Put(Get<DeviceCommand>(self)); }
  public static IntPtr ILrdMediaDeviceTransferCommand_GetRegisterInfoSetter(HandleRef self) { return Put(Get<DeviceCommand>(self)); }
  public static IntPtr ILrdMediaDeviceRegisterCommand_GetRegisterResult(HandleRef self) { return Put(Get<DeviceCommand>(self).results.ToList()); }
  public static IntPtr ILrdMediaDeviceTransferCommand_GetRegisterResult(HandleRef self) { return ILrdMediaDeviceRegisterCommand_GetRegisterResult(self); }
  public static IntPtr ILrdMediaDeviceBulkImportCommand_GetBulkCopyFile(HandleRef self) { return Put(Get<DeviceCommand>(self).Files()); }
  public static void ILrdMediaDeviceBulkImportCommand_SetVerification(HandleRef self, bool bVerify) { Get<DeviceCommand>(self).verification = bVerify; }

  public static IntPtr ILrdMediaDeviceOpenPlayerCommand_GetResult(HandleRef self) {
    return Put(OpenMedia(Get<DeviceCommand>(self).opened));
  }

  // The register settings of a command.
  public static void delete_ILrdMediaDeviceCommandRegisterInfoSetter(HandleRef self) { Delete(self); }
  public static void ILrdMediaDeviceCommandRegisterInfoSetter_SetContentDB(HandleRef self, HandleRef db) { Get<DeviceCommand>(self).db = Get<ContentDB>(db); }
  public static void ILrdMediaDeviceCommandRegisterInfoSetter_SetThumbnailManager(HandleRef self, HandleRef tm) { }

  public static void ILrdMediaDeviceCommandRegisterInfoSetter_SetAssetMetadata(HandleRef self, HandleRef metadata) {
    DeviceCommand c = Get<DeviceCommand>(self);
    RegistrarMetadata m = Get<RegistrarMetadata>(metadata);
    c.rating = m.Rating;
    c.tags = m.Tags ?? new Vec();
  }

  public static void ILrdMediaDeviceCommandRegisterInfoSetter_SetImportLogProperty(HandleRef self, string device_name, string format_name) {
    DeviceCommand c = Get<DeviceCommand>(self);
    c.deviceName = device_name;
    c.formatName = format_name;
  }

  public static void ILrdMediaDeviceCommandRegisterInfoSetter_SetAlbum(HandleRef self, HandleRef albumID) { Id album = Get<Id>(albumID); Get<DeviceCommand>(self).album = album == null ? 0 : album.id; }
  public static void ILrdMediaDeviceCommandRegisterInfoSetter_SetNodeOption(HandleRef self, bool bRecursiveSearch) { Get<DeviceCommand>(self).recursive = bRecursiveSearch; }

  static void Progress(Listener listener, LrdMediaDeviceCommandProgressType type, int current, int total, string msg) {
    if (listener != null) listener.Call(0, (int)type, (uint)current, (uint)total, 0u, msg);
  }

  /// <summary>Registers a file with the rating (favourite), tags and album (0: none), in the import log (0: none),
  /// and keeps the outcome. A file registered already is read again and counts as a duplicate.</summary>
  static Result RegisterFile(ContentDB db, string path, int rating, Vec tags, ulong album, ulong importLog = 0) {
    try {
      Asset a = db.FindAsset(path);
      bool existed = a != null;
      if (existed) {
        ContentDB.Read(a);
        db.Changed(AssetChangeType.kLrsdMACTAssetUpdated, a.id);
      } else {
        a = db.Register(path, importLog);
      }
      Vec ids = IdVec(new[] { a.id });
      if (rating != 0) db.AddFavoriteAsset(ids, rating);
      foreach (Id tag in tags) db.GetTag(tag).AddAsset(a.GetID());
      if (album != 0) db.GetAlbum(new Id(album)).AddAssets(ids);
      return new Result { asset = a.id, status = existed ? ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultDuplicate : ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultSuccess };
    } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ILrdCoreException) {
      return new Result { status = ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultError };
    }
  }

  static bool Execute(DeviceCommand c, Listener listener) {
    c.canceled = false;
    c.results.Clear();
    switch (c.id) {
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register:
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_ContainsDirTag:
        if (c.transfer) return Transfer(c, listener);
        List<string> files = c.Files();
        for (int i = 0; i < files.Count; i++) {
          if (c.canceled) return false;
          Progress(listener, LrdMediaDeviceCommandProgressType.kLrdMediaDeviceCommandProgress_Register, i, files.Count, files[i]);
          c.results.Add(new KeyValuePair<string, Result>(files[i], RegisterFile(c.db, files[i], c.rating, c.tags, c.album)));
        }
        Progress(listener, LrdMediaDeviceCommandProgressType.kLrdMediaDeviceCommandProgress_Register, files.Count, files.Count, string.Empty);
        return true;
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_BulkImport:
        return Transfer(c, listener);
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_RefreshEntireSubtree:
        List<Node> nodes = c.nodes.Count > 0 ? c.nodes : new List<Node> { c.node };
        for (int i = 0; i < nodes.Count; i++) {
          if (c.canceled) return false;
          Progress(listener, LrdMediaDeviceCommandProgressType.kLrdMediaDeviceCommandProgress_Register, i, nodes.Count, nodes[i].path);
          NotifyNodeChanged(ConvertFilePathToURI(nodes[i].path));
        }
        return true;
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Eject:
        return Eject(c.node.device);
      case LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_OpenPlayer:
        c.opened = c.assets.FirstOrDefault(File.Exists);
        return c.opened != null;
      default:
        return false;
    }
  }

  /// <summary>The stand-in's eject (no device is driven here): the drive leaves the known devices and the device
  /// listeners hear that it went (Detach); the next RefreshDevices reads the drives again.</summary>
  static bool Eject(Device device) {
    Listener[] listeners;
    lock (deviceLock) {
      if (knownDevices != null) knownDevices.RemoveAll(d => d.root == device.root);
      listeners = deviceListeners.ToArray();
    }
    foreach (Listener l in listeners) l.Call(0, (int)ILrdMediaDeviceChangeListener.ChangeType.Detach, ConvertFilePathToURI(device.root));
    return true;
  }

  /// <summary>A free name for a copy in a folder: name, name (2), name (3) ...</summary>
  static string FreeName(string folder, string file) {
    string name = Path.GetFileNameWithoutExtension(file), ext = Path.GetExtension(file), to = Path.Combine(folder, name + ext);
    for (int n = 2; File.Exists(to); n++) to = Path.Combine(folder, name + " (" + n + ")" + ext);
    return to;
  }

  /// <summary>Copies the targets' media files, verifies the copies if asked, and registers them in a
  /// new import log. Target folders, and target files of the command's own folder (the import bar's
  /// selection), go to the import folder; target files from elsewhere go to the command's folder.</summary>
  static bool Transfer(DeviceCommand c, Listener listener) {
    List<string> files = c.Files();
    string folder = c.assets.Count > 0 && !c.assets.All(f => string.Equals(Path.GetDirectoryName(f), c.node.path, StringComparison.OrdinalIgnoreCase)) ? c.node.path
      : Path.Combine(ImportFolderOf(c.db), string.Join("_", (c.deviceName ?? "Import").Split(Path.GetInvalidFileNameChars())), DateTime.Now.ToString("yyyy-MM-dd"));
    Directory.CreateDirectory(folder);
    List<string> copies = new List<string>();
    for (int i = 0; i < files.Count; i++) {
      if (c.canceled) return false;
      Progress(listener, LrdMediaDeviceCommandProgressType.kLrdMediaDeviceCommandProgress_Transfer, i, files.Count, files[i]);
      string to = FreeName(folder, files[i]);
      try {
        File.Copy(files[i], to);
        if (c.verification) {
          Progress(listener, LrdMediaDeviceCommandProgressType.kLrdMediaDeviceCommandProgress_Verify, i, files.Count, to);
          if (!File.ReadAllBytes(files[i]).SequenceEqual(File.ReadAllBytes(to))) throw new IOException("The copy differs from " + files[i]);
        }
        copies.Add(to);
      } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
        c.results.Add(new KeyValuePair<string, Result>(files[i], new Result { status = ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultError }));
      }
    }
    Progress(listener, LrdMediaDeviceCommandProgressType.kLrdMediaDeviceCommandProgress_Transfer, files.Count, files.Count, string.Empty);
    if (copies.Count == 0) return true;
    ImportLog log = c.db.CreateImportLog(c.deviceName + " " + DateTime.Now.ToString("g"), c.formatName ?? "", ConvertFilePathToURI(folder),
      ILrdImportLog.LrdImportLogProcessType.LrdImportLogProcessType_e_pm_bulk);
    foreach (string to in copies) c.results.Add(new KeyValuePair<string, Result>(to, RegisterFile(c.db, to, c.rating, c.tags, c.album, log.id)));
    return true;
  }

  // ILrdRegisterResultsMap and ILrdRegisterResult
  public static void delete_ILrdRegisterResultsMap(HandleRef self) { Delete(self); }
  public static uint ILrdRegisterResultsMap_size(HandleRef self) { return (uint)Get<List<KeyValuePair<string, Result>>>(self).Count; }
  public static IntPtr ILrdRegisterResultsMap_getkey(HandleRef self, int index) { return Put(OpenMedia(Get<List<KeyValuePair<string, Result>>>(self)[index].Key)); }
  public static IntPtr ILrdRegisterResultsMap_getvalue(HandleRef self, int index) { return Put(Get<List<KeyValuePair<string, Result>>>(self)[index].Value); }
  public static void delete_ILrdRegisterResult(HandleRef self) { Delete(self); }
  public static int ILrdRegisterResult_GetResultStatus(HandleRef self) { return (int)Get<Result>(self).status; }
  public static IntPtr ILrdRegisterResult_GetAssetID(HandleRef self) { return Put(new Id(Get<Result>(self).asset)); }

  // ILrdBulkCopyFile: the files a bulk import would copy.
  public static void delete_ILrdBulkCopyFile(HandleRef self) { Delete(self); }
  public static ulong ILrdBulkCopyFile_GetTotalFileSize(HandleRef self) { return (ulong)Get<List<string>>(self).Sum(f => new System.IO.FileInfo(f).Length); }

  /// <summary>Whether an earlier import already brought these files (an imported asset of the same name and size).</summary>
  public static bool ExistBulkImage(HandleRef db, HandleRef bulk) {
    List<string> files = Get<List<string>>(bulk);
    ContentDB d = Get<ContentDB>(db);
    lock (d)
      return files != null && files.Any(f => d.assets.Values.Any(a => a.importLog != 0 && a.name == Path.GetFileName(f) && a.size == (ulong)new System.IO.FileInfo(f).Length));
  }

  // The import log commands.
  /// <summary>An import log command: its log, and after a verify what differs.</summary>
  internal class LogCommand {
    internal LrdMediaCommandID id;
    internal ContentDB db;
    internal ImportLog log;
    internal string[] added = new string[0], deleted = new string[0], updated = new string[0];
    internal volatile bool canceled;
  }

  public static IntPtr CreateMediaCommand(int id) {
    return Call(() => {
      if (!Enum.IsDefined(typeof(LrdMediaCommandID), id)) throw Error(unchecked((int)0x80070057), "No media command " + id);
      return Put(new LogCommand { id = (LrdMediaCommandID)id });
    });
  }

  static IntPtr QueryLog(HandleRef p, LrdMediaCommandID id) {
    LogCommand c = Get<LogCommand>(p);
    return c != null && c.id == id ? Put(c) : IntPtr.Zero;
  }

  public static IntPtr QueryImportLogVerifyCommandInterface(HandleRef p) { return QueryLog(p, LrdMediaCommandID.kLrdMediaImportLogVerifyCommandID); }
  public static IntPtr QueryImportLogDeleteCommandInterface(HandleRef p) { return QueryLog(p, LrdMediaCommandID.kLrdMediaImportLogDeleteCommandID); }
  public static IntPtr ILrdMediaImportLogVerifyCommand_SWIGUpcast(IntPtr p) { return p; }
  public static IntPtr ILrdMediaImportLogDeleteCommand_SWIGUpcast(IntPtr p) { return p; }
  public static void delete_ILrdMediaCommand(HandleRef self) { Delete(self); }
  public static void delete_ILrdMediaImportLogVerifyCommand(HandleRef self) { Delete(self); }
  public static void delete_ILrdMediaImportLogDeleteCommand(HandleRef self) { Delete(self); }

  /// <summary>The import log of a database; null where it has none of that ID.</summary>
  static ImportLog LogOf(HandleRef db, HandleRef logID) {
    ContentDB d = Get<ContentDB>(db);
    Id id = Get<Id>(logID);
    return id == null ? null : d.Find(d.logs, id.id);
  }

  static List<Asset> AssetsOf(ImportLog log) {
    lock (log.db) return log.Assets.ToList();
  }

  /// <summary>Whether the asset's file is there as it was registered (same size and write time).</summary>
  static bool Unchanged(Asset a) {
    System.IO.FileInfo f = new System.IO.FileInfo(a.path);
    return f.Exists && (ulong)f.Length == a.size && f.LastWriteTime == a.lastWrite;
  }

  public static void ILrdMediaImportLogVerifyCommand_SetImportLogID(HandleRef self, HandleRef db, HandleRef logID) {
    LogCommand c = Get<LogCommand>(self);
    c.db = Get<ContentDB>(db);
    c.log = LogOf(db, logID);
  }

  public static void ILrdMediaImportLogDeleteCommand_SetImportLogID(HandleRef self, HandleRef db, HandleRef logID) { ILrdMediaImportLogVerifyCommand_SetImportLogID(self, db, logID); }
  public static bool ILrdMediaCommand_CanExecute(HandleRef self) { return Get<LogCommand>(self).log != null; }
  public static void ILrdMediaCommand_Cancel(HandleRef self) { Get<LogCommand>(self).canceled = true; }

  /// <summary>Verify compares the log's assets with the disk (and finds media files made in its folder
  /// since); delete moves the import's files that are unchanged since to the recycle bin, removes
  /// their assets and dates the log deleted.</summary>
  public static bool ILrdMediaCommand_Execute(HandleRef self, HandleRef pListener) {
    return Call(() => {
      LogCommand c = Get<LogCommand>(self);
      c.canceled = false;
      if (c.log == null) return false;
      List<Asset> assets = AssetsOf(c.log);
      string folder = MediaPath(c.log.destination);
      c.deleted = assets.Where(a => !File.Exists(a.path)).Select(a => a.path).ToArray();
      c.updated = assets.Where(a => File.Exists(a.path) && !Unchanged(a)).Select(a => a.path).ToArray();
      c.added = Directory.Exists(folder) ? MediaFiles(folder, true).Where(f => !assets.Any(a => string.Equals(a.path, f, StringComparison.OrdinalIgnoreCase)) && File.GetCreationTime(f) > c.log.date).ToArray() : new string[0];
      if (c.id == LrdMediaCommandID.kLrdMediaImportLogVerifyCommandID || c.canceled) return !c.canceled;
      List<ulong> removed = new List<ulong>();
      bool all = true;
      foreach (Asset a in assets.Where(Unchanged)) {
        if (c.canceled) break;
        try {
          Trash(a.path, false);
          removed.Add(a.id);
        } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is OperationCanceledException) {
          all = false;
        }
      }
      c.db.DeleteAssets(removed);
      if (c.canceled || !all) return false;
      c.log.deleted = DateTime.Now;
      if (Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
      return true;
    });
  }

  public static IntPtr ILrdMediaImportLogVerifyCommand_GetVerifyImportLogResult(HandleRef self) { return Put(Get<LogCommand>(self)); }
  public static void delete_ILrdImportLogVerifyResult(HandleRef self) { Delete(self); }
  public static bool ILrdImportLogVerifyResult_HasDifference(HandleRef self) { LogCommand c = Get<LogCommand>(self); return c.added.Length + c.deleted.Length + c.updated.Length > 0; }
  public static IntPtr ILrdImportLogVerifyResult_GetAddedFiles(HandleRef self) { return Put(new Vec(Get<LogCommand>(self).added)); }
  public static IntPtr ILrdImportLogVerifyResult_GetDeletedFiles(HandleRef self) { return Put(new Vec(Get<LogCommand>(self).deleted)); }
  public static IntPtr ILrdImportLogVerifyResult_GetUpdatedFiles(HandleRef self) { return Put(new Vec(Get<LogCommand>(self).updated)); }
  public static IntPtr new_ILrdMediaCommandProgressListener() { return NewListener(); }
  public static void delete_ILrdMediaCommandProgressListener(HandleRef self) { Delete(self); }
  public static void ILrdMediaCommandProgressListener_director_connect(HandleRef self) { }

  /// <summary>Whether some of the import's files are still there to be moved to the trash.</summary>
  public static bool CanMoveToSystemTrashBox(HandleRef db, HandleRef logID) {
    return Call(() => {
      ImportLog log = LogOf(db, logID);
      return log != null && AssetsOf(log).Any(a => File.Exists(a.path));
    });
  }

  public static bool IsUnchangedBulkImageFiles(HandleRef db, HandleRef logID) {
    return Call(() => {
      ImportLog log = LogOf(db, logID);
      return log != null && AssetsOf(log).All(Unchanged);
    });
  }

  public static bool HasFavoritesOrAlbum(HandleRef db, HandleRef logID) {
    return Call(() => {
      ImportLog log = LogOf(db, logID);
      return log != null && AssetsOf(log).Any(a => a.favorite > 0 || log.db.albums.Any(al => al.assets.Contains(a.id)));
    });
  }

  /// <summary>Import logs have no icon of their own here.</summary>
  public static IntPtr GetImportLogIcon(HandleRef db, HandleRef logID) { return IntPtr.Zero; }
}
