/*
 * Configures and runs a native duplicate search over assets. SetSearchTarget passes an
 * ILrdAssetCriteria, SetSearchType passes a mode and flags, and SetProgressUpdater attaches an
 * ILrdDuplicateSearchNotifier; Execute then runs the configured native executor. GetProgress
 * returns a new owning ILrdDuplicateSearchProgress wrapper on each call, and Cancel forwards a
 * cancel request.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Finds assets that are the same by name, size, date and id, as its flags ask.
/// </summary>
public class ILrdDuplicateSearchExecutor : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdDuplicateSearchExecutor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdDuplicateSearchExecutor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdDuplicateSearchExecutor() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdDuplicateSearchExecutor(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void SetSearchTarget(ILrdAssetCriteria pCriteria) {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_SetSearchTarget(swigCPtr, ILrdAssetCriteria.getCPtr(pCriteria));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The enum goes over as its int value, with AllMatch as 0 and Library as 1. flags is passed
  /// through unchanged, with no check here.
  /// </summary>
  public virtual void SetSearchType(ILrdDuplicateSearchExecutor.SearchType type, uint flags) {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_SetSearchType(swigCPtr, (int)type, flags);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// As with the copy executer, only the native pointer goes over. Keep the notifier alive and
  /// undisposed while the search may call it.
  /// </summary>
  public virtual void SetProgressUpdater(ILrdDuplicateSearchNotifier pNotifier) {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_SetProgressUpdater(swigCPtr, ILrdDuplicateSearchNotifier.getCPtr(pNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Execute() {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_Execute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Each call builds another owning wrapper, or returns null if the native side returns none.
  /// Dispose each wrapper you get.
  /// </summary>
  public virtual ILrdDuplicateSearchProgress GetProgress() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdDuplicateSearchExecutor_GetProgress(swigCPtr);
    ILrdDuplicateSearchProgress ret = (cPtr == IntPtr.Zero) ? null : new ILrdDuplicateSearchProgress(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum SearchType {
    AllMatch,
    Library
  }
}
