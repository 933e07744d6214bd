/*
 * Wraps a native restore job for offline assets. A caller can set a new file per asset id or a
 * folder, inspect the from and to paths with GetRestoreOfflineInfo, attach an
 * ILrdRestoreOfflineNotifier, read the target count and then run Execute. All methods pass the
 * stored handle to DaysCorePINVOKE and rethrow any pending native exception afterwards.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Re-links offline assets to files found again.
/// </summary>
public class ILrdRestoreOffline : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdRestoreOffline(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRestoreOffline obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRestoreOffline() {
    Dispose();
  }

  /// <summary>
  /// Deletes the native object only while the handle is set and owned; ownership is cleared first
  /// so the delete cannot run twice.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRestoreOffline(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdRestoreOfflineInfo GetRestoreOfflineInfo(LrdAssetID id) {
    // A null id is sent as a zero handle; a zero result pointer comes back as null rather than an
    // info object.
    IntPtr cPtr = DaysCorePINVOKE.ILrdRestoreOffline_GetRestoreOfflineInfo(swigCPtr, LrdAssetID.getCPtr(id));
    ILrdRestoreOfflineInfo ret = (cPtr == IntPtr.Zero) ? null : new ILrdRestoreOfflineInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetProgressUpdater(ILrdRestoreOfflineNotifier pNotifier) {
    // A null notifier becomes a zero handle, and no managed reference to it is kept here.
    DaysCorePINVOKE.ILrdRestoreOffline_SetProgressUpdater(swigCPtr, ILrdRestoreOfflineNotifier.getCPtr(pNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetRestoreFile(LrdAssetID id, string path) {
    // Takes one asset id and a file path, whereas SetRestoreFolder takes only a folder.
    DaysCorePINVOKE.ILrdRestoreOffline_SetRestoreFile(swigCPtr, LrdAssetID.getCPtr(id), path);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetRestoreFolder(string folder) {
    DaysCorePINVOKE.ILrdRestoreOffline_SetRestoreFolder(swigCPtr, folder);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void CancelSetRestorePath() {
    DaysCorePINVOKE.ILrdRestoreOffline_CancelSetRestorePath(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual uint GetCountOfExecuteTarget() {
    uint ret = DaysCorePINVOKE.ILrdRestoreOffline_GetCountOfExecuteTarget(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Execute() {
    DaysCorePINVOKE.ILrdRestoreOffline_Execute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
