/*
 * Holds a native cancellable media-asset fetch only for as long as this wrapper lives. Its only
 * operation is Dispose, which deletes the owned native object, zeroes the handle and suppresses
 * finalization, so repeated Dispose calls do nothing.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A fetch of a node's media assets that can be cancelled.
/// </summary>
public class ILrdCancelableGetMediaAssets : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdCancelableGetMediaAssets(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCancelableGetMediaAssets obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCancelableGetMediaAssets() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCancelableGetMediaAssets(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }
}
