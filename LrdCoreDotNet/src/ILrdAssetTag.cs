/*
 * Wraps a native tag, exposing its ID, value and category name, and lets assets be added to or
 * removed from it by ID. Each method makes one native call on the tag handle and then throws any
 * exception flagged by SWIGPendingException. ID arguments are passed by their handles, and a null
 * ID becomes a zero handle.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A tag: a value in a category, set on assets.
/// </summary>
public class ILrdAssetTag : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetTag(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetTag obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetTag() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetTag(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each call returns a new owning LrdTagID wrapper, or null for a zero pointer. Dispose each
  /// wrapper to free it promptly.
  /// </summary>
  public virtual LrdTagID GetID() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetTag_GetID(swigCPtr);
    LrdTagID ret = (cPtr == IntPtr.Zero) ? null : new LrdTagID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetValue() {
    string ret = DaysCorePINVOKE.ILrdAssetTag_GetValue(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the native result unchanged. No value is cached in this wrapper, so GetValue always
  /// asks the native side again.
  /// </summary>
  public virtual bool SetValue(string value) {
    bool ret = DaysCorePINVOKE.ILrdAssetTag_SetValue(swigCPtr, value);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetCategoryName() {
    string ret = DaysCorePINVOKE.ILrdAssetTag_GetCategoryName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The asset is identified only by its handle, so a null id reaches native code as a zero handle.
  /// </summary>
  public virtual void AddAsset(LrdAssetID id) {
    DaysCorePINVOKE.ILrdAssetTag_AddAsset(swigCPtr, LrdAssetID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void RemoveAsset(LrdAssetID id) {
    DaysCorePINVOKE.ILrdAssetTag_RemoveAsset(swigCPtr, LrdAssetID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Removes a whole batch in one native call, while RemoveAsset makes one call per ID.
  /// </summary>
  public virtual void RemoveAssets(ILrdAssetIDVector ids) {
    DaysCorePINVOKE.ILrdAssetTag_RemoveAssets(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public enum LrdAssetTagRepresentTypeID {
    Normal = 0
  }

}
