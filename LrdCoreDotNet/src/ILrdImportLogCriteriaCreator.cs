/*
 * Builds native import log conditions. Name takes a text, BetweenDate takes a from and to year,
 * month and day, RecentDate takes a count of days, and And joins two conditions. Each method
 * returns a new owning ILrdImportLogCriteria, or null when the native side returns a zero pointer,
 * and rethrows any pending native exception.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Makes import log criteria.
/// </summary>
public class ILrdImportLogCriteriaCreator : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdImportLogCriteriaCreator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLogCriteriaCreator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLogCriteriaCreator() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLogCriteriaCreator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// a and b are passed by native pointer and keep their own ownership flags, so their wrappers
  /// still delete them on dispose. A null argument goes over as a zero pointer.
  /// </summary>
  public virtual ILrdImportLogCriteria And(ILrdImportLogCriteria a, ILrdImportLogCriteria b) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogCriteriaCreator_And(swigCPtr, ILrdImportLogCriteria.getCPtr(a), ILrdImportLogCriteria.getCPtr(b));
    ILrdImportLogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdImportLogCriteria Name(string text) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogCriteriaCreator_Name(swigCPtr, text);
    ILrdImportLogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The six ints go over unchanged. Nothing here checks month or day ranges, or that from comes
  /// before to.
  /// </summary>
  public virtual ILrdImportLogCriteria BetweenDate(int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogCriteriaCreator_BetweenDate(swigCPtr, fromYear, fromMonth, fromDay, toYear, toMonth, toDay);
    ILrdImportLogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// days is unsigned, so a negative count cannot be passed. A value of 0 goes through as is.
  /// </summary>
  public virtual ILrdImportLogCriteria RecentDate(uint days) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogCriteriaCreator_RecentDate(swigCPtr, days);
    ILrdImportLogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
