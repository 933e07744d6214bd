/*
 * Builds smart-catalog conditions. Each method sends its arguments to a matching native factory
 * through DaysCorePINVOKE and wraps the returned pointer as a new owning
 * ILrdAssetSmartCatalogCriteria, or returns null when the pointer is zero. Apart from the handle,
 * no managed state is kept between calls, so methods may be called in any order and each result is
 * a separate wrapper. Results can be gathered in an ILrdAssetSmartCatalogCriteriaVector and handed
 * to ILrdAssetSmartCatalog.SetSmartCatalogCriterias. Any exception flagged by SWIGPendingException
 * after a native call is thrown before the result is returned.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Makes the saved conditions of smart catalogs.
/// </summary>
public class ILrdAssetSmartCatalogCriteriaCreator : IDisposable {
  /// <summary>
  /// Handle to the native creator, passed as the first argument of every factory call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose deletes the native creator. It is set from the constructor's
  /// cMemoryOwn argument.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAssetSmartCatalogCriteriaCreator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetSmartCatalogCriteriaCreator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetSmartCatalogCriteriaCreator() {
    Dispose();
  }

  /// <summary>
  /// Disposing the creator touches only its own handle. On the managed side, wrappers it already
  /// returned keep their own handles and ownership flags, and they are released by their own
  /// Dispose or finalizer.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetSmartCatalogCriteriaCreator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetSmartCatalogCriteria AlbumIDs(ILrdAlbumIDVector ids) {
    // A null ids vector is passed as a zero handle through getCPtr. No managed null check happens
    // first.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_AlbumIDs(swigCPtr, ILrdAlbumIDVector.getCPtr(ids));
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Uses the same pattern as AlbumIDs: a null types vector becomes a zero handle.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria AssetType(LrdAssetTypeVector types) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_AssetType(swigCPtr, LrdAssetTypeVector.getCPtr(types));
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The six date parts go to native code exactly as given. No range check runs here, so a month of
  /// 13 or a day of 40 is passed through unchanged.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria BetweenDate(int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_BetweenDate(swigCPtr, fromYear, fromMonth, fromDay, toYear, toMonth, toDay);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSmartCatalogCriteria ClipType(LrdClipType type) {
    // The enum is sent as its underlying int, so the native side receives the enum's numeric
    // value.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_ClipType(swigCPtr, (int)type);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSmartCatalogCriteria Comment(string text) {
    // Comment, FileName and Search each pass a single string straight to their own native factory.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_Comment(swigCPtr, text);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSmartCatalogCriteria FileName(string text) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_FileName(swigCPtr, text);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSmartCatalogCriteria Search(string text) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_Search(swigCPtr, text);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The mask bits are passed unchanged as a uint, with no managed validation of which bits are
  /// set.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria FavoriteBitMask(uint mask) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_FavoriteBitMask(swigCPtr, mask);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The bounds are passed in the given order without being compared, so a lower value above the
  /// upper one is not caught here.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria DataSizeRange(ulong lower, ulong upper) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_DataSizeRange(swigCPtr, lower, upper);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Uses the same unchecked lower and upper pattern as DataSizeRange, with both values in whole
  /// seconds as the name states.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria DurationSecRange(ulong lower, ulong upper) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_DurationSecRange(swigCPtr, lower, upper);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A null extensions vector becomes a zero handle. The list's contents are read only on the
  /// native side.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria Extension(ILrdStringVector extensions) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_Extension(swigCPtr, ILrdStringVector.getCPtr(extensions));
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSmartCatalogCriteria FrameRate(uint flags) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_FrameRate(swigCPtr, flags);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Uses the same handle passing as the other vector-based factories: a null sizes vector becomes
  /// a zero handle.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria FrameSize(SIZEVector sizes) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_FrameSize(swigCPtr, SIZEVector.getCPtr(sizes));
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no arguments, because the condition is fixed entirely by which native factory is called.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria HaveGpsLocation() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_HaveGpsLocation(swigCPtr);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// All three arguments go in one native call. A null ids vector becomes a zero handle, while name
  /// and includeNotSet are passed as given.
  /// </summary>
  public virtual ILrdAssetSmartCatalogCriteria TagIDs(ILrdTagIDVector ids, string name, bool includeNotSet) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaCreator_TagIDs(swigCPtr, ILrdTagIDVector.getCPtr(ids), name, includeNotSet);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
