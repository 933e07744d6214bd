/*
 * Wraps the second native builder step, reached from ILrdMediaControllerBuilder0.OpenContentDB.
 * OpenThumnailDB takes the thumbnail database path and returns the finished media controller as a
 * wrapper that owns it, or null for a null native pointer. Any pending native exception is
 * rethrown after the call.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Second step of building a media controller: opens the thumbnail database and gives the
/// controller.
/// </summary>
public class ILrdMediaControllerBuilder1 : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaControllerBuilder1(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaControllerBuilder1 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaControllerBuilder1() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaControllerBuilder1(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdMediaController OpenThumnailDB(string pszPath) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaControllerBuilder1_OpenThumnailDB(swigCPtr, pszPath);
    // The controller is wrapped before the pending check. If an exception is thrown, the wrapper
    // is dropped and left to its finalizer.
    ILrdMediaController ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaController(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
