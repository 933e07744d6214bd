/*
 * Wraps one native day group whose shown query returns its entries as an ILrdAssetIDTimeVector.
 * Lifetime follows the owned-handle pattern of the vector wrappers, and Dispose deletes the native
 * group only when owned.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The assets of one day, with their times.
/// </summary>
public class ILrdAssetIDTimeDayGroup : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDTimeDayGroup(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDTimeDayGroup obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDTimeDayGroup() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDTimeDayGroup(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetIDTimeVector GetAssetIDTimes() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDTimeDayGroup_GetAssetIDTimes(swigCPtr);
    // The vector wrapper is built as owner, so disposing it deletes that native vector. A zero
    // pointer comes back as null, which callers must check.
    ILrdAssetIDTimeVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTimeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
