// Stand-in for the core's media controller (ILrdMediaControllerBuilder0/1, ILrdMediaController,
// ILrdMediaControllerChangeListener, ILrdThumbnailManager, ILrdMediaApplicationSettings, ILrdUserSetting).
// The builders open the content database (ContentDB.Open, one database per path) and the thumbnail
// database at the paths the application gives, and the controller holds both, with the application
// settings. The controller's change listener (a director of ContentDB.Listeners.cs) is registered with
// its content database, which tells it every change of assets and albums. Thumbnails are blank pictures
// made on demand (MediaFiles.cs), so the thumbnail database keeps no pictures and has none to complement.
using System;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  internal class ControllerBuilder { public string ContentDBPath; public ContentDB DB; }
  internal class ThumbnailManager { public string Path; }
  internal class ApplicationSettings { public ulong PosterFramePosition; }
  internal class UserSetting { public bool UseQuickSyncVideo; }

  internal class MediaController {
    public ContentDB DB;
    public ThumbnailManager Thumbnails;
    public ApplicationSettings Settings = new ApplicationSettings();
    public Listener Listener;
  }

  static readonly UserSetting userSetting = new UserSetting();
  static string contentDBPath, thumbnailDBPath;

  // DaysCore
  internal static IntPtr CreateMediaControllerBuilder() { return Put(new ControllerBuilder()); }
  internal static IntPtr CreateMediaController(HandleRef db, HandleRef tm) {
    return Put(new MediaController { DB = Get<ContentDB>(db), Thumbnails = Get<ThumbnailManager>(tm) ?? new ThumbnailManager() });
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
    return Call(() => Put(new ControllerBuilder { ContentDBPath = path, DB = ContentDB.Open(path) }));
  }
  internal static IntPtr ILrdMediaControllerBuilder0_OpenContentDBInfo(HandleRef h, string path) { return Call(() => Put(ContentDB.Open(path))); }
  internal static IntPtr ILrdMediaControllerBuilder1_OpenThumnailDB(HandleRef h, string path) {
    ControllerBuilder b = Get<ControllerBuilder>(h);
    contentDBPath = b.ContentDBPath;
    thumbnailDBPath = path;
    return Put(new MediaController { DB = b.DB, Thumbnails = new ThumbnailManager { Path = path } });
  }

  // ILrdMediaController
  static MediaController MC(HandleRef h) { return Get<MediaController>(h); }
  internal static void delete_ILrdMediaController(HandleRef h) {
    MediaController c = MC(h);
    if (c != null && c.Listener != null) c.DB.RemoveListener(c.Listener);
    Delete(h);
  }
  internal static IntPtr ILrdMediaController_GetContentDB(HandleRef h) { return Put(MC(h).DB); }
  internal static IntPtr ILrdMediaController_GetThumbnailManager(HandleRef h) { return Put(MC(h).Thumbnails); }
  internal static IntPtr ILrdMediaController_GetApplicationSettings(HandleRef h) { return Put(MC(h).Settings); }
  internal static void ILrdMediaController_SetChangeListener(HandleRef h, HandleRef listener) {
    MediaController c = MC(h);
    if (c.Listener != null) c.DB.RemoveListener(c.Listener);
    c.Listener = Get<Listener>(listener);
    if (c.Listener != null) c.DB.AddListener(c.Listener);
  }
  internal static void ILrdMediaController_StartThumbnailComplementer(HandleRef h) { }

  // ILrdThumbnailManager, ILrdMediaApplicationSettings, ILrdUserSetting
  internal static void delete_ILrdThumbnailManager(HandleRef h) { Delete(h); }
  internal static void delete_ILrdMediaApplicationSettings(HandleRef h) { Delete(h); }
  internal static ulong ILrdMediaApplicationSettings_GetPosterFramePosition(HandleRef h) { return Get<ApplicationSettings>(h).PosterFramePosition; }
  internal static void ILrdMediaApplicationSettings_SetPosterFramePosition(HandleRef h, ulong position) { Get<ApplicationSettings>(h).PosterFramePosition = position; }
  internal static void delete_ILrdUserSetting(HandleRef h) { Delete(h); }
  internal static void ILrdUserSetting_SetUseQuickSyncVideo(HandleRef h, bool bUse) { userSetting.UseQuickSyncVideo = bUse; }
}
