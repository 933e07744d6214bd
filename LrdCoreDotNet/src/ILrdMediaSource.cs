/*
 * Wraps a native media source behind a handle and forwards each query to a matching
 * DaysCorePINVOKE entry point. Every call passes the stored handle, then checks
 * SWIGPendingException and rethrows any exception native code left pending before returning. Video
 * and audio info come back as new wrappers that take ownership of their native pointers. Dispose,
 * or the finalizer, deletes this object's native source at most once, and only when this wrapper
 * owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// An opened media source: its files, video and audio information and pictures.
/// </summary>
public class ILrdMediaSource : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object on Dispose; it is cleared before the
  /// delete so a repeated Dispose cannot delete twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdMediaSource(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaSource() {
    Dispose();
  }

  /// <summary>
  /// Holds a lock on this object while it works. If the handle is still set, it deletes the native
  /// object only when owned, then swaps in a zero handle so later calls do nothing. A wrapper built
  /// with cMemoryOwn false just drops its handle and leaves the native object alone.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaSource(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAssetFileInfoVector GetAssetFileInfo() {
    // The vector is wrapped as owned with no zero-pointer check, unlike the info getters below.
    ILrdAssetFileInfoVector ret = new ILrdAssetFileInfoVector(DaysCorePINVOKE.ILrdMediaSource_GetAssetFileInfo(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ICtsVideoInfo GetVideoInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaSource_GetVideoInfo(swigCPtr);
    // A zero pointer from native code comes back as null instead of a wrapper.
    ICtsVideoInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsVideoInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ICtsAudioInfo GetAudioInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaSource_GetAudioInfo(swigCPtr);
    ICtsAudioInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsAudioInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsSingleFile() {
    bool ret = DaysCorePINVOKE.ILrdMediaSource_IsSingleFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual System.Windows.Media.Imaging.BitmapSource GetPix(int frame, int width, int height, uint flags) {
    IntPtr pix = DaysCorePINVOKE.ILrdMediaSource_GetPix(swigCPtr, frame, width, height, flags);
    // The pending-exception check runs before the raw picture pointer is handed to
    // ICtsPix.ToBitmapSource for conversion.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ICtsPix.ToBitmapSource(pix);
  }

  public virtual string GetSourceName() {
    string ret = DaysCorePINVOKE.ILrdMediaSource_GetSourceName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetURI() {
    string ret = DaysCorePINVOKE.ILrdMediaSource_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
