/*
 * Wraps one native media device node. It reports the node's device type, display name and name,
 * URI, icon pointer, format and device URI, and keeps an expand flag. It also hands out cancelable
 * operations for getting nodes and media assets, builds commands, and clears a cache. Each call
 * forwards the native handle and throws any exception the native side left pending. Methods
 * returning objects give owning wrappers, or null when the native pointer is zero.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceNode : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceNode(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceNode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceNode() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceNode(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdMediaDeviceType GetMediaDeviceType() {
    // The native int is cast straight to LrdMediaDeviceType. A value with no named member still
    // casts and is returned as that number.
    LrdMediaDeviceType ret = (LrdMediaDeviceType)DaysCorePINVOKE.ILrdMediaDeviceNode_GetMediaDeviceType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetDisplayName() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetDisplayName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetURI() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IntPtr GetIcon() {
    // Returns a raw pointer, not a wrapper, so nothing here frees it or tracks its lifetime.
    // IntPtr.Zero passes through unchanged.
    IntPtr ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetIcon(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetFormatName() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetFormatName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetDeviceURI() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetDeviceURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdCancelableGetMediaAssets GetCancelableGetMediaAssets() {
    // Each call wraps the returned pointer in a new owning object, so callers dispose the result.
    // A zero pointer gives null.
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceNode_GetCancelableGetMediaAssets(swigCPtr);
    ILrdCancelableGetMediaAssets ret = (cPtr == IntPtr.Zero) ? null : new ILrdCancelableGetMediaAssets(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetExpand(bool expand) {
    // The flag is stored on the native side and this wrapper keeps no copy, so IsExpanded reports
    // whatever the native node holds.
    DaysCorePINVOKE.ILrdMediaDeviceNode_SetExpand(swigCPtr, expand);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool IsExpanded() {
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceNode_IsExpanded(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdCancelableGetNodes GetCancelableGetNodes() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceNode_GetCancelableGetNodes(swigCPtr);
    ILrdCancelableGetNodes ret = (cPtr == IntPtr.Zero) ? null : new ILrdCancelableGetNodes(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdMediaDeviceCommand GetCommand(LrdMediaDeviceCommandID id, LrdMediaDeviceCommandSource source) {
    // Both enums are cast to int for the native call. A null result means the native side produced
    // no command for that id and source pair.
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceNode_GetCommand(swigCPtr, (int)id, (int)source);
    ILrdMediaDeviceCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void ClearCache() {
    // Acts on the native node only; wrappers already handed out by this node are left as they are.
    DaysCorePINVOKE.ILrdMediaDeviceNode_ClearCache(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
