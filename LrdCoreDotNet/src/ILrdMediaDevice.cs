/*
 * Wraps a native media device and gives its root node, URI and device type. Each call forwards to
 * DaysCorePINVOKE on the held pointer and rethrows any pending native exception. Dispose deletes
 * the native device once, and only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A device of the media device manager: a drive of this machine with its root node.
/// </summary>
public class ILrdMediaDevice : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaDevice(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDevice obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDevice() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDevice(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdMediaDeviceNode GetRootNode() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDevice_GetRootNode(swigCPtr);
    // Returns a root node wrapper that owns its native object, or null for a null pointer.
    ILrdMediaDeviceNode ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceNode(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetURI() {
    // The string is whatever the P/Invoke marshalling produces from the native return value.
    string ret = DaysCorePINVOKE.ILrdMediaDevice_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdMediaDeviceType GetMediaDeviceType() {
    // The native int is cast to LrdMediaDeviceType without checking that it names a defined
    // member.
    LrdMediaDeviceType ret = (LrdMediaDeviceType)DaysCorePINVOKE.ILrdMediaDevice_GetMediaDeviceType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
