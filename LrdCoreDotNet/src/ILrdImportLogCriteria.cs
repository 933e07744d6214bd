/*
 * Wraps an opaque native import log condition that exposes nothing beyond its lifetime.
 * ILrdImportLogCriteriaCreator builds and combines these and hands them out with ownership, so
 * disposing one deletes the native condition.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A condition on import logs, made by ILrdImportLogCriteriaCreator.
/// </summary>
public class ILrdImportLogCriteria : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdImportLogCriteria(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLogCriteria obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLogCriteria() {
    Dispose();
  }

  /// <summary>
  /// Repeated calls are harmless: after the first call the pointer is zero, so later calls skip the
  /// delete.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLogCriteria(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
