/*
 * Wraps native restore details for one asset, returning its from and to file paths and two flags.
 * Each value is read through DaysCorePINVOKE with a pending-exception check.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// An offline asset's old file and the file it would be re-linked to.
/// </summary>
public class ILrdRestoreOfflineInfo : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// cMemoryOwn decides whether Dispose will delete the native object; the handle also references
  /// this wrapper, so the wrapper stays alive across each native call.
  /// </summary>
  internal ILrdRestoreOfflineInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native calls receive a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(ILrdRestoreOfflineInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRestoreOfflineInfo() {
    Dispose();
  }

  /// <summary>
  /// Runs under a lock on this object, so concurrent Dispose calls cannot both reach the delete.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRestoreOfflineInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetRestoreFromFilePath() {
    string ret = DaysCorePINVOKE.ILrdRestoreOfflineInfo_GetRestoreFromFilePath(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetRestoreToFilePath() {
    string ret = DaysCorePINVOKE.ILrdRestoreOfflineInfo_GetRestoreToFilePath(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsAlreadyExist() {
    bool ret = DaysCorePINVOKE.ILrdRestoreOfflineInfo_IsAlreadyExist(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsNotCompleteryEqual() {
    bool ret = DaysCorePINVOKE.ILrdRestoreOfflineInfo_IsNotCompleteryEqual(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
