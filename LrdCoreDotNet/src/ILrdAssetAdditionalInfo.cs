/*
 * Wraps a native store of string values keyed by string, obtained through
 * ILrdAsset.GetAdditionalInfo. Get and Set forward their strings to native code and rethrow any
 * pending native exception.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Named values that a service (an uploader) keeps on an asset.
/// </summary>
public class ILrdAssetAdditionalInfo : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetAdditionalInfo(IntPtr cPtr, bool cMemoryOwn) {
    // When true, Dispose or the finalizer deletes the native object. Wrappers returned by
    // ILrdAsset.GetAdditionalInfo are built with true.
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetAdditionalInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetAdditionalInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetAdditionalInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string Get(string key) {
    // Unknown keys are handled on the native side; this wrapper adds no check or default.
    string ret = DaysCorePINVOKE.ILrdAssetAdditionalInfo_Get(swigCPtr, key);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Set(string key, string value) {
    DaysCorePINVOKE.ILrdAssetAdditionalInfo_Set(swigCPtr, key, value);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
