/*
 * Wraps a native still-sequence operation object; its one setting, the frame rate, is passed to
 * native code as a CtsFraction handle. Dispose frees the native object only when this wrapper owns
 * it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Settings of an asset that is a sequence of still images.
/// </summary>
public class ILrdStillSequcenceOperation : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Owned wrappers delete the native object on dispose; borrowed ones only drop the pointer.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStillSequcenceOperation(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStillSequcenceOperation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStillSequcenceOperation() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStillSequcenceOperation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void SetFrameRate(CtsFraction rate) {
    // A null rate is sent as a zero handle, and a native error pending after the call is rethrown
    // here.
    DaysCorePINVOKE.ILrdStillSequcenceOperation_SetFrameRate(swigCPtr, CtsFraction.getCPtr(rate));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
