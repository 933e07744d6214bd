/*
 * Reports the outcome of registering still images as a sequence. It gives a status, read from
 * native code and cast to the nested enum, plus the asset id. Each is fetched through
 * DaysCorePINVOKE with a pending-exception check.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The sequence asset that still images were registered as, or why not.
/// </summary>
public class ILrdRegisterAsSequenceResult : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdRegisterAsSequenceResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterAsSequenceResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterAsSequenceResult() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRegisterAsSequenceResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus GetResultStatus() {
    // The native int is cast straight to the enum, so 0 maps to kLrdRegisterAsSequenceResult_OK
    // and 3 to the unknown-error value. Any other number gives an unnamed enum value rather than
    // an error.
    ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus ret = (ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus)DaysCorePINVOKE.ILrdRegisterAsSequenceResult_GetResultStatus(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdAssetID GetAssetID() {
    // The id is wrapped as owned without checking for a zero pointer.
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdRegisterAsSequenceResult_GetAssetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Members take the implicit values 0 to 3, which must stay in step with the native status
  /// numbers.
  /// </summary>
  public enum LrdRegisterAsSequenceResultStatus {
    kLrdRegisterAsSequenceResult_OK,
    kLrdRegisterAsSequenceResult_NG_FEW,
    kLrdRegisterAsSequenceResult_NG_LARGE,
    kLrdRegisterAsSequenceResultStatusUnknownErrorOccurred
  }
}
