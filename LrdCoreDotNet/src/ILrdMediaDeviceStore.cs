/*
 * Wraps a native store of registered media that is read by length and index. Each GetRegistedMedia
 * call wraps the returned native pointer in a new ILrdMedia with ownership set, or returns null
 * for a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The storage media (discs, cards) that the core has registered.
/// </summary>
public class ILrdMediaDeviceStore : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaDeviceStore(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null store becomes a zero pointer.
  /// </summary>
  internal static HandleRef getCPtr(ILrdMediaDeviceStore obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceStore() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceStore(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual uint GetRegistedMediaListLength() {
    uint ret = DaysCorePINVOKE.ILrdMediaDeviceStore_GetRegistedMediaListLength(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The index is unsigned, so a caller holding an int must cast it.
  /// </summary>
  public virtual ILrdMedia GetRegistedMedia(uint index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceStore_GetRegistedMedia(swigCPtr, index);
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
