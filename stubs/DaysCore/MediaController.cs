// Stand-in for the core's media controller (ILrdMediaControllerBuilder0/1, ILrdMediaController,
// ILrdMediaControllerChangeListener, ILrdThumbnailManager, ILrdMediaApplicationSettings, ILrdUserSetting).
// The builders open the content database (the content-database stand-in, through OpenContentDB) and the
// thumbnail database at the paths the application gives, and the controller holds both, with the
// application settings and the change listener. The content database calls NotifyAssetChange and
// NotifyAlbumChange after each change; they pass it on to the listener of every controller on that
// database. Thumbnails are blank pictures made on demand (MediaFiles.cs), so the thumbnail database keeps
// no pictures and has none to complement.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  internal class ControllerBuilder { public string ContentDBPath; public object DB; }
  internal class ThumbnailManager { public string Path; }
  internal class ApplicationSettings { public ulong PosterFramePosition; }
  internal class UserSetting { public bool UseQuickSyncVideo; }

  /// <summary>The delegates that an ILrdMediaControllerChangeListener director connected.</summary>
  internal class ControllerListener {
    public ILrdMediaControllerChangeListener.SwigDelegateILrdMediaControllerChangeListener_0 OnAssets;
    public ILrdMediaControllerChangeListener.SwigDelegateILrdMediaControllerChangeListener_1 OnAlbums;
  }

  internal class MediaController {
    public object DB;
    public ThumbnailManager Thumbnails;
    public ApplicationSettings Settings = new ApplicationSettings();
    public ControllerListener Listener;
  }

  static readonly List<MediaController> controllers = new List<MediaController>();
  static readonly UserSetting userSetting = new UserSetting();
  static string contentDBPath, thumbnailDBPath;

  static MediaController NewController(object db, ThumbnailManager thumbnails) {
    var c = new MediaController { DB = db, Thumbnails = thumbnails };
    lock (controllers) controllers.Add(c);
    return c;
  }

  static MediaController[] ControllersOf(object db) {
    lock (controllers) return controllers.FindAll(c => c.DB == db && c.Listener != null).ToArray();
  }

  /// <summary>Called by the content database after a change of assets: types and ids are handles of the
  /// LrdAssetChangeTypeVector and ILrdAssetIDVector that it keeps during the call.</summary>
  internal static void NotifyAssetChange(object db, IntPtr types, IntPtr ids) {
    foreach (MediaController c in ControllersOf(db))
      if (c.Listener.OnAssets != null) c.Listener.OnAssets(types, ids);
  }

  /// <summary>Called by the content database after a change of albums (LrdAlbumChangeTypeVector, ILrdAlbumIDVector).</summary>
  internal static void NotifyAlbumChange(object db, IntPtr types, IntPtr ids) {
    foreach (MediaController c in ControllersOf(db))
      if (c.Listener.OnAlbums != null) c.Listener.OnAlbums(types, ids);
  }

  // DaysCore
  internal static IntPtr CreateMediaControllerBuilder() { return Put(new ControllerBuilder()); }
  internal static IntPtr CreateMediaController(HandleRef db, HandleRef tm) {
    return Put(NewController(Get<object>(db), Get<ThumbnailManager>(tm) ?? new ThumbnailManager()));
  }
  internal static IntPtr LrdCreateThumbnailManager() { return Put(new ThumbnailManager { Path = thumbnailDBPath }); }
  internal static IntPtr GetUserSetting() { return Put(userSetting); }
  internal static bool CanUseQuickSyncVideo() { return false; } // the stand-in encodes nothing
  internal static string GetContentDBPath() { return contentDBPath; }
  internal static string GetThumbnailDBPath() { return thumbnailDBPath; }
  static IntPtr posterFrameDefault;
  internal static IntPtr POSTER_FRAME_DEFAULT_POSITION_get() {
    if (posterFrameDefault == IntPtr.Zero) posterFrameDefault = NewFraction(0, 1); // the first frame
    return posterFrameDefault;
  }
  internal static int LrdThumbnailSizeS_get() { return 160; }
  internal static int LrdThumbnailSizeM_get() { return 320; }
  internal static int LrdThumbnailPotisionNumerator_get() { return 0; }
  internal static int LrdThumbnailPotisionDenominator_get() { return 1; }

  // ILrdMediaControllerBuilder0/1
  internal static void delete_ILrdMediaControllerBuilder0(HandleRef h) { Delete(h); }
  internal static void delete_ILrdMediaControllerBuilder1(HandleRef h) { Delete(h); }
  internal static IntPtr ILrdMediaControllerBuilder0_OpenContentDB(HandleRef h, string path) {
    return Call(() => {
      IntPtr db = OpenContentDB(path);
      var b = new ControllerBuilder { ContentDBPath = path, DB = Get<object>(db) };
      Delete(new HandleRef(null, db));
      return Put(b);
    });
  }
  internal static IntPtr ILrdMediaControllerBuilder0_OpenContentDBInfo(HandleRef h, string path) { return Call(() => OpenContentDBInfo(path)); }
  internal static IntPtr ILrdMediaControllerBuilder1_OpenThumnailDB(HandleRef h, string path) {
    ControllerBuilder b = Get<ControllerBuilder>(h);
    contentDBPath = b.ContentDBPath;
    thumbnailDBPath = path;
    return Put(NewController(b.DB, new ThumbnailManager { Path = path }));
  }

  // ILrdMediaController
  static MediaController MC(HandleRef h) { return Get<MediaController>(h); }
  internal static void delete_ILrdMediaController(HandleRef h) {
    lock (controllers) controllers.Remove(MC(h));
    Delete(h);
  }
  internal static IntPtr ILrdMediaController_GetContentDB(HandleRef h) { return Put(MC(h).DB); }
  internal static IntPtr ILrdMediaController_GetThumbnailManager(HandleRef h) { return Put(MC(h).Thumbnails); }
  internal static IntPtr ILrdMediaController_GetApplicationSettings(HandleRef h) { return Put(MC(h).Settings); }
  internal static void ILrdMediaController_SetChangeListener(HandleRef h, HandleRef listener) { MC(h).Listener = Get<ControllerListener>(listener); }
  internal static void ILrdMediaController_StartThumbnailComplementer(HandleRef h) { }

  // ILrdMediaControllerChangeListener: the base handlers do nothing.
  internal static IntPtr new_ILrdMediaControllerChangeListener() { return Put(new ControllerListener()); }
  internal static void delete_ILrdMediaControllerChangeListener(HandleRef h) { Delete(h); }
  internal static void ILrdMediaControllerChangeListener_director_connect(HandleRef h,
      ILrdMediaControllerChangeListener.SwigDelegateILrdMediaControllerChangeListener_0 onAssets,
      ILrdMediaControllerChangeListener.SwigDelegateILrdMediaControllerChangeListener_1 onAlbums) {
    ControllerListener l = Get<ControllerListener>(h);
    l.OnAssets = onAssets;
    l.OnAlbums = onAlbums;
  }
  internal static void ILrdMediaControllerChangeListener_OnChangeListener__SWIG_0(HandleRef h, HandleRef types, HandleRef ids) { }
  internal static void ILrdMediaControllerChangeListener_OnChangeListener__SWIG_1(HandleRef h, HandleRef types, HandleRef ids) { }

  // ILrdThumbnailManager, ILrdMediaApplicationSettings, ILrdUserSetting
  internal static void delete_ILrdThumbnailManager(HandleRef h) { Delete(h); }
  internal static void delete_ILrdMediaApplicationSettings(HandleRef h) { Delete(h); }
  internal static ulong ILrdMediaApplicationSettings_GetPosterFramePosition(HandleRef h) { return Get<ApplicationSettings>(h).PosterFramePosition; }
  internal static void ILrdMediaApplicationSettings_SetPosterFramePosition(HandleRef h, ulong position) { Get<ApplicationSettings>(h).PosterFramePosition = position; }
  internal static void delete_ILrdUserSetting(HandleRef h) { Delete(h); }
  internal static void ILrdUserSetting_SetUseQuickSyncVideo(HandleRef h, bool bUse) { userSetting.UseQuickSyncVideo = bUse; }
}
