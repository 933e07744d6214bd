/*
 * Wraps a native asset-time object behind a HandleRef. The constructor records the pointer and
 * whether this wrapper owns it. Each getter passes that handle to a DaysCorePINVOKE function and
 * rethrows any exception the native call left pending before returning. Dispose, called directly
 * or from the finalizer, deletes an owned native object once and then zeroes the handle, so any
 * call made afterwards passes IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A date and time of an asset (shooting, import, last write).
/// </summary>
public class ILrdAssetTime : IDisposable {
  /// <summary>
  /// HandleRef keeps this wrapper reachable for the whole of each native call, so the finalizer
  /// cannot run Dispose while a call is still using the pointer.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose must delete the native object; when false, the native side keeps it and
  /// Dispose only drops the handle.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAssetTime(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetTime obj) {
    // A null wrapper maps to a zero handle, so IsEqualTimeSec hands a null other to the native
    // side as IntPtr.Zero instead of failing here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetTime() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock serializes concurrent Dispose calls, so an owned native object is deleted only
    // once.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete call, so a repeated Dispose cannot delete the
          // same native object again.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetTime(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // This runs even when the handle was already zero, so the finalizer never calls Dispose
      // after an explicit Dispose.
      GC.SuppressFinalize(this);
    }
  }

  public virtual int GetYear() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetYear(swigCPtr);
    // The pending check comes after the call and before the return, so a caller never gets a value
    // from a failed native call.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetMonth() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetMonth(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetDay() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetDay(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetHour() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetHour(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetMinute() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetMinute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetSecond() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetSecond(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetTimeString() {
    string ret = DaysCorePINVOKE.ILrdAssetTime_GetTimeString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsEqualTimeSec(ILrdAssetTime other) {
    bool ret = DaysCorePINVOKE.ILrdAssetTime_IsEqualTimeSec(swigCPtr, ILrdAssetTime.getCPtr(other));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
