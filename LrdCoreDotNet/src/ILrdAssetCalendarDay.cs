/*
 * Holds a native calendar-day object and has no members beyond handling its ownership.
 * ILrdAssetCalendarDayVector makes these when indexed, wrapping each element with ownership true.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// One day of the calendar that has assets.
/// </summary>
public class ILrdAssetCalendarDay : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetCalendarDay(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetCalendarDay obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetCalendarDay() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Deletes the native day only if this wrapper owns it; the handle is zeroed either way.
          DaysCorePINVOKE.delete_ILrdAssetCalendarDay(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
