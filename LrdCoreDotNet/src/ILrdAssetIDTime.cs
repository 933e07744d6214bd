/*
 * Wraps one native object that can be asked for its asset ID. The wrapper owns or borrows that
 * object as its creator decided, and Dispose deletes it only when owned.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// An asset ID with its shooting time.
/// </summary>
public class ILrdAssetIDTime : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDTime(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDTime obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDTime() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDTime(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdAssetID GetAssetID() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDTime_GetAssetID(swigCPtr);
    // The returned LrdAssetID is created as owner of the native pointer, so each call yields an
    // independent wrapper. A zero pointer gives null.
    LrdAssetID ret = (cPtr == IntPtr.Zero) ? null : new LrdAssetID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
