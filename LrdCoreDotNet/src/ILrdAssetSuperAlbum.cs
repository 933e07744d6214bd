/*
 * Wraps a native object whose only operation here is GetAssetCriteria. That method returns null
 * for a zero native pointer and otherwise a new owning ILrdAssetCriteria, after throwing any
 * exception flagged by SWIGPendingException. Dispose, or the finalizer, deletes the native object
 * only when swigCMemOwn is set.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A set the content database keeps itself: the trash box or the favourite folder.
/// </summary>
public class ILrdAssetSuperAlbum : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetSuperAlbum(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetSuperAlbum obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetSuperAlbum() {
    Dispose();
  }

  /// <summary>
  /// A repeated call finds a zero handle and skips the delete.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetSuperAlbum(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetCriteria GetAssetCriteria() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSuperAlbum_GetAssetCriteria(swigCPtr);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
