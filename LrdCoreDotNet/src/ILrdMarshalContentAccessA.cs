/*
 * Wraps the native content accessor of a storage medium and hands out the media it holds. Dispose
 * or the finalizer deletes the native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Access to the content of a registered storage medium.
/// </summary>
public class ILrdMarshalContentAccessA : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMarshalContentAccessA(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMarshalContentAccessA obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMarshalContentAccessA() {
    Dispose();
  }

  public virtual void Dispose() {
    // lock(this) lets an explicit Dispose and the finalizer share this method without racing on
    // the handle.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMarshalContentAccessA(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdMedia GetMedia() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMarshalContentAccessA_GetMedia(swigCPtr);
    // A null native pointer gives null. Otherwise the new wrapper owns the media and deletes it
    // when disposed.
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
