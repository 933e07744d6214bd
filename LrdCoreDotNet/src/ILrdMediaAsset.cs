/*
 * Wraps a native media asset and opens it into a media source. Dispose deletes the native asset
 * only when this wrapper owns it, then sets the handle to zero, so later calls pass a null
 * pointer.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A media asset found by the source resolver or on a device, before it is opened.
/// </summary>
public class ILrdMediaAsset : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaAsset(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaAsset obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaAsset() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaAsset(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdMediaSource Open() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaAsset_Open(swigCPtr);
    // Each Open gives a new owning wrapper, or null when native code returns a null pointer.
    ILrdMediaSource ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaSource(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
