/*
 * Reads back, through native calls, the type and stored values of one smart-catalog condition.
 * GetCriteriaType reports which kind of condition it is, and the other getters return stored
 * values as strings, numbers or new owning wrapper objects. Each getter makes one native call and
 * then throws any exception flagged by SWIGPendingException before returning. Instances come from
 * ILrdAssetSmartCatalogCriteriaCreator or from an ILrdAssetSmartCatalogCriteriaVector's indexer or
 * enumerator.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// One saved condition of a smart catalog, with the values it was made from.
/// </summary>
public class ILrdAssetSmartCatalogCriteria : IDisposable {
  /// <summary>
  /// This native handle is passed to every getter. The HandleRef keeps this wrapper alive for the
  /// length of each call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. Dispose clears it before the delete, so
  /// a repeated Dispose skips the delete.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAssetSmartCatalogCriteria(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetSmartCatalogCriteria obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Releases an owned native object the caller never disposed, through the same Dispose path.
  /// </summary>
  ~ILrdAssetSmartCatalogCriteria() {
    Dispose();
  }

  /// <summary>
  /// Dispose and the finalizer take turns under the lock. When swigCMemOwn is false the handle is
  /// only cleared, and the native object is left alone.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetSmartCatalogCriteria(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType GetCriteriaType() {
    // The native int is cast straight to the enum without a range check. A number outside 0 to 15
    // comes back as an unnamed enum value rather than failing.
    ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType ret = (ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType)DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetCriteriaType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAlbumIDVector GetAlbumIDs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetAlbumIDs(swigCPtr);
    // A zero pointer gives null. Otherwise the caller gets a new owning wrapper and frees the
    // native vector by disposing it, or later through its finalizer.
    ILrdAlbumIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAlbumIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdAssetTypeVector GetAssetTypes() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetAssetTypes(swigCPtr);
    LrdAssetTypeVector ret = (cPtr == IntPtr.Zero) ? null : new LrdAssetTypeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdPeriod GetBetweenDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetBetweenDate(swigCPtr);
    // The ILrdPeriod wrapper is built before the pending check. If that check throws, the built
    // wrapper is never returned and only its finalizer releases it.
    ILrdPeriod ret = (cPtr == IntPtr.Zero) ? null : new ILrdPeriod(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetComment() {
    string ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetComment(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetFileName() {
    string ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetFileName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetSearchText() {
    string ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetSearchText(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The mask is returned as raw bits, and this class gives the individual bits no names.
  /// </summary>
  public virtual uint GetFavoriteBitMask() {
    uint ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetFavoriteBitMask(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The lower and upper bounds come from separate native calls, so reading a range takes two
  /// calls. The managed code does not compare the two values.
  /// </summary>
  public virtual ulong GetDataSizeLower() {
    ulong ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetDataSizeLower(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetDataSizeUpper() {
    ulong ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetDataSizeUpper(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paired with GetDurationSecUpper in the same way as the data-size bounds, and likewise not
  /// compared here.
  /// </summary>
  public virtual ulong GetDurationSecLower() {
    ulong ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetDurationSecLower(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetDurationSecUpper() {
    ulong ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetDurationSecUpper(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStringVector GetExtension() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetExtension(swigCPtr);
    ILrdStringVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the flag bits as the native side reports them, with no managed decoding.
  /// </summary>
  public virtual uint GetFrameRateFlags() {
    uint ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetFrameRateFlags(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual SIZEVector GetFrameSize() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetFrameSize(swigCPtr);
    SIZEVector ret = (cPtr == IntPtr.Zero) ? null : new SIZEVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagIDVector GetTagIDs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetTagIDs(swigCPtr);
    ILrdTagIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetTagName() {
    string ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_GetTagName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IncludeNotSet() {
    bool ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteria_IncludeNotSet(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Values are positional: NO_CRITERIA is 0 and each later name adds one, so ALBUM is 1,
  /// FRAME_RATE is 9 and TEXTSEARCH is 15. Inserting or reordering names shifts every later value
  /// and changes how the cast in GetCriteriaType maps native numbers.
  /// </summary>
  public enum SmartCatalogCriteriaType {
    NO_CRITERIA = 0,
    ALBUM,
    ASSET_TYPES,
    COMMENT,
    DATASIZE,
    DURATION,
    EXTENSION_TAG,
    FAVORITE,
    FILE_NAME,
    FRAME_RATE,
    FRAME_SIZE,
    GPS_RECORD,
    STILLSEQUENCE_TAG,
    TAG,
    TAKE_DATE,
    TEXTSEARCH
  }

}
