/*
 * Wraps a native album: getting and setting its name, adding and removing asset IDs, and producing
 * a criteria object for it. Each call forwards the held pointer to DaysCorePINVOKE and throws any
 * exception the native side left pending. Returned pointers are wrapped with ownership taken.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// An album: a named, user-made set of assets.
/// </summary>
public class ILrdAssetAlbum : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetAlbum(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetAlbum obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetAlbum() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetAlbum(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdAssetAlbum_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetName(string name) {
    DaysCorePINVOKE.ILrdAssetAlbum_SetName(swigCPtr, name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdAssetIDVector AddAssets(ILrdAssetIDVector ids) {
    // The input vector is passed only by handle and stays owned by the caller. A null vector
    // becomes a zero handle.
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetAlbum_AddAssets(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    // The result is a new wrapper that owns whatever native vector came back, so it must be
    // disposed apart from ids. Zero yields null.
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetIDVector RemoveAssets(ILrdAssetIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetAlbum_RemoveAssets(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria GetAssetCriteria() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetAlbum_GetAssetCriteria(swigCPtr);
    // The returned criteria can be joined with others through ILrdAssetCriteriaCreator.And or Or.
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
