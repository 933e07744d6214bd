/*
 * Wraps a native trash ID: the public constructor makes one it owns, the internal one wraps a
 * given pointer. Dispose, also run by the finalizer, frees it only when owned.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Names the trash box super album of the content database.
/// </summary>
public class LrdTrashID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdTrashID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdTrashID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdTrashID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdTrashID(swigCPtr);
        }
        // Zeroed even when not owned, so later calls and getCPtr see no object.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public LrdTrashID() : this(DaysCorePINVOKE.new_LrdTrashID(), true) {
  }

}
