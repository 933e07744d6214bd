/*
 * Holds a native tag criterion behind a handle; ILrdTagCriteriaCreator returns these as owned
 * wrappers and takes them back as arguments to And and Or. Dispose frees the native object only if
 * this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A condition on tags, made by ILrdTagCriteriaCreator.
/// </summary>
public class ILrdTagCriteria : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdTagCriteria(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdTagCriteria obj) {
    // A null criterion is passed to native code as a zero handle.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdTagCriteria() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The flag is cleared before the delete so the finalizer will not delete again.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdTagCriteria(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
