/*
 * Wraps the native media controller that the builder chain ends with. It gives access to the
 * controller's content database, thumbnail manager and application settings, takes a change
 * listener to report to, and can start the thumbnail complementer. Each call forwards to
 * DaysCorePINVOKE on the held pointer and rethrows any pending native exception. Getters return
 * new owning wrappers, or null for a null native pointer.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The media controller of the native core: it holds the content database and the thumbnail
/// manager that the builders opened, the application settings and the change listener.
/// </summary>
public class ILrdMediaController : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaController(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaController obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaController() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaController(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdContentDB GetContentDB() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaController_GetContentDB(swigCPtr);
    // The wrapper owns what the returned pointer names, and disposing it deletes that native
    // object.
    ILrdContentDB ret = (cPtr == IntPtr.Zero) ? null : new ILrdContentDB(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdThumbnailManager GetThumbnailManager() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaController_GetThumbnailManager(swigCPtr);
    ILrdThumbnailManager ret = (cPtr == IntPtr.Zero) ? null : new ILrdThumbnailManager(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdMediaApplicationSettings GetApplicationSettings() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaController_GetApplicationSettings(swigCPtr);
    ILrdMediaApplicationSettings ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaApplicationSettings(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetChangeListener(ILrdMediaControllerChangeListener pListener) {
    // Only the raw native pointer crosses over, and a null listener passes a null pointer. Nothing
    // in this wrapper keeps a reference to pListener after the call returns.
    DaysCorePINVOKE.ILrdMediaController_SetChangeListener(swigCPtr, ILrdMediaControllerChangeListener.getCPtr(pListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void StartThumbnailComplementer() {
    // Has no result; a native failure surfaces only as the rethrown pending exception.
    DaysCorePINVOKE.ILrdMediaController_StartThumbnailComplementer(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
