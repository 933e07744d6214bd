/*
 * Exposes the native media device manager to managed code. It lists and refreshes devices, keeps
 * favorite nodes, looks up devices, nodes and media assets by URI or ID, and registers listeners
 * for device and node changes. Every method sends the wrapper's native handle with its arguments,
 * then throws any exception the native call left pending. Returned objects are wrapped as owning,
 * so their Dispose deletes the native result, and lookups return null when the native side yields
 * a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceManager : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceManager(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceManager obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceManager() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceManager(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdMediaDeviceVector GetDevices() {
    // The returned vector owns its native list; disposing it, or letting the finalizer run,
    // deletes that list.
    ILrdMediaDeviceVector ret = new ILrdMediaDeviceVector(DaysCorePINVOKE.ILrdMediaDeviceManager_GetDevices(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void RefreshDevices() {
    DaysCorePINVOKE.ILrdMediaDeviceManager_RefreshDevices(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdMediaDeviceNodeVector GetFavoriteNodes() {
    ILrdMediaDeviceNodeVector ret = new ILrdMediaDeviceNodeVector(DaysCorePINVOKE.ILrdMediaDeviceManager_GetFavoriteNodes(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool RegisterFavoriteNode(string uri) {
    // Returns the native bool unchanged; the URI is not checked before the call.
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceManager_RegisterFavoriteNode(swigCPtr, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool UnregisterFavoriteNode(string uri) {
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceManager_UnregisterFavoriteNode(swigCPtr, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool RegisterFavoriteNodeByFilePath(string path) {
    // Takes a file-system path rather than a URI and goes to its own native entry point.
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceManager_RegisterFavoriteNodeByFilePath(swigCPtr, path);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdMediaDevice GetDevice(string uri) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceManager_GetDevice(swigCPtr, uri);
    // The wrapper is built before the pending-exception check. If an exception is thrown, the
    // already-owning wrapper is dropped and its finalizer later deletes the native result.
    ILrdMediaDevice ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDevice(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    // A null result passes the exception check and is returned as is, so callers must test for
    // null.
    return ret;
  }

  public virtual ILrdMediaDeviceNode GetDeviceNode(string uri) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceManager_GetDeviceNode(swigCPtr, uri);
    ILrdMediaDeviceNode ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceNode(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void RegisterMediaDeviceChangeListener(ILrdMediaDeviceChangeListener pILrdMediaDeviceChangeListener) {
    // Only the listener's native pointer is passed. Because the listener's own Dispose deletes
    // that native object, the managed listener has to outlive its registration.
    DaysCorePINVOKE.ILrdMediaDeviceManager_RegisterMediaDeviceChangeListener(swigCPtr, ILrdMediaDeviceChangeListener.getCPtr(pILrdMediaDeviceChangeListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool UnregisterMediaDeviceChangeListener(ILrdMediaDeviceChangeListener pILrdMediaDeviceChangeListener) {
    // The listener is identified only by the handle from getCPtr. A null or disposed wrapper
    // yields a zero pointer.
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceManager_UnregisterMediaDeviceChangeListener(swigCPtr, ILrdMediaDeviceChangeListener.getCPtr(pILrdMediaDeviceChangeListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void RegisterMediaDeviceNodeChangeListener(ILrdMediaDeviceNodeChangeListener pILrdMediaDeviceNodeChangeListener) {
    DaysCorePINVOKE.ILrdMediaDeviceManager_RegisterMediaDeviceNodeChangeListener(swigCPtr, ILrdMediaDeviceNodeChangeListener.getCPtr(pILrdMediaDeviceNodeChangeListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool UnregisterMediaDeviceNodeChangeListener(ILrdMediaDeviceNodeChangeListener pILrdMediaDeviceNodeChangeListener) {
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceManager_UnregisterMediaDeviceNodeChangeListener(swigCPtr, ILrdMediaDeviceNodeChangeListener.getCPtr(pILrdMediaDeviceNodeChangeListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdMediaAsset GetMediaAsset(string uri) {
    // The overloads use separate native entry points: a string URI goes to __SWIG_0 and a 64-bit
    // asset ID to __SWIG_1. Both map a zero pointer to null.
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceManager_GetMediaAsset__SWIG_0(swigCPtr, uri);
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdMediaAsset GetMediaAsset(ulong mediaAssetID) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceManager_GetMediaAsset__SWIG_1(swigCPtr, mediaAssetID);
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
