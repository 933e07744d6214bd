/*
 * Reads the video properties of a native object: format name, field order, frame rate, frame count
 * and frame size. Each is a DaysCorePINVOKE call followed by a rethrow of any exception left
 * pending. GetFrameRate and GetFrameSize build a new owning wrapper on each call, for the caller
 * to dispose.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Video format of a media: frame size, rate, field order and length.
/// </summary>
public class ICtsVideoInfo : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when Dispose deletes the native object; cleared before the delete so that it happens
  /// once.
  /// </summary>
  protected bool swigCMemOwn;

  internal ICtsVideoInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ICtsVideoInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ICtsVideoInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ICtsVideoInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetVideoFormat() {
    string ret = DaysCorePINVOKE.ICtsVideoInfo_GetVideoFormat(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdCoreDotNet.CtsField GetFieldOrder() {
    // The native int is cast to LrdCoreDotNet.CtsField with no range check.
    LrdCoreDotNet.CtsField ret = (LrdCoreDotNet.CtsField)DaysCorePINVOKE.ICtsVideoInfo_GetFieldOrder(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetFrameRate() {
    // The wrapper owns the native fraction from here on, so if the pending check throws, the
    // finalizer releases it.
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ICtsVideoInfo_GetFrameRate(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetTotalFrames() {
    int ret = DaysCorePINVOKE.ICtsVideoInfo_GetTotalFrames(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual SIZE GetFrameSize() {
    SIZE ret = new SIZE(DaysCorePINVOKE.ICtsVideoInfo_GetFrameSize(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
