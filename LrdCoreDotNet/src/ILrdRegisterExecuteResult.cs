/*
 * Holds the result of a register run. GetAssetIDs returns the asset ids in one outcome category,
 * and GetNumberOfRegisteredFiles returns a file count, both read from native code through the
 * stored handle.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The assets a register run added, found already registered, or failed on.
/// </summary>
public class ILrdRegisterExecuteResult : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdRegisterExecuteResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterExecuteResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterExecuteResult() {
    Dispose();
  }

  /// <summary>
  /// Ownership is cleared before the native delete, so this wrapper never deletes the object twice.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRegisterExecuteResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetIDVector GetAssetIDs(ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo info) {
    // The category is sent as its int value, for example LrdRegisterExecuteResultInfo_DUPLICATED
    // as 1, and the returned vector is wrapped as owned.
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdRegisterExecuteResult_GetAssetIDs(swigCPtr, (int)info), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfRegisteredFiles() {
    ulong ret = DaysCorePINVOKE.ILrdRegisterExecuteResult_GetNumberOfRegisteredFiles(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The implicit values 0, 1 and 2 are what crosses to native code, so reordering the members
  /// changes which list is returned.
  /// </summary>
  public enum LrdRegisterExecuteResultInfo {
    LrdRegisterExecuteResultInfo_SUCCEEDED,
    LrdRegisterExecuteResultInfo_DUPLICATED,
    LrdRegisterExecuteResultInfo_FAILED
  }
}
