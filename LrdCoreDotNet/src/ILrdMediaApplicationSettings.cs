/*
 * Wraps the native application settings of the media controller. It reads or writes the poster
 * frame position through DaysCorePINVOKE and rethrows any pending native exception after each
 * call.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Settings the core keeps for the application, such as the poster frame position.
/// </summary>
public class ILrdMediaApplicationSettings : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaApplicationSettings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaApplicationSettings obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaApplicationSettings() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaApplicationSettings(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ulong GetPosterFramePosition() {
    // The value crosses the boundary as an unsigned 64-bit number, with no conversion or range
    // check here.
    ulong ret = DaysCorePINVOKE.ILrdMediaApplicationSettings_GetPosterFramePosition(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetPosterFramePosition(ulong position) {
    // The new position goes to native code at once. No value is cached in this wrapper, so the
    // next get reads it back from native code.
    DaysCorePINVOKE.ILrdMediaApplicationSettings_SetPosterFramePosition(swigCPtr, position);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
