/*
 * Wraps the native user settings object and sends one boolean setting to it, rethrowing any native
 * error left pending by that call. Dispose frees the native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// User settings of the native core.
/// </summary>
public class ILrdUserSetting : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// False for a borrowed pointer, which Dispose then only zeroes.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdUserSetting(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdUserSetting obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdUserSetting() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdUserSetting(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void SetUseQuickSyncVideo(bool bUse) {
    // The flag goes straight to native code, and a pending native error is thrown right after.
    DaysCorePINVOKE.ILrdUserSetting_SetUseQuickSyncVideo(swigCPtr, bUse);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
