/*
 * Wraps a pointer to a native size object whose cx and cy properties read and write native memory
 * on each access. A wrapper either owns the memory and frees it on Dispose or finalization, or
 * only refers to memory owned elsewhere.
 */
using System;
using System.Runtime.InteropServices;

public class SIZE : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal SIZE(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields a zero handle, so null can be passed to native calls.
  /// </summary>
  internal static HandleRef getCPtr(SIZE obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~SIZE() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_SIZE(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public int cx {
    set {
      DaysCorePINVOKE.SIZE_cx_set(swigCPtr, value);
    } 
    get {
      int ret = DaysCorePINVOKE.SIZE_cx_get(swigCPtr);
      return ret;
    } 
  }

  public int cy {
    set {
      DaysCorePINVOKE.SIZE_cy_set(swigCPtr, value);
    } 
    get {
      int ret = DaysCorePINVOKE.SIZE_cy_get(swigCPtr);
      return ret;
    } 
  }

  public SIZE() : this(DaysCorePINVOKE.new_SIZE(), true) {
  }

}
