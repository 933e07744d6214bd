/*
 * Wraps one native register result, exposing its status as a nested enum and its asset id, each
 * read through DaysCorePINVOKE.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The outcome of registering one media asset.
/// </summary>
public class ILrdRegisterResult : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdRegisterResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterResult() {
    Dispose();
  }

  /// <summary>
  /// Clears ownership before deleting, so repeated calls skip the delete.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRegisterResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdRegisterResult.LrdRegisterResultStatus GetResultStatus() {
    // The native int is cast directly: 0 is success, 1 duplicate and 2 error, and any other number
    // yields an unnamed enum value.
    ILrdRegisterResult.LrdRegisterResultStatus ret = (ILrdRegisterResult.LrdRegisterResultStatus)DaysCorePINVOKE.ILrdRegisterResult_GetResultStatus(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdAssetID GetAssetID() {
    // The id wrapper takes ownership and is built even if the pointer is zero.
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdRegisterResult_GetAssetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The implicit values 0 to 2 must match the native numbering.
  /// </summary>
  public enum LrdRegisterResultStatus {
    LrdRegisterResultSuccess,
    LrdRegisterResultDuplicate,
    LrdRegisterResultError
  }
}
