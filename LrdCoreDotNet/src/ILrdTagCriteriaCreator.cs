/*
 * Builds tag criteria through a native creator object. Some methods turn a name, tag IDs, asset
 * IDs, an asset criterion or a represent type into a criterion, and And and Or join two criteria
 * into a new one. Each result is a new owned ILrdTagCriteria, or null when native code returns a
 * zero pointer, and a pending native error is rethrown before the result is returned. Enum
 * arguments are passed as their int value.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Makes tag criteria for a content database.
/// </summary>
public class ILrdTagCriteriaCreator : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Owned creators delete the native object on dispose; borrowed ones only drop the pointer.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdTagCriteriaCreator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdTagCriteriaCreator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdTagCriteriaCreator() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdTagCriteriaCreator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdTagCriteria And(ILrdTagCriteria a, ILrdTagCriteria b) {
    // The inputs are passed as handles and stay owned by the caller; the returned criterion is a
    // separate wrapper to dispose on its own.
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_And(swigCPtr, ILrdTagCriteria.getCPtr(a), ILrdTagCriteria.getCPtr(b));
    // A zero native pointer gives null rather than a wrapper around a zero handle.
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    // The wrapper is built before this check, so when an error is pending it is never returned.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria Or(ILrdTagCriteria a, ILrdTagCriteria b) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_Or(swigCPtr, ILrdTagCriteria.getCPtr(a), ILrdTagCriteria.getCPtr(b));
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria Name(string category) {
    // The category string is passed as is; a null string reaches native code as null.
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_Name(swigCPtr, category);
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria TagIDs(ILrdTagIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_TagIDs(swigCPtr, ILrdTagIDVector.getCPtr(ids));
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria AssetIDs(ILrdAssetIDVector ids, LrdArrayOperatorType op) {
    // The operator enum goes across as its int value, so the native side must use the same
    // numbering.
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_AssetIDs(swigCPtr, ILrdAssetIDVector.getCPtr(ids), (int)op);
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria AssetCriteria(ILrdAssetCriteria criteria, bool trash) {
    // The trash flag is passed with the asset criterion's handle; a null criterion becomes a zero
    // handle.
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_AssetCriteria(swigCPtr, ILrdAssetCriteria.getCPtr(criteria), trash);
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria RepresentType(ILrdAssetTag.LrdAssetTagRepresentTypeID type) {
    // The represent type is also passed as its int value.
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_RepresentType(swigCPtr, (int)type);
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
