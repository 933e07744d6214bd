/*
 * Wraps a native day group and reads its asset count and its asset ID, stack ID and time entries.
 * The object uses the same ownership and Dispose pattern as the other wrappers and has no
 * callbacks.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetIDStackIDTimeDayGroup : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdAssetIDStackIDTimeDayGroup(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDStackIDTimeDayGroup obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDStackIDTimeDayGroup() {
    Dispose();
  }

  public virtual void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnBase) {
            swigCMemOwnBase = false;
            DaysCorePINVOKE.delete_ILrdAssetIDStackIDTimeDayGroup(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
      }
  }

    /// <summary>
    /// The count is returned directly as a uint. A pending native exception is rethrown before the
    /// value is returned.
    /// </summary>
    public virtual uint GetCountOfDayAsset() {
      uint ret = DaysCorePINVOKE.ILrdAssetIDStackIDTimeDayGroup_GetCountOfDayAsset(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The returned vector wraps a new native pointer with ownership true, so each call yields a
    /// wrapper the caller must dispose.
    /// </summary>
    public virtual ILrdAssetIDStackIDTimeVector GetAssetIDStackIDTimes() {
      ILrdAssetIDStackIDTimeVector ret = new ILrdAssetIDStackIDTimeVector(DaysCorePINVOKE.ILrdAssetIDStackIDTimeDayGroup_GetAssetIDStackIDTimes(swigCPtr), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
}
