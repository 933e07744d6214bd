/*
 * Controls a native register job. A caller can attach an ILrdRegisterNotifier, run Execute to get
 * an ILrdRegisterExecuteResult, call Cancel, and poll the total and processed file counts. Every
 * method passes the stored handle to DaysCorePINVOKE and rethrows a pending native exception after
 * the call.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Registers media assets in the content database, reporting to its notifier.
/// </summary>
public class ILrdRegisterExecutor : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdRegisterExecutor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterExecutor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterExecutor() {
    Dispose();
  }

  /// <summary>
  /// Deletes the native executor once, and only when this wrapper owns it.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRegisterExecutor(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdRegisterExecuteResult Execute() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdRegisterExecutor_Execute(swigCPtr);
    // A zero pointer from the native run gives null instead of a result, so callers must handle a
    // null return.
    ILrdRegisterExecuteResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterExecuteResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdRegisterExecutor_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetProgressUpdater(ILrdRegisterNotifier pNotifier) {
    // A null notifier becomes a zero handle; the notifier wrapper is not stored here.
    DaysCorePINVOKE.ILrdRegisterExecutor_SetProgressUpdater(swigCPtr, ILrdRegisterNotifier.getCPtr(pNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ulong GetNumberOfFile() {
    // Both counts are ulong: for example, 25 processed of 100 files is a quarter done.
    ulong ret = DaysCorePINVOKE.ILrdRegisterExecutor_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfProcessedFile() {
    ulong ret = DaysCorePINVOKE.ILrdRegisterExecutor_GetNumberOfProcessedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
