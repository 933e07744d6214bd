/*
 * Wraps a native progress record for a duplicate search, made up of a phase, a current count and a
 * total count. ILrdDuplicateSearchExecutor.GetProgress hands these out with ownership.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Where a duplicate search is: its phase, and how far.
/// </summary>
public class ILrdDuplicateSearchProgress : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdDuplicateSearchProgress(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdDuplicateSearchProgress obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdDuplicateSearchProgress() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdDuplicateSearchProgress(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The int from native code is cast without a range check. A value other than 0 or 1 becomes an
  /// unnamed DuplicateSearchProgressType.
  /// </summary>
  public virtual ILrdDuplicateSearchProgress.DuplicateSearchProgressType GetProgressType() {
    ILrdDuplicateSearchProgress.DuplicateSearchProgressType ret = (ILrdDuplicateSearchProgress.DuplicateSearchProgressType)DaysCorePINVOKE.ILrdDuplicateSearchProgress_GetProgressType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetCurrent() {
    uint ret = DaysCorePINVOKE.ILrdDuplicateSearchProgress_GetCurrent(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// GetCurrent divided by GetTotal gives the fraction done: 30 of 120 is 25 percent. Check for a
  /// total of 0 before dividing.
  /// </summary>
  public virtual uint GetTotal() {
    uint ret = DaysCorePINVOKE.ILrdDuplicateSearchProgress_GetTotal(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The values are implicit: SameFile is 0 and Compare is 1. They must line up with the int cast
  /// in GetProgressType.
  /// </summary>
  public enum DuplicateSearchProgressType {
    SameFile,
    Compare
  }
}
