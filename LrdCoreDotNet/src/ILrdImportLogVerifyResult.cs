/*
 * Wraps a native import-log verification result so managed code can ask whether anything differs
 * and read the added, deleted and updated file names as string vectors. Each call goes to
 * DaysCorePINVOKE with the held native pointer and then rethrows any exception the native side
 * left pending. Dispose deletes the native object once, and only if this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The files of an import that were added, deleted or updated since.
/// </summary>
public class ILrdImportLogVerifyResult : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when Dispose must delete the native object. It is cleared before the delete, so a second
  /// Dispose, or the finalizer after one, does nothing.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdImportLogVerifyResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLogVerifyResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLogVerifyResult() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLogVerifyResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual bool HasDifference() {
    bool ret = DaysCorePINVOKE.ILrdImportLogVerifyResult_HasDifference(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStringVector GetAddedFiles() {
    // Each call returns a new vector wrapper that owns its native vector. There is no null check
    // here; dispose the vector when done.
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdImportLogVerifyResult_GetAddedFiles(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStringVector GetDeletedFiles() {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdImportLogVerifyResult_GetDeletedFiles(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStringVector GetUpdatedFiles() {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdImportLogVerifyResult_GetUpdatedFiles(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
