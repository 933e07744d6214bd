/*
 * Wraps a native asset so managed code can read and change it. Each method passes the held native
 * pointer to a DaysCorePINVOKE function, then rethrows any exception the native side left pending
 * before it returns. Pointers that come back are wrapped in new objects that take ownership, or
 * become null when the native call returns zero. The class extends ILrdAssetReader and shares its
 * ownership flag, so Dispose first releases this layer's handle and then calls the base.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// An asset of the content database (a photo, video or audio clip), read and changed.
/// </summary>
public class ILrdAsset : ILrdAssetReader {
  /// <summary>
  /// Holds the same native pointer the base was given. HandleRef keeps this wrapper reachable while
  /// a native call runs, so the finalizer cannot delete the object during the call.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The base constructor stores ownership; this class only keeps its own handle over the same
  /// pointer.
  /// </summary>
  internal ILrdAsset(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAsset obj) {
    // A null wrapper becomes a zero handle instead of throwing, so null can be passed on to native
    // code.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAsset() {
    Dispose();
  }

  public override void Dispose() {
    // The lock stops two concurrent Dispose calls from deleting the native object twice. The flag
    // is cleared before the delete and the handle is zeroed after it, so a second call does
    // nothing in this layer.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAsset(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // Runs after this layer is cleared so the base can release its own handle. The inherited
      // flag is already false if this layer deleted the object.
      base.Dispose();
    }
  }

  public virtual string GetPath(ILrdAsset.PathType type) {
    // The enum is sent as its integer value, so kTypeOriginal goes as 0.
    string ret = DaysCorePINVOKE.ILrdAsset_GetPath(swigCPtr, (int)type);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetFileInfoVector GetAssetFileInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAsset_GetAssetFileInfo(swigCPtr);
    // Ownership true means disposing or collecting the vector deletes its native object. A zero
    // pointer gives null, so callers must check for it.
    ILrdAssetFileInfoVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetFileInfoVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagIDVector GetTagIDs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAsset_GetTagIDs(swigCPtr);
    ILrdTagIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAlbumIDVector GetAlbumIDs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAsset_GetAlbumIDs(swigCPtr);
    ILrdAlbumIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAlbumIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void CreateAdditionalInfo(string name) {
    DaysCorePINVOKE.ILrdAsset_CreateAdditionalInfo(swigCPtr, name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdAssetAdditionalInfo GetAdditionalInfo(string name) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAsset_GetAdditionalInfo(swigCPtr, name);
    // The name goes to native code as a string. The result is a new owning wrapper, or null when
    // native returns zero.
    ILrdAssetAdditionalInfo ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetAdditionalInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetName(string name) {
    DaysCorePINVOKE.ILrdAsset_SetName(swigCPtr, name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetComment(string comment) {
    DaysCorePINVOKE.ILrdAsset_SetComment(swigCPtr, comment);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool HaveGpxLocation() {
    bool ret = DaysCorePINVOKE.ILrdAsset_HaveGpxLocation(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetGpxCoordinate(double latitude, double longitude) {
    // Latitude and longitude pass straight through as doubles; no range is checked here.
    DaysCorePINVOKE.ILrdAsset_SetGpxCoordinate(swigCPtr, latitude, longitude);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DeleteGpxCoordinate() {
    DaysCorePINVOKE.ILrdAsset_DeleteGpxCoordinate(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdStillSequcenceOperation GetStillSequenceOperation() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAsset_GetStillSequenceOperation(swigCPtr);
    ILrdStillSequcenceOperation ret = (cPtr == IntPtr.Zero) ? null : new ILrdStillSequcenceOperation(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum PathType {
    kTypeOriginal = 0
  }

}
