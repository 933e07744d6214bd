/*
 * Drives a native offline-search job. A caller can attach an ILrdOfflineSearchNotifier with
 * SetProgressUpdater, run Execute, stop it with Cancel, and read the total and processed asset
 * counts. Each call forwards the stored handle to DaysCorePINVOKE and rethrows any exception left
 * pending natively.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Finds the registered assets whose files are gone.
/// </summary>
public class ILrdOfflineSearchExecuter : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdOfflineSearchExecuter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdOfflineSearchExecuter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdOfflineSearchExecuter() {
    Dispose();
  }

  /// <summary>
  /// Deletes the native executer only while the handle is set and the wrapper owns it. Ownership is
  /// cleared first and the handle afterwards, so a repeated call does nothing.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdOfflineSearchExecuter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Execute() {
    DaysCorePINVOKE.ILrdOfflineSearchExecuter_Execute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdOfflineSearchExecuter_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetProgressUpdater(ILrdOfflineSearchNotifier pNotifier) {
    // A null notifier is sent as a zero handle; no reference to pNotifier is kept on the managed
    // side.
    DaysCorePINVOKE.ILrdOfflineSearchExecuter_SetProgressUpdater(swigCPtr, ILrdOfflineSearchNotifier.getCPtr(pNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual uint GetCountOfTotalCheckAsset() {
    // Together with GetCountOfProcessedAsset this gives progress: for example, 40 processed of 200
    // total is 20 percent.
    uint ret = DaysCorePINVOKE.ILrdOfflineSearchExecuter_GetCountOfTotalCheckAsset(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetCountOfProcessedAsset() {
    uint ret = DaysCorePINVOKE.ILrdOfflineSearchExecuter_GetCountOfProcessedAsset(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
