/*
 * Wraps a native copy result that lists, by index, each copied file's source and destination URI,
 * together with the total file count and the number that failed. ILrdCopyExecuter.Execute creates
 * these with ownership, so disposing one deletes the native result.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// What a copy did: each file's source and copy, and how many failed.
/// </summary>
public class ILrdCopyExecuteResult : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. Whoever constructs the wrapper sets it,
  /// and Execute passes true.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdCopyExecuteResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCopyExecuteResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCopyExecuteResult() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCopyExecuteResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ulong GetNumberOfFile() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuteResult_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfFailedFile() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuteResult_GetNumberOfFailedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// GetFromURI and GetToURI called with the same index describe one file. The index is a uint,
  /// although GetNumberOfFile returns a ulong.
  /// </summary>
  public virtual string GetFromURI(uint index) {
    string ret = DaysCorePINVOKE.ILrdCopyExecuteResult_GetFromURI(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetToURI(uint index) {
    string ret = DaysCorePINVOKE.ILrdCopyExecuteResult_GetToURI(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
