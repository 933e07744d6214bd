/*
 * Builds native asset conditions. Each method turns its arguments into native form: wrappers
 * become handles, enums become ints, and strings and numbers pass as they are. It then calls the
 * matching DaysCorePINVOKE function on the held creator pointer, wraps the result in a new owning
 * ILrdAssetCriteria, and rethrows any exception the native side left pending. Single conditions
 * such as AlbumID, TagIDs or Search can be joined with And and Or. Arguments stay owned by the
 * caller and are not disposed here.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Makes asset criteria for a content database.
/// </summary>
public class ILrdAssetCriteriaCreator : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose or the finalizer deletes the native creator.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAssetCriteriaCreator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetCriteriaCreator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetCriteriaCreator() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // The flag is cleared before the delete, so a second Dispose cannot free the creator
          // again.
          DaysCorePINVOKE.delete_ILrdAssetCriteriaCreator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetCriteria And(ILrdAssetCriteria a, ILrdAssetCriteria b) {
    // a and b go by handle and stay owned by the caller; a null one is sent as a zero handle.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_And(swigCPtr, ILrdAssetCriteria.getCPtr(a), ILrdAssetCriteria.getCPtr(b));
    // A zero pointer from native becomes null, and passing that null into a later And or Or would
    // send a zero handle.
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria Or(ILrdAssetCriteria a, ILrdAssetCriteria b) {
    // Handles its arguments the same way as And; only the native function differs.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Or(swigCPtr, ILrdAssetCriteria.getCPtr(a), ILrdAssetCriteria.getCPtr(b));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria AssetIDs(ILrdAssetIDVector ids) {
    // The whole ID vector goes as one handle, not element by element.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AssetIDs(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria AlbumID(LrdAlbumID id) {
    // AlbumID takes a single LrdAlbumID wrapper, while AlbumIDs below takes a vector of them.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AlbumID(swigCPtr, LrdAlbumID.getCPtr(id));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria AlbumIDs(ILrdAlbumIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AlbumIDs(swigCPtr, ILrdAlbumIDVector.getCPtr(ids));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria AssetAlbum(ILrdAssetAlbum album) {
    // Takes the album object itself, passed by the album's handle, rather than its ID.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AssetAlbum(swigCPtr, ILrdAssetAlbum.getCPtr(album));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria TagID(LrdTagID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_TagID(swigCPtr, LrdTagID.getCPtr(id));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria TagIDs(ILrdTagIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_TagIDs(swigCPtr, ILrdTagIDVector.getCPtr(ids));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria NotSetTag(string category) {
    // The category string goes to native code as it is; nothing here checks for null or empty.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_NotSetTag(swigCPtr, category);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria ImportLogID(LrdImportLogID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ImportLogID(swigCPtr, LrdImportLogID.getCPtr(id));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType type) {
    // The enum is sent as its integer value, 0 to 3 for the declared members. A cast value outside
    // that range is not checked here.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_NonDisplayFilter(swigCPtr, (int)type);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria AssetType(LrdAssetType type) {
    // LrdAssetType, and LrdClipType below, are also sent as ints.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AssetType(swigCPtr, (int)type);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria ClipType(LrdClipType type) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ClipType(swigCPtr, (int)type);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria Favorite(int favorite) {
    // This overload takes a signed value and calls the first native Favorite function. The uint
    // overload with orHigher calls the second, so the two overloads are not interchangeable.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Favorite__SWIG_0(swigCPtr, favorite);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria Favorite(uint favorite, bool orHigher) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Favorite__SWIG_1(swigCPtr, favorite, orHigher);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria Search(string text) {
    // Search, Comment, FileName and URI each take one string and differ only in the native
    // function they call.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Search(swigCPtr, text);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria Comment(string text) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Comment(swigCPtr, text);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria FileName(string text) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FileName(swigCPtr, text);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria URI(string uri) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_URI(swigCPtr, uri);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria Extension(ILrdStringVector extensions) {
    // The extensions vector goes as one handle; its strings are not read on the managed side.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Extension(swigCPtr, ILrdStringVector.getCPtr(extensions));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria BetweenDate(int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
    // The six date parts go as separate ints with no check here, so a month of 13 reaches native
    // code unchanged.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_BetweenDate(swigCPtr, fromYear, fromMonth, fromDay, toYear, toMonth, toDay);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria DataSize(ulong size, LrdCoreDotNet.AssetCompareFlag flag) {
    // The compare flag is sent as an int. size is an unsigned 64-bit value, so it cannot be
    // negative.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_DataSize(swigCPtr, size, (int)flag);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria DurationSec(ulong sec, LrdCoreDotNet.AssetCompareFlag flag) {
    // Built like DataSize, with the duration given in seconds.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_DurationSec(swigCPtr, sec, (int)flag);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria FrameRate(uint flags) {
    // flags is a raw unsigned value passed straight through; only the native side reads its bits.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FrameRate(swigCPtr, flags);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria FrameSize(SIZEVector sizes) {
    // The frame sizes go as one SIZEVector handle.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FrameSize(swigCPtr, SIZEVector.getCPtr(sizes));
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Members are sent by their integer value, so renumbering them changes what native code
  /// receives.
  /// </summary>
  public enum NonDisplayFilterType {
    DISPLAY = 0,
    NON_DISPLAY = 1,
    AI_NONDISP_BECAUSE_VOLUME_DELETED = 2,
    AI_NONDISP_BECAUSE_PHYSICALLY_DELETED = 3
  }

}
