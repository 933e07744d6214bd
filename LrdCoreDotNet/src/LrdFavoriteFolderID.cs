/*
 * Wraps a native favourite folder ID that has only a default constructor plus ownership and
 * Dispose handling. It defines no id or equality, so instances compare by reference.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Names the favourite folder super album of the content database.
/// </summary>
public class LrdFavoriteFolderID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdFavoriteFolderID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdFavoriteFolderID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdFavoriteFolderID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdFavoriteFolderID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Always takes ownership, so Dispose or the finalizer frees the native object.
  /// </summary>
  public LrdFavoriteFolderID() : this(DaysCorePINVOKE.new_LrdFavoriteFolderID(), true) {
  }

}
