/*
 * Wraps a native content database info object and reads two strings from it: the name of the
 * managing software and the software version. Each getter forwards to DaysCorePINVOKE, then
 * rethrows any exception the native call left pending.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// What a content database file says about itself.
/// </summary>
public class ILrdContentDBInfo : IDisposable {
  /// <summary>
  /// Holds the native pointer inside a HandleRef, which keeps this wrapper reachable until a
  /// P/Invoke call that uses it returns. The pointer is zero after Dispose.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdContentDBInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdContentDBInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdContentDBInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Only an owning wrapper deletes the native object. The flag is cleared and the pointer
        // zeroed, so a second Dispose, or the finalizer after it, never deletes twice.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdContentDBInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetManagedSoftwareName() {
    string ret = DaysCorePINVOKE.ILrdContentDBInfo_GetManagedSoftwareName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetSoftwareVersion() {
    string ret = DaysCorePINVOKE.ILrdContentDBInfo_GetSoftwareVersion(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
