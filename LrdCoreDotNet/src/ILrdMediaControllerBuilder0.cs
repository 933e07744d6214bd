/*
 * Wraps the first native builder of a media controller. OpenContentDB opens the content database
 * at a path and moves on to ILrdMediaControllerBuilder1. That builder opens the thumbnail database
 * and yields the ILrdMediaController. OpenContentDBInfo returns an ILrdContentDBInfo for a path
 * without moving to the next step.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// First step of building a media controller: opens the content database file.
/// </summary>
public class ILrdMediaControllerBuilder0 : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaControllerBuilder0(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaControllerBuilder0 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaControllerBuilder0() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaControllerBuilder0(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdMediaControllerBuilder1 OpenContentDB(string pszPath) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaControllerBuilder0_OpenContentDB(swigCPtr, pszPath);
    // A null native pointer returns null instead of a builder, so check the result before calling
    // the next step.
    ILrdMediaControllerBuilder1 ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaControllerBuilder1(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdContentDBInfo OpenContentDBInfo(string pszPath) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaControllerBuilder0_OpenContentDBInfo(swigCPtr, pszPath);
    // The path string is marshalled by the P/Invoke declaration. The info wrapper owns its native
    // object.
    ILrdContentDBInfo ret = (cPtr == IntPtr.Zero) ? null : new ILrdContentDBInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
