/*
 * Wraps a native trash-box object. Each method sends this wrapper's handle and a vector of asset,
 * album or tag IDs to a DaysCorePINVOKE function, then rethrows any exception the native call left
 * pending. No method returns a value, so an exception is the only sign of failure. Disposal uses
 * the shared pattern: an owned native object is deleted once, then the handle is zeroed.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The trash box: moves assets in and out, and deletes assets, albums and tags for good.
/// </summary>
public class ILrdAssetTrashBox : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// ILrdContentDB.GetAssetTrashBox builds these with true, so such a wrapper deletes its native
  /// box when disposed.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAssetTrashBox(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetTrashBox obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetTrashBox() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetTrashBox(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// getCPtr turns a null ids vector into a zero handle, so null reaches the native side rather
  /// than throwing in managed code.
  /// </summary>
  public virtual void RemoveAsset(ILrdAssetIDVector ids) {
    DaysCorePINVOKE.ILrdAssetTrashBox_RemoveAsset(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void RestoreAsset(ILrdAssetIDVector ids) {
    DaysCorePINVOKE.ILrdAssetTrashBox_RestoreAsset(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DeleteAsset(ILrdAssetIDVector ids) {
    DaysCorePINVOKE.ILrdAssetTrashBox_DeleteAsset(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Albums and tags take their own ID vector types, so the compiler rejects an asset ID vector
  /// passed by mistake.
  /// </summary>
  public virtual void DeleteAlbum(ILrdAlbumIDVector ids) {
    DaysCorePINVOKE.ILrdAssetTrashBox_DeleteAlbum(swigCPtr, ILrdAlbumIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DeleteTag(ILrdTagIDVector ids) {
    DaysCorePINVOKE.ILrdAssetTrashBox_DeleteTag(swigCPtr, ILrdTagIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
