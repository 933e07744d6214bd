/*
 * Wraps a native period and returns its start and end as ILrdAssetTime objects fetched through
 * DaysCorePINVOKE.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A period between two times.
/// </summary>
public class ILrdPeriod : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdPeriod(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdPeriod obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdPeriod() {
    Dispose();
  }

  /// <summary>
  /// Releases the native period only if the wrapper owns it and the handle is still set. Afterwards
  /// the handle is zero, so repeated calls do nothing.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdPeriod(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetTime GetFrom() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdPeriod_GetFrom(swigCPtr);
    // A zero pointer gives null; otherwise the new ILrdAssetTime takes ownership, so each call
    // returns a separate wrapper to dispose.
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetTime GetTo() {
    // Same null and ownership handling as GetFrom.
    IntPtr cPtr = DaysCorePINVOKE.ILrdPeriod_GetTo(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
