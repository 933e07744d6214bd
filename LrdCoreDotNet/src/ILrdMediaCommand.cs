/*
 * Wraps a native command that can be checked, run with a progress listener and cancelled. Each
 * method forwards to DaysCorePINVOKE with the held pointer and rethrows any pending native
 * exception. Dispose deletes the native command once, and only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A command of the core that is not bound to a device (the import log commands).
/// </summary>
public class ILrdMediaCommand : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaCommand(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaCommand() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual bool CanExecute() {
    bool ret = DaysCorePINVOKE.ILrdMediaCommand_CanExecute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool Execute(ILrdMediaCommandProgressListener pListener) {
    // Only the listener's native pointer is passed, or a null pointer when pListener is null. The
    // returned bool is the native result, unchanged.
    bool ret = DaysCorePINVOKE.ILrdMediaCommand_Execute(swigCPtr, ILrdMediaCommandProgressListener.getCPtr(pListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Cancel() {
    // Cancel returns nothing, so a native failure shows only as the rethrown pending exception.
    DaysCorePINVOKE.ILrdMediaCommand_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
