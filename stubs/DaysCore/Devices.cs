// Stand-in for the native core's media device manager: the drives of this machine as devices, their
// folders as device nodes, the favourite folders (kept in a file of the data folder), a folder's media
// files as media assets, and the device and node change listeners.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  /// <summary>A device: a ready drive of this machine.</summary>
  internal class Device {
    internal string root;
    internal int type;
  }

  /// <summary>A device node: a folder (or drive root) of a device.</summary>
  internal class Node {
    internal string path;
    internal Device device;
  }

  static readonly object deviceLock = new object();
  static readonly List<Listener> deviceListeners = new List<Listener>();
  static readonly List<Listener> nodeListeners = new List<Listener>();
  static readonly HashSet<string> expandedNodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
  static List<Device> knownDevices;

  static string FavoritesFile {
    get { return Path.Combine(dataFolder, "FavoriteFolders.txt"); }
  }

  /// <summary>A file of a kind the media layer opens (MediaFiles.cs).</summary>
  internal static bool IsMediaFile(string path) {
    string ext = Path.GetExtension(path).ToLowerInvariant();
    return Has(stillExtensions, ext) || Has(movieExtensions, ext) || Has(videoExtensions, ext) || Has(audioExtensions, ext);
  }

  /// <summary>The media files of a folder, with its subfolders when recursive; unreadable folders are skipped.</summary>
  internal static List<string> MediaFiles(string folder, bool recursive) {
    List<string> files = new List<string>();
    try {
      files.AddRange(Directory.GetFiles(folder).Where(IsMediaFile).OrderBy(f => f, StringComparer.OrdinalIgnoreCase));
      if (recursive)
        foreach (string d in Directory.GetDirectories(folder)) files.AddRange(MediaFiles(d, true));
    } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
    }
    return files;
  }

  static List<Device> ReadDevices() {
    List<Device> devices = new List<Device>();
    foreach (DriveInfo d in DriveInfo.GetDrives()) {
      if (!d.IsReady) continue;
      int type = d.DriveType == DriveType.Fixed ? (int)LrdMediaDeviceType.kLrdMediaDeviceType_InternalHDD
        : d.DriveType == DriveType.Removable ? (int)LrdMediaDeviceType.kLrdMediaDeviceType_Removable
        : d.DriveType == DriveType.CDRom ? (int)LrdMediaDeviceType.kLrdMediaDeviceType_CD
        : d.DriveType == DriveType.Network ? (int)LrdMediaDeviceType.kLrdMediaDeviceType_Network
        : (int)LrdMediaDeviceType.kLrdMediaDeviceType_Unknown;
      devices.Add(new Device { root = d.RootDirectory.FullName, type = type });
    }
    return devices;
  }

  static List<Device> Devices() {
    lock (deviceLock) {
      if (knownDevices == null) knownDevices = ReadDevices();
      return knownDevices;
    }
  }

  /// <summary>The node of an existing folder, on the device whose root holds it; null otherwise.</summary>
  static Node NodeOf(string path) {
    if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return null;
    path = Path.GetFullPath(path);
    Device device = Devices().Where(d => path.StartsWith(d.root, StringComparison.OrdinalIgnoreCase)).OrderByDescending(d => d.root.Length).FirstOrDefault()
      ?? new Device { root = Path.GetPathRoot(path), type = (int)LrdMediaDeviceType.kLrdMediaDeviceType_Unknown };
    return new Node { path = path, device = device };
  }

  static List<string> Favorites() {
    try {
      return File.Exists(FavoritesFile) ? File.ReadAllLines(FavoritesFile).Where(l => l.Length > 0).ToList() : new List<string>();
    } catch (IOException) {
      return new List<string>();
    }
  }

  static void NotifyNodeChanged(string uri) {
    Listener[] listeners;
    lock (deviceLock) listeners = nodeListeners.ToArray();
    foreach (Listener l in listeners) l.Call(0, uri);
  }

  // ILrdMediaDeviceManager
  public static IntPtr GetMediaDeviceManager() { return Put(new object()); }
  public static void delete_ILrdMediaDeviceManager(HandleRef self) { Delete(self); }
  public static IntPtr ILrdMediaDeviceManager_GetDevices(HandleRef self) { return Put(Devices().ToList()); }

  /// <summary>Reads the drives again and tells the device listeners which went, which came and which
  /// are found again.</summary>
  public static void ILrdMediaDeviceManager_RefreshDevices(HandleRef self) {
    Call(() => {
      List<Device> before, now = ReadDevices();
      Listener[] listeners;
      lock (deviceLock) {
        before = knownDevices ?? new List<Device>();
        knownDevices = now;
        listeners = deviceListeners.ToArray();
      }
      foreach (Device d in before.Where(b => !now.Any(n => n.root == b.root)))
        foreach (Listener l in listeners) l.Call(0, (int)ILrdMediaDeviceChangeListener.ChangeType.Detach, ConvertFilePathToURI(d.root));
      foreach (Device d in now)
        foreach (Listener l in listeners)
          l.Call(0, (int)(before.Any(b => b.root == d.root) ? ILrdMediaDeviceChangeListener.ChangeType.ReDiscover : ILrdMediaDeviceChangeListener.ChangeType.Attach), ConvertFilePathToURI(d.root));
    });
  }

  public static IntPtr ILrdMediaDeviceManager_GetFavoriteNodes(HandleRef self) {
    return Put(Favorites().Select(NodeOf).Where(n => n != null).ToList());
  }

  public static bool ILrdMediaDeviceManager_RegisterFavoriteNode(HandleRef self, string uri) {
    return Call(() => {
      Node node = NodeOf(MediaPath(uri));
      if (node == null) return false;
      lock (deviceLock) {
        List<string> favorites = Favorites();
        if (favorites.Contains(node.path, StringComparer.OrdinalIgnoreCase)) return false;
        favorites.Add(node.path);
        Directory.CreateDirectory(dataFolder);
        File.WriteAllLines(FavoritesFile, favorites);
      }
      NotifyNodeChanged(ConvertFilePathToURI(node.path));
      return true;
    });
  }

  public static bool ILrdMediaDeviceManager_UnregisterFavoriteNode(HandleRef self, string uri) {
    return Call(() => {
      string path = MediaPath(uri);
      lock (deviceLock) {
        List<string> favorites = Favorites();
        if (favorites.RemoveAll(f => string.Equals(f.TrimEnd('\\', '/'), path.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase)) == 0) return false;
        File.WriteAllLines(FavoritesFile, favorites);
      }
      NotifyNodeChanged(uri);
      return true;
    });
  }

  public static bool ILrdMediaDeviceManager_RegisterFavoriteNodeByFilePath(HandleRef self, string path) {
    string uri = ConvertFilePathToURI(path);
    return uri != null && ILrdMediaDeviceManager_RegisterFavoriteNode(self, uri);
  }

  public static IntPtr ILrdMediaDeviceManager_GetDevice(HandleRef self, string uri) {
    Node node = NodeOf(MediaPath(uri));
    return node == null ? IntPtr.Zero : Put(node.device);
  }

  public static IntPtr ILrdMediaDeviceManager_GetDeviceNode(HandleRef self, string uri) {
    return Put(NodeOf(MediaPath(uri)));
  }

  public static void ILrdMediaDeviceManager_RegisterMediaDeviceChangeListener(HandleRef self, HandleRef listener) {
    Listener d = Get<Listener>(listener);
    if (d != null) lock (deviceLock) deviceListeners.Add(d);
  }

  public static bool ILrdMediaDeviceManager_UnregisterMediaDeviceChangeListener(HandleRef self, HandleRef listener) {
    lock (deviceLock) return deviceListeners.Remove(Get<Listener>(listener));
  }

  public static void ILrdMediaDeviceManager_RegisterMediaDeviceNodeChangeListener(HandleRef self, HandleRef listener) {
    Listener d = Get<Listener>(listener);
    if (d != null) lock (deviceLock) nodeListeners.Add(d);
  }

  public static bool ILrdMediaDeviceManager_UnregisterMediaDeviceNodeChangeListener(HandleRef self, HandleRef listener) {
    lock (deviceLock) return nodeListeners.Remove(Get<Listener>(listener));
  }

  public static IntPtr ILrdMediaDeviceManager_GetMediaAsset__SWIG_0(HandleRef self, string uri) {
    return Put(OpenMedia(MediaPath(uri)));
  }

  /// <summary>Media assets are known here by their URI only.</summary>
  public static IntPtr ILrdMediaDeviceManager_GetMediaAsset__SWIG_1(HandleRef self, ulong mediaAssetID) { return IntPtr.Zero; }

  // ILrdMediaDevice and the device vector
  public static void delete_ILrdMediaDevice(HandleRef self) { Delete(self); }
  public static IntPtr ILrdMediaDevice_GetRootNode(HandleRef self) { return Put(NodeOf(Get<Device>(self).root)); }
  public static string ILrdMediaDevice_GetURI(HandleRef self) { return ConvertFilePathToURI(Get<Device>(self).root); }
  public static int ILrdMediaDevice_GetMediaDeviceType(HandleRef self) { return Get<Device>(self).type; }

  /// <summary>The kind of the device whose root a media is (a device command's media); Unknown for other media.</summary>
  internal static int ILrdMedia_GetType(HandleRef self) {
    Media m = Get<Media>(self);
    Device d = Devices().FirstOrDefault(x => string.Equals(x.root, m.Path, StringComparison.OrdinalIgnoreCase));
    return d != null ? d.type : (int)LrdMediaDeviceType.kLrdMediaDeviceType_Unknown;
  }

  /// <summary>A device kind as the import bar names it.</summary>
  internal static string ConvertMediaIDToMediaString(int type) {
    switch ((LrdMediaDeviceType)type) {
      case LrdMediaDeviceType.kLrdMediaDeviceType_InternalHDD: return "Local disk";
      case LrdMediaDeviceType.kLrdMediaDeviceType_Removable: return "Removable disk";
      case LrdMediaDeviceType.kLrdMediaDeviceType_CD: return "CD/DVD";
      case LrdMediaDeviceType.kLrdMediaDeviceType_Network: return "Network drive";
      default: return "Media";
    }
  }
  public static void delete_ILrdMediaDeviceVector(HandleRef self) { Delete(self); }
  public static uint ILrdMediaDeviceVector_size(HandleRef self) { return (uint)Get<List<Device>>(self).Count; }
  public static IntPtr ILrdMediaDeviceVector_getitem(HandleRef self, int index) { return Call(() => Put(Get<List<Device>>(self)[index])); }

  // ILrdMediaDeviceNode
  public static void delete_ILrdMediaDeviceNode(HandleRef self) { Delete(self); }
  public static int ILrdMediaDeviceNode_GetMediaDeviceType(HandleRef self) { return Get<Node>(self).device.type; }

  public static string ILrdMediaDeviceNode_GetDisplayName(HandleRef self) {
    return DisplayName(Get<Node>(self));
  }

  /// <summary>A folder's name; a drive's volume label and root.</summary>
  static string DisplayName(Node n) {
    if (n.path != n.device.root) return Path.GetFileName(n.path.TrimEnd('\\', '/'));
    try {
      string label = new DriveInfo(n.device.root).VolumeLabel;
      return string.IsNullOrEmpty(label) ? n.device.root : label + " (" + n.device.root.TrimEnd('\\') + ")";
    } catch (Exception e) when (e is IOException || e is ArgumentException || e is UnauthorizedAccessException) {
      return n.device.root;
    }
  }

  public static string ILrdMediaDeviceNode_GetName(HandleRef self) {
    Node n = Get<Node>(self);
    return n.path == n.device.root ? n.path : Path.GetFileName(n.path.TrimEnd('\\', '/'));
  }

  public static string ILrdMediaDeviceNode_GetURI(HandleRef self) { return ConvertFilePathToURI(Get<Node>(self).path); }
  public static IntPtr ILrdMediaDeviceNode_GetIcon(HandleRef self) { return IntPtr.Zero; }

  /// <summary>The file system of the node's drive.</summary>
  public static string ILrdMediaDeviceNode_GetFormatName(HandleRef self) {
    try {
      return new DriveInfo(Get<Node>(self).device.root).DriveFormat;
    } catch (Exception e) when (e is IOException || e is ArgumentException || e is UnauthorizedAccessException) {
      return string.Empty;
    }
  }

  public static string ILrdMediaDeviceNode_GetDeviceURI(HandleRef self) { return ConvertFilePathToURI(Get<Node>(self).device.root); }
  public static IntPtr ILrdMediaDeviceNode_GetCancelableGetMediaAssets(HandleRef self) { return Put(Get<Node>(self)); }
  public static IntPtr ILrdMediaDeviceNode_GetCancelableGetNodes(HandleRef self) { return Put(new NodeFetch { node = Get<Node>(self) }); }
  public static void delete_ILrdCancelableGetMediaAssets(HandleRef self) { Delete(self); }
  public static void delete_ILrdCancelableGetNodes(HandleRef self) { Delete(self); }

  /// <summary>A fetch of a node's child folders; once cancelled it reads no further folder.</summary>
  internal class NodeFetch {
    internal Node node;
    internal volatile bool canceled;
  }

  /// <summary>The node's child folders, on the same device, sorted by name; an unreadable folder has none.</summary>
  public static IntPtr ILrdCancelableGetNodes_GetNodes(HandleRef self) {
    NodeFetch fetch = Get<NodeFetch>(self);
    List<Node> nodes = new List<Node>();
    try {
      foreach (string d in Directory.GetDirectories(fetch.node.path).OrderBy(d => d, StringComparer.OrdinalIgnoreCase)) {
        if (fetch.canceled) break;
        nodes.Add(new Node { path = d, device = fetch.node.device });
      }
    } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
    }
    return Put(nodes);
  }

  /// <summary>The tree cancels from its own thread, also after the fetch's proxy is gone.</summary>
  public static void ILrdCancelableGetNodes_Cancel(HandleRef self) {
    NodeFetch fetch = Get<NodeFetch>(self);
    if (fetch != null) fetch.canceled = true;
  }

  public static void ILrdMediaDeviceNode_SetExpand(HandleRef self, bool expand) {
    lock (deviceLock) {
      if (expand) expandedNodes.Add(Get<Node>(self).path);
      else expandedNodes.Remove(Get<Node>(self).path);
    }
  }

  public static bool ILrdMediaDeviceNode_IsExpanded(HandleRef self) {
    lock (deviceLock) return expandedNodes.Contains(Get<Node>(self).path);
  }

  /// <summary>The node reads the disk on every call, so there is no cache to clear.</summary>
  public static void ILrdMediaDeviceNode_ClearCache(HandleRef self) { }

  public static IntPtr ILrdMediaDeviceNode_GetCommand(HandleRef self, int id, int source) {
    return Call(() => NewDeviceCommand(Get<Node>(self), id));
  }

  // ILrdMediaDeviceNodeVector
  public static IntPtr new_ILrdMediaDeviceNodeVector() { return Put(new List<Node>()); }
  public static void delete_ILrdMediaDeviceNodeVector(HandleRef self) { Delete(self); }
  public static void ILrdMediaDeviceNodeVector_Add(HandleRef self, HandleRef x) { Get<List<Node>>(self).Add(Get<Node>(x)); }
  public static uint ILrdMediaDeviceNodeVector_size(HandleRef self) { return (uint)Get<List<Node>>(self).Count; }
  public static IntPtr ILrdMediaDeviceNodeVector_getitem(HandleRef self, int index) { return Call(() => Put(Get<List<Node>>(self)[index])); }

  // The directors of the device and node listeners.
  public static IntPtr new_ILrdMediaDeviceChangeListener() { return NewListener(); }
  public static void delete_ILrdMediaDeviceChangeListener(HandleRef self) { Delete(self); }
  public static void ILrdMediaDeviceChangeListener_OnChangeListener(HandleRef self, int type, string uri) { }
  public static void ILrdMediaDeviceChangeListener_director_connect(HandleRef self, ILrdMediaDeviceChangeListener.SwigDelegateILrdMediaDeviceChangeListener_0 d0) { Connect(self, d0); }
  public static IntPtr new_ILrdMediaDeviceNodeChangeListener() { return NewListener(); }
  public static void delete_ILrdMediaDeviceNodeChangeListener(HandleRef self) { Delete(self); }
  public static void ILrdMediaDeviceNodeChangeListener_OnChangeListener(HandleRef self, string uri) { }
  public static void ILrdMediaDeviceNodeChangeListener_director_connect(HandleRef self, ILrdMediaDeviceNodeChangeListener.SwigDelegateILrdMediaDeviceNodeChangeListener_0 d0) { Connect(self, d0); }
  public static IntPtr new_ILrdMediaDeviceCommandProgressListener() { return NewListener(); }
  public static void delete_ILrdMediaDeviceCommandProgressListener(HandleRef self) { Delete(self); }
  public static void ILrdMediaDeviceCommandProgressListener_OnProgressChanged(HandleRef self, int type, uint current, uint total, uint remaining_time, string msg) { }
  public static void ILrdMediaDeviceCommandProgressListener_director_connect(HandleRef self, ILrdMediaDeviceCommandProgressListener.SwigDelegateILrdMediaDeviceCommandProgressListener_0 d0) { Connect(self, d0); }

  // ILrdMediaDeviceStore: the removable media and discs in the drives.
  public static void delete_ILrdMediaDeviceStore(HandleRef self) { Delete(self); }

  static List<Device> StoreMedia() {
    return Devices().Where(d => d.type == (int)LrdMediaDeviceType.kLrdMediaDeviceType_Removable || d.type == (int)LrdMediaDeviceType.kLrdMediaDeviceType_CD).ToList();
  }

  public static uint ILrdMediaDeviceStore_GetRegistedMediaListLength(HandleRef self) { return (uint)StoreMedia().Count; }

  public static IntPtr ILrdMediaDeviceStore_GetRegistedMedia(HandleRef self, uint index) {
    List<Device> media = StoreMedia();
    return index < media.Count ? Put(new Media { Path = media[(int)index].root }) : IntPtr.Zero;
  }
}
