/*
 * Reads the properties of one native asset, with one native call per getter. Each call is followed
 * by a check that rethrows any native error left pending. Text comes back as managed strings,
 * numbers and flags directly, and enum values by casting the native integer. Object results come
 * back as new owning wrappers, or null for a zero pointer. The reader owns or borrows its native
 * object as its creator set it, and every getter is virtual, so a subclass may replace it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Reads the properties of an asset.
/// </summary>
public class ILrdAssetReader : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native reader on Dispose.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAssetReader(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetReader obj) {
    // A null reader gives a zero handle, so a native call taking a reader receives a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetReader() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // Once the handle is zero, the body is skipped, so repeated Dispose calls do nothing
      // further.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetReader(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdAssetID GetID() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetID(swigCPtr);
    // Each call returns a new LrdAssetID that owns its native object, and it is disposed
    // separately from the reader.
    LrdAssetID ret = (cPtr == IntPtr.Zero) ? null : new LrdAssetID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetURI() {
    // The native string is marshalled into a new managed string on each call.
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetOriginalURI() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetOriginalURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetComment() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetComment(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdAssetType GetAssetType() {
    // The cast does not check the value, so a native number outside the LrdAssetType members
    // becomes an unnamed enum value.
    LrdAssetType ret = (LrdAssetType)DaysCorePINVOKE.ILrdAssetReader_GetAssetType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdClipType GetClipType() {
    // Uses the same unchecked cast as GetAssetType, here to LrdClipType.
    LrdClipType ret = (LrdClipType)DaysCorePINVOKE.ILrdAssetReader_GetClipType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetTime GetShootDate() {
    // Calls a different native entry point than the overload taking local. Which time it returns
    // is decided natively.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetShootDate__SWIG_0(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetTime GetShootDate(bool local) {
    // local is passed unchanged to the native call.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetShootDate__SWIG_1(swigCPtr, local);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetTime GetImportDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetImportDate(swigCPtr);
    // As with the shoot dates, a zero native pointer comes back as null, so callers must check for
    // it.
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetTime GetLastWriteDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetLastWriteDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetImportName() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetImportName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetDataSize() {
    // Returned as an unsigned 64-bit value straight from the native call.
    ulong ret = DaysCorePINVOKE.ILrdAssetReader_GetDataSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetFavorite() {
    int ret = DaysCorePINVOKE.ILrdAssetReader_GetFavorite(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetFrameRate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetFrameRate(swigCPtr);
    // Each call gives a new owning CtsFraction, or null when the native side returns a zero
    // pointer.
    CtsFraction ret = (cPtr == IntPtr.Zero) ? null : new CtsFraction(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdCoreDotNet.CtsField GetFieldOrder() {
    // The native integer is cast to LrdCoreDotNet.CtsField without validation.
    LrdCoreDotNet.CtsField ret = (LrdCoreDotNet.CtsField)DaysCorePINVOKE.ILrdAssetReader_GetFieldOrder(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool HaveGpsLocation() {
    // The native flag is returned directly, after the pending-exception check.
    bool ret = DaysCorePINVOKE.ILrdAssetReader_HaveGpsLocation(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>Whether the asset is a hidden clip (SetNonDisplay).</summary>
  public virtual bool IsNonDisplay() {
    bool ret = DaysCorePINVOKE.ILrdAssetReader_IsNonDisplay(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>The duplicate group the last duplicate search put the asset in (1 on), 0 for none.</summary>
  public virtual int GetDupGroupID() {
    // The integer is returned unchanged from the native call, so its range is whatever the native
    // side holds.
    int ret = DaysCorePINVOKE.ILrdAssetReader_GetDupGroupID(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
