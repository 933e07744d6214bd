/*
 * Wraps a native metadata object that is filled through two write-only properties. The default
 * constructor owns the object, so Dispose or the finalizer frees it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Metadata given to the assets that a register or import adds: the rating and the tags.
/// </summary>
public class LrdAssetRegistrarMetadata : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Cleared before deletion so the object is freed at most once.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdAssetRegistrarMetadata(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAssetRegistrarMetadata obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAssetRegistrarMetadata() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAssetRegistrarMetadata(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public LrdAssetRegistrarMetadata() : this(DaysCorePINVOKE.new_LrdAssetRegistrarMetadata(), true) {
  }


  public int rating {
    set {
      // This setter does no range check, and the value can't be read back through this class.
      DaysCorePINVOKE.LrdAssetRegistrarMetadata_rating_set(swigCPtr, value);
    } 
  }

  public ILrdTagIDVector tags {
    set {
      // A null value reaches native code as a zero pointer via getCPtr.
      DaysCorePINVOKE.LrdAssetRegistrarMetadata_tags_set(swigCPtr, ILrdTagIDVector.getCPtr(value));
    } 
  }
}
