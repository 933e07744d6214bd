/*
 * Holds a handle to a native process target field and passes it to native calls through getCPtr;
 * it has no members beyond ownership and release. Dispose or the finalizer deletes the native
 * object once, and only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The field of a frame that a process works on (DaysCore.MakeProcessTargetField, GetField).
/// </summary>
public class CtsProcessTargetField : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsProcessTargetField(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsProcessTargetField obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsProcessTargetField() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsProcessTargetField(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs even for a borrowed or already released handle, so after any Dispose the finalizer
      // does not run.
      GC.SuppressFinalize(this);
    }
  }

}
