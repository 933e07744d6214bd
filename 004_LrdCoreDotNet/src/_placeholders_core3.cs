// PLACEHOLDER: replaced by core parts 1 and 2 at merge
// The types of core parts 1 and 2 that part 3 names, in the shape gaps/core.md gives, and the hooks
// through which part 3's stand-in reaches their stand-ins (part 1: IDs, vectors, the content
// database; part 2: media assets, media, registrar metadata).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class Core3Placeholder : IDisposable {
  protected HandleRef swigCPtr;
  internal Core3Placeholder(IntPtr cPtr, bool cMemoryOwn) { swigCPtr = new HandleRef(this, cPtr); }
  public virtual void Dispose() { }
}
public class ILrdContentDB : Core3Placeholder { internal ILrdContentDB(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdContentDB x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdAsset : Core3Placeholder { internal ILrdAsset(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdAsset x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdAssetTime : Core3Placeholder { internal ILrdAssetTime(IntPtr p, bool o) : base(p, o) { } }
public class ILrdAssetCalendarDay : Core3Placeholder { internal ILrdAssetCalendarDay(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdAssetCalendarDay x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdAssetIDTime : Core3Placeholder { internal ILrdAssetIDTime(IntPtr p, bool o) : base(p, o) { } }
public class ILrdAssetCriteria : Core3Placeholder { internal ILrdAssetCriteria(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdAssetCriteria x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdAssetIDVector : Core3Placeholder { internal ILrdAssetIDVector(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdAssetIDVector x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdStringVector : Core3Placeholder { internal ILrdStringVector(IntPtr p, bool o) : base(p, o) { } }
public class LrdAssetID : Core3Placeholder { internal LrdAssetID(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(LrdAssetID x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class LrdAlbumID : Core3Placeholder { internal LrdAlbumID(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(LrdAlbumID x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class LrdImportLogID : Core3Placeholder { internal LrdImportLogID(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(LrdImportLogID x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class CtsFraction : Core3Placeholder { internal CtsFraction(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(CtsFraction x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdThumbnailManager : Core3Placeholder { internal ILrdThumbnailManager(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdThumbnailManager x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class LrdAssetRegistrarMetadata : Core3Placeholder { internal LrdAssetRegistrarMetadata(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(LrdAssetRegistrarMetadata x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdMedia : Core3Placeholder { internal ILrdMedia(IntPtr p, bool o) : base(p, o) { } }
public class ILrdMediaVector : Core3Placeholder { internal ILrdMediaVector(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdMediaVector x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdMediaAsset : Core3Placeholder { internal ILrdMediaAsset(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdMediaAsset x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdMediaAssetVector : Core3Placeholder { internal ILrdMediaAssetVector(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdMediaAssetVector x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdMediaApplicationSettings : Core3Placeholder { internal ILrdMediaApplicationSettings(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ILrdMediaApplicationSettings x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class ILrdMediaControllerBuilder0 : Core3Placeholder { internal ILrdMediaControllerBuilder0(IntPtr p, bool o) : base(p, o) { } }
public class ILrdMediaController : Core3Placeholder { internal ILrdMediaController(IntPtr p, bool o) : base(p, o) { } }
public class ILrdMediaPlayer : Core3Placeholder { internal ILrdMediaPlayer(IntPtr p, bool o) : base(p, o) { } }
public class ILrdMediaPlayerView : Core3Placeholder { internal ILrdMediaPlayerView(IntPtr p, bool o) : base(p, o) { } }
public class ILrdUserSetting : Core3Placeholder { internal ILrdUserSetting(IntPtr p, bool o) : base(p, o) { } }
public class ICtsVideoInfo : Core3Placeholder { internal ICtsVideoInfo(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(ICtsVideoInfo x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }
public class CtsProcessTargetField : Core3Placeholder { internal CtsProcessTargetField(IntPtr p, bool o) : base(p, o) { } internal static HandleRef getCPtr(CtsProcessTargetField x) { return x == null ? new HandleRef(null, IntPtr.Zero) : x.swigCPtr; } }

internal partial class DaysCorePINVOKE {
  // Part 1's hooks: IDs and vectors.
  internal static ulong IDOf(HandleRef id) { throw new NotImplementedException(); }                     // .id of an LrdAssetID/LrdAlbumID/LrdImportLogID handle; 0 for a null handle
  internal static IntPtr NewAssetID(ulong id) { throw new NotImplementedException(); }                  // a new LrdAssetID handle
  internal static ulong[] IDsOf(HandleRef ids) { throw new NotImplementedException(); }                 // the ids in an ILrdAssetIDVector/ILrdTagIDVector handle
  internal static IntPtr NewAssetIDVector(IEnumerable<ulong> ids) { throw new NotImplementedException(); }
  internal static void AddAssetID(HandleRef ids, ulong id) { throw new NotImplementedException(); }     // appends to an ILrdAssetIDVector handle
  internal static IntPtr NewStringVector(IEnumerable<string> items) { throw new NotImplementedException(); }
  // Part 1's hooks: the content database behind an ILrdContentDB handle.
  internal static ulong DBRegisterFile(HandleRef db, string path, int rating, ulong[] tags, ulong album, out bool existed) { throw new NotImplementedException(); } // adds an asset for the file with the rating, tags (null: none) and album (0: none) and returns its id; where an asset has this file already (existed) it reads the file again and returns that id
  internal static ulong DBFindAsset(HandleRef db, string path) { throw new NotImplementedException(); }   // the asset registered with this file, or 0
  internal static string DBAssetPath(HandleRef db, ulong asset) { throw new NotImplementedException(); }  // the asset's file, or null
  internal static void DBSetAssetPath(HandleRef db, ulong asset, string path) { throw new NotImplementedException(); } // re-links the asset to a file
  internal static ulong[] DBAssetIDs(HandleRef db, HandleRef criteria) { throw new NotImplementedException(); } // the assets (not in the trash) that the ILrdAssetCriteria handle selects; all of them for a null handle
  internal static void DBRemoveAssets(HandleRef db, ulong[] assets) { throw new NotImplementedException(); }   // removes the assets from the database for good (their files are gone)
  internal static bool DBInFavoriteOrAlbum(HandleRef db, ulong asset) { throw new NotImplementedException(); } // a favourite, or in an album
  internal static ulong DBAddImportLog(HandleRef db, string name, string deviceName, string formatName, string destinationURI, ulong dataSize, ulong[] assets) { throw new NotImplementedException(); } // a new import log (type bulk, imported now, the assets it brought), its id
  internal static ulong[] DBImportLogAssets(HandleRef db, ulong log) { throw new NotImplementedException(); } // the assets the log brought; null for no such log
  internal static void DBMarkImportLogDeleted(HandleRef db, ulong log) { throw new NotImplementedException(); }  // gives the log its deleted date (now)
  internal static ulong DBAddSequence(HandleRef db, ulong[] stills) { throw new NotImplementedException(); } // a sequence asset of the stills, its id
  internal static ulong[] DBCancelSequence(HandleRef db, ulong sequence) { throw new NotImplementedException(); } // removes the sequence, gives back its stills
  // Part 2's hooks: media assets, media and registrar metadata.
  internal static IntPtr NewMediaAsset(string path) { throw new NotImplementedException(); }            // an ILrdMediaAsset handle for a file
  internal static string MediaAssetPath(HandleRef asset) { throw new NotImplementedException(); }       // the file behind an ILrdMediaAsset handle
  internal static string[] MediaAssetVectorPaths(HandleRef assets) { throw new NotImplementedException(); } // the files of an ILrdMediaAssetVector handle
  internal static IntPtr NewMedia(string path) { throw new NotImplementedException(); }                 // an ILrdMedia handle for a file or a medium's root folder
  internal static string[] MediaVectorPaths(HandleRef medias) { throw new NotImplementedException(); }      // the files of an ILrdMediaVector handle
  internal static int MetadataRating(HandleRef metadata) { throw new NotImplementedException(); }           // LrdAssetRegistrarMetadata.rating
  internal static ulong[] MetadataTags(HandleRef metadata) { throw new NotImplementedException(); }        // the ids of LrdAssetRegistrarMetadata.tags; empty for none
  // DaysCore functions of parts 1 and 2.
  public static IntPtr MakeProcessTargetField(uint i, uint n) { throw new NotImplementedException(); }
  public static int GetField(HandleRef field) { throw new NotImplementedException(); }
  public static IntPtr CreateAssetTime() { throw new NotImplementedException(); }
  public static IntPtr LrdCreateContentDB() { throw new NotImplementedException(); }
  public static IntPtr CreateMedia__SWIG_0(HandleRef a, HandleRef t, HandleRef s) { throw new NotImplementedException(); }
  public static IntPtr CreateMedia__SWIG_1(HandleRef a, HandleRef t) { throw new NotImplementedException(); }
  public static IntPtr CreateMedia__SWIG_2(HandleRef a) { throw new NotImplementedException(); }
  public static IntPtr GetRepresentativeAsset(HandleRef day) { throw new NotImplementedException(); }
  public static IntPtr CreateMediaControllerBuilder() { throw new NotImplementedException(); }
  public static IntPtr CreateMediaController(HandleRef db, HandleRef tm) { throw new NotImplementedException(); }
  public static IntPtr POSTER_FRAME_DEFAULT_POSITION_get() { throw new NotImplementedException(); }
  public static IntPtr LrdCreateMediaPlayer() { throw new NotImplementedException(); }
  public static IntPtr LrdCreateMediaPlayerView() { throw new NotImplementedException(); }
  public static IntPtr LrdCreateThumbnailManager() { throw new NotImplementedException(); }
  public static string ConvertFrame2TimeCodeString(int frame, HandleRef info, bool df) { throw new NotImplementedException(); }
  public static int ConvertSec2Frame(ulong sec, HandleRef rate, int total) { throw new NotImplementedException(); }
  public static IntPtr GetUserSetting() { throw new NotImplementedException(); }
  public static bool CanUseQuickSyncVideo() { throw new NotImplementedException(); }
  public static string GetContentDBPath() { throw new NotImplementedException(); }
  public static string GetThumbnailDBPath() { throw new NotImplementedException(); }
  public static int LrdThumbnailSizeS_get() { return 0; }
  public static int LrdThumbnailSizeM_get() { return 0; }
  public static int LrdThumbnailPotisionNumerator_get() { return 0; }
  public static int LrdThumbnailPotisionDenominator_get() { return 1; }
}
