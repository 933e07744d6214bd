/*
 * Drives a native copy of media files and reports on it. A caller can attach an ILrdCopyNotifier
 * with SetProgressUpdater. Execute returns an owning ILrdCopyExecuteResult, or null when the
 * native side returns a zero pointer. The counters, sizes and current file name are read from the
 * native executer on each call, and Cancel forwards a cancel request. Every call forwards to
 * DaysCorePINVOKE and then rethrows any exception the native side left pending.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Copies media files to a folder, reporting to its notifier.
/// </summary>
public class ILrdCopyExecuter : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdCopyExecuter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCopyExecuter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCopyExecuter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCopyExecuter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The result wrapper is created with ownership, so the caller should dispose it to free the
  /// native result.
  /// </summary>
  public virtual ILrdCopyExecuteResult Execute() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdCopyExecuter_Execute(swigCPtr);
    ILrdCopyExecuteResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdCopyExecuteResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdCopyExecuter_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Only the notifier's native pointer is passed, and this class keeps no reference to pNotifier.
  /// The caller must therefore keep the notifier alive and undisposed while the copy may call it. A
  /// null notifier passes a zero pointer.
  /// </summary>
  public virtual void SetProgressUpdater(ILrdCopyNotifier pNotifier) {
    DaysCorePINVOKE.ILrdCopyExecuter_SetProgressUpdater(swigCPtr, ILrdCopyNotifier.getCPtr(pNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ulong GetNumberOfFile() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuter_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfProcessedFile() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuter_GetNumberOfProcessedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Comparing GetCopiedFileSize with GetFileSize gives progress by size: 200 copied of 800 is 25
  /// percent. GetNumberOfProcessedFile against GetNumberOfFile gives the same measure by file
  /// count.
  /// </summary>
  public virtual ulong GetFileSize() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuter_GetFileSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetCopiedFileSize() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuter_GetCopiedFileSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetCurrentCopiedFileName() {
    string ret = DaysCorePINVOKE.ILrdCopyExecuter_GetCurrentCopiedFileName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
