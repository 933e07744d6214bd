/*
 * Wraps a native fetch of child nodes that can be read with GetNodes or stopped with Cancel. Both
 * methods pass this wrapper's handle to DaysCorePINVOKE and rethrow any exception the native call
 * left pending. Dispose deletes the native object only when owned and then zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A fetch of a node's child nodes that can be cancelled.
/// </summary>
public class ILrdCancelableGetNodes : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdCancelableGetNodes(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCancelableGetNodes obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCancelableGetNodes() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCancelableGetNodes(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdMediaDeviceNodeVector GetNodes() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdCancelableGetNodes_GetNodes(swigCPtr);
    // A zero pointer becomes null, so callers must check the result. A non-null vector is created
    // as owner and frees its native memory on its own Dispose.
    ILrdMediaDeviceNodeVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceNodeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Cancel() {
    // Any exception left pending by the cancel call is thrown here, so Cancel either completes or
    // throws.
    DaysCorePINVOKE.ILrdCancelableGetNodes_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
