/*
 * Wraps a native object that collects the settings a device command takes: a content database,
 * thumbnail manager, asset metadata, import log names, target album and a recursive-search flag.
 * Each setter forwards its argument through this wrapper's handle and throws any exception the
 * native call left pending. Unlike the listener wrappers, it has no public constructor or callback
 * path, so only code in this assembly can create one, from an existing native pointer.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceCommandRegisterInfoSetter : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceCommandRegisterInfoSetter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceCommandRegisterInfoSetter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceCommandRegisterInfoSetter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceCommandRegisterInfoSetter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Object arguments are passed as their native handles via getCPtr. A null or already disposed
  /// argument is sent as a zero pointer rather than rejected here.
  /// </summary>
  public virtual void SetContentDB(ILrdContentDB pILrdContentDB) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetContentDB(swigCPtr, ILrdContentDB.getCPtr(pILrdContentDB));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetThumbnailManager(ILrdThumbnailManager pThumbnailManager) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetThumbnailManager(swigCPtr, ILrdThumbnailManager.getCPtr(pThumbnailManager));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetAssetMetadata(LrdAssetRegistrarMetadata pMetadata) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetAssetMetadata(swigCPtr, LrdAssetRegistrarMetadata.getCPtr(pMetadata));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Both strings go to the native call as given, with no null or empty check on the managed side.
  /// </summary>
  public virtual void SetImportLogProperty(string device_name, string format_name) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetImportLogProperty(swigCPtr, device_name, format_name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetAlbum(LrdAlbumID albumID) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetAlbum(swigCPtr, LrdAlbumID.getCPtr(albumID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Only the flag crosses the boundary. Calling again sends the new value to the same native
  /// object.
  /// </summary>
  public virtual void SetNodeOption(bool bRecursiveSearch) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetNodeOption(swigCPtr, bRecursiveSearch);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
