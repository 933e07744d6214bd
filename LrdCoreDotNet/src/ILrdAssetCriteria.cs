/*
 * Wraps a native asset condition that has no readable state on the managed side. It is passed to
 * native calls by handle and can be duplicated with CreateCopy. Instances come from
 * ILrdAssetCriteriaCreator and ILrdAssetAlbum.GetAssetCriteria, with ownership taken.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A condition on assets, made by ILrdAssetCriteriaCreator.
/// </summary>
public class ILrdAssetCriteria : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetCriteria(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetCriteria obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetCriteria() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetCriteria(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetCriteria CreateCopy() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteria_CreateCopy(swigCPtr);
    // Ownership is true, so the returned wrapper is disposed separately from this one. Zero yields
    // null.
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
