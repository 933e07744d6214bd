/*
 * Wraps a native media object opened for an asset and exposes its stream information, metadata,
 * rendered frames and links to its source and content accessor. Each getter calls DaysCorePINVOKE
 * with the held native pointer and rethrows any pending native exception before returning.
 * Returned objects are new wrappers that own their native counterparts, so the caller disposes
 * them; a null native pointer comes back as null. Frame images come back as WPF BitmapSource
 * values built by ICtsPix.ToBitmapSource from the native picture pointer.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A media opened for an asset: its video and audio information, metadata, pictures and source.
/// </summary>
public class ILrdMedia : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMedia(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMedia obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMedia() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMedia(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ICtsVideoInfo GetVideoInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetVideoInfo(swigCPtr);
    // The pending-exception check comes after wrapping. When it throws, the wrapper just made is
    // not returned and is left to its finalizer, which deletes the native object.
    ICtsVideoInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsVideoInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ICtsAudioInfo GetAudioInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetAudioInfo(swigCPtr);
    ICtsAudioInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsAudioInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdMediaSource GetMediaSource() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetMediaSource(swigCPtr);
    ILrdMediaSource ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaSource(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsMetaData GetMetadata(CtsMetaDataId id) {
    // The enum is passed to native code as its int value.
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetMetadata(swigCPtr, (int)id);
    CtsMetaData ret = (cPtr == IntPtr.Zero) ? null : new CtsMetaData(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsMetaDataIdVector GetMetadataIdList() {
    // The id list is wrapped without a null check, and the caller owns it.
    CtsMetaDataIdVector ret = new CtsMetaDataIdVector(DaysCorePINVOKE.ILrdMedia_GetMetadataIdList(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual System.Windows.Media.Imaging.BitmapSource GetPix(int frame, int width, int height, uint flags) {
    // All four arguments are passed through unchanged. The pending check runs before conversion,
    // so a native failure throws before ToBitmapSource sees the pointer.
    IntPtr pix = DaysCorePINVOKE.ILrdMedia_GetPix(swigCPtr, frame, width, height, flags);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ICtsPix.ToBitmapSource(pix);
  }

  public virtual System.Windows.Media.Imaging.BitmapSource GetThumbnailPix(int frame, int width, int height, bool bQuick) {
    // Follows the same path as GetPix, except that bQuick goes to the native thumbnail call in
    // place of flags.
    IntPtr pix = DaysCorePINVOKE.ILrdMedia_GetThumbnailPix(swigCPtr, frame, width, height, bQuick);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ICtsPix.ToBitmapSource(pix);
  }

  /// <summary>The kind of device the media is (its media ID); hides object.GetType as the core's name does.</summary>
  public new LrdMediaDeviceType GetType() {
    // GetType is hidden with new rather than overridden. A call through an object or base
    // reference therefore still reaches object.GetType and returns the CLR type.
    LrdMediaDeviceType ret = (LrdMediaDeviceType)DaysCorePINVOKE.ILrdMedia_GetType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetMeidaIDURI() {
    string ret = DaysCorePINVOKE.ILrdMedia_GetMeidaIDURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual Days.LrdUtility.shared_ref<ILrdMarshalContentAccessA> GetContentAccessor() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetContentAccessor(swigCPtr);
    // The accessor wrapper owns its native object and is then handed to shared_ref.make_shared. A
    // null pointer yields null rather than an empty shared_ref.
    ILrdMarshalContentAccessA ret = (cPtr == IntPtr.Zero) ? null : new ILrdMarshalContentAccessA(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return (ret == null) ? null : Days.LrdUtility.shared_ref<ILrdMarshalContentAccessA>.make_shared(ret);
  }
}
