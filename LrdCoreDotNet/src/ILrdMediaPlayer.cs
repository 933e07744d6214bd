/*
 * Wraps a native media-player object behind a handle and forwards each member to a matching native
 * entry point on DaysCorePINVOKE, passing the handle first. After every native call the wrapper
 * checks for an exception the native side left pending and rethrows it, so failures surface as
 * ordinary .NET exceptions on the calling thread. Getters that return objects either wrap the
 * returned pointer as an owning wrapper or map a zero pointer to null. GetCurrentPix is the one
 * member that does more: it turns a native frame into a WPF BitmapSource and then releases the
 * native frame. Dispose, called directly or from the finalizer, releases the native player only
 * when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaPlayer : IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper; HandleRef keeps the wrapper reachable for the length
  /// of each native call that receives it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object; Dispose clears it before deleting so the
  /// delete runs at most once.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdMediaPlayer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so methods such as Open or RegisterEventListener pass a
  /// null native pointer when given null.
  /// </summary>
  internal static HandleRef getCPtr(ILrdMediaPlayer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~ILrdMediaPlayer() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking on the instance serialises an explicit Dispose with any other Dispose call on the
    // same object. After the handle is zeroed, later calls skip the delete and only repeat
    // SuppressFinalize.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          // Deletion happens only for owning wrappers; a non-owning wrapper just forgets the
          // pointer, leaving the native object to whoever owns it.
          DaysCorePINVOKE.delete_IGarsavelMediaPlayer(swigCPtr);
        }
        // Zeroing the handle makes a second Dispose a no-op. Any method called afterwards passes a
        // zero handle to the native side.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Open(ILrdMedia pMedia, uint flags) {
    // The three Open overloads differ only in which kind of object they hand over; flags goes
    // through unchanged.
    DaysCorePINVOKE.IGarsavelMediaPlayer_Open__SWIG_0(swigCPtr, ILrdMedia.getCPtr(pMedia), flags);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdMediaSource pMediaSource, uint flags) {
    DaysCorePINVOKE.IGarsavelMediaPlayer_Open__SWIG_1(swigCPtr, ILrdMediaSource.getCPtr(pMediaSource), flags);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdMediaAsset pMediaAsset, uint flags) {
    DaysCorePINVOKE.IGarsavelMediaPlayer_Open__SWIG_2(swigCPtr, ILrdMediaAsset.getCPtr(pMediaAsset), flags);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Close() {
    DaysCorePINVOKE.IGarsavelMediaPlayer_Close(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Play() {
    DaysCorePINVOKE.IGarsavelMediaPlayer_Play(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Shuttle(float rate) {
    DaysCorePINVOKE.IGarsavelMediaPlayer_Shuttle(swigCPtr, rate);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Pause() {
    DaysCorePINVOKE.IGarsavelMediaPlayer_Pause(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Stop() {
    DaysCorePINVOKE.IGarsavelMediaPlayer_Stop(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Seek(int pos, bool with_sound) {
    // pos and with_sound go through as given; this wrapper applies no range check against
    // GetDuration.
    DaysCorePINVOKE.IGarsavelMediaPlayer_Seek(swigCPtr, pos, with_sound);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdMedia GetMedia() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaPlayer_GetMedia(swigCPtr);
    // The wrapper is created as owning, so disposing the returned ILrdMedia deletes its native
    // object. Note that the wrapper is built before the pending-exception check below, so it is
    // dropped unreturned if that check throws.
    ILrdMedia ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdMediaSource GetMediaSource() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaPlayer_GetMediaSource(swigCPtr);
    ILrdMediaSource ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdMediaSource(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetDuration() {
    int ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetDuration(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetFrameRate() {
    // No null check here: the returned pointer is always wrapped, and the CtsFraction owns it.
    // GetPixelAspect and GetPlaybackBufferStatus follow the same pattern.
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.IGarsavelMediaPlayer_GetFrameRate(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual SIZE GetFrameSize() {
    // Like the fraction getters, the returned SIZE owns whatever pointer the native call returns.
    SIZE ret = new SIZE(DaysCorePINVOKE.IGarsavelMediaPlayer_GetFrameSize(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetPixelAspect() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.IGarsavelMediaPlayer_GetPixelAspect(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetQuantizationBit() {
    uint ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetQuantizationBit(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetAudioChannels() {
    int ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetAudioChannels(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdMediaPlayerState GetState() {
    // Casting an int to an enum never fails in C#. A native value with no matching member still
    // comes back as an unnamed LrdMediaPlayerState.
    LrdMediaPlayerState ret = (LrdMediaPlayerState)DaysCorePINVOKE.IGarsavelMediaPlayer_GetState(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual float GetPlayRate() {
    float ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetPlayRate(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetCurrentFrame() {
    int ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetCurrentFrame(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetCurrentTimeString(bool bDefaultDF) {
    string ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetCurrentTimeString(swigCPtr, bDefaultDF);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetDurationTimeString(bool bDefaultDF) {
    string ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetDurationTimeString(swigCPtr, bDefaultDF);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdMediaPlayerVideoQuality GetVideoQuality() {
    // Same unchecked enum cast as GetState, so an unnamed native value comes back as an unnamed
    // LrdMediaPlayerVideoQuality.
    LrdMediaPlayerVideoQuality ret = (LrdMediaPlayerVideoQuality)DaysCorePINVOKE.IGarsavelMediaPlayer_GetVideoQuality(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetVideoQuality(LrdMediaPlayerVideoQuality quality) {
    // The enum goes out as its underlying int, so any value cast to LrdMediaPlayerVideoQuality is
    // forwarded, including unnamed ones.
    DaysCorePINVOKE.IGarsavelMediaPlayer_SetVideoQuality(swigCPtr, (int)quality);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ICtsVideoInfo GetSourceVideoInfo() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaPlayer_GetSourceVideoInfo(swigCPtr);
    // An owning wrapper, or null for a zero pointer; GetSourceAudioInfo below works the same way.
    ICtsVideoInfo ret = (cPtr == global::System.IntPtr.Zero) ? null : new ICtsVideoInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ICtsAudioInfo GetSourceAudioInfo() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaPlayer_GetSourceAudioInfo(swigCPtr);
    ICtsAudioInfo ret = (cPtr == global::System.IntPtr.Zero) ? null : new ICtsAudioInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual float GetAudioVolume() {
    float ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetAudioVolume(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetAudioVolume(float volume) {
    DaysCorePINVOKE.IGarsavelMediaPlayer_SetAudioVolume(swigCPtr, volume);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool IsAudioMute() {
    bool ret = DaysCorePINVOKE.IGarsavelMediaPlayer_IsAudioMute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetAudioMute(bool mute) {
    DaysCorePINVOKE.IGarsavelMediaPlayer_SetAudioMute(swigCPtr, mute);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual int GetAudioMonitoringCh() {
    int ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetAudioMonitoringCh(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetAudioMonitoringCh(int ch) {
    DaysCorePINVOKE.IGarsavelMediaPlayer_SetAudioMonitoringCh(swigCPtr, ch);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void RegisterEventListener(ILrdMediaPlayerEventListener pListener) {
    // Only the listener's native handle is passed; this class keeps no reference to pListener.
    DaysCorePINVOKE.IGarsavelMediaPlayer_RegisterEventListener(swigCPtr, ILrdMediaPlayerEventListener.getCPtr(pListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void UnregisterEventListener(ILrdMediaPlayerEventListener pListener) {
    // Must receive a wrapper for the same native listener that was registered, since matching is
    // done on the native side by pointer.
    DaysCorePINVOKE.IGarsavelMediaPlayer_UnregisterEventListener(swigCPtr, ILrdMediaPlayerEventListener.getCPtr(pListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetOSDParameter(uint osd, uint option, bool dType, uint outputTimeCodeMode, int preroll) {
    DaysCorePINVOKE.IGarsavelMediaPlayer_SetOSDParameter(swigCPtr, osd, option, dType, outputTimeCodeMode, preroll);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void RedrawCurrentFrame() {
    DaysCorePINVOKE.IGarsavelMediaPlayer_RedrawCurrentFrame(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual CtsFraction GetPlaybackBufferStatus() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.IGarsavelMediaPlayer_GetPlaybackBufferStatus(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual System.Windows.Media.Imaging.BitmapSource GetCurrentPix(uint flags) {
    global::System.IntPtr pix = DaysCorePINVOKE.IGarsavelMediaPlayer_GetCurrentPix(swigCPtr, flags);
    // The pending-exception check comes before the null check, so a native failure throws rather
    // than returning null.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) 
      throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    
    // A zero pointer means no frame is available, and the caller gets null instead of an image.
    if (pix == IntPtr.Zero)
      return null;


    // The pix is owned and released when the using block ends. This covers both the return path
    // and the unsupported-format throw.
    using (var p = new ICtsPix(pix, true))
    {
      // Get Pix attribute

      var width = (int)p.GetWidth();
      var height = (int)p.GetHeight();
      var fourCC = p.GetCompression();


      System.Windows.Media.PixelFormat pf;

      // The compression code picks the WPF pixel format; only the three codes handled here are
      // accepted, and any other code throws below.
      if (fourCC == 0x33524742) // '3RGB' 3 byte per pixels
      {
        pf = System.Windows.Media.PixelFormats.Bgr24;
      }
      else if (fourCC == 0x58524742) // 'XRGB' 4 byte per pixels
      {
        pf = System.Windows.Media.PixelFormats.Bgr32;
      }
      else if (fourCC == 0x41524742) // 'ARGB' 4 byte per pixels
      {
        pf = System.Windows.Media.PixelFormats.Bgra32;
      }
      else
      {
        // Throwing inside the using block still disposes the native pix.
        throw new InvalidOperationException("Unsupported pix fourcc.");
      }

      // Image buffer
      var ptr = p.GetImageBuffer();
      // Buffer size and stride come from the native pix rather than being computed here. For
      // example, a 1920-pixel-wide Bgr24 frame needs a stride of at least 5760 bytes, and a
      // 1080-row buffer of at least 5760 × 1080 bytes.
      int bufferSize = (int)p.GetImageBufferSize();
      int numBytesInStride = (int)p.GetImageStride();

      // Generate new manage BitmapSource
      System.Windows.Media.Imaging.BitmapSource source
        = System.Windows.Media.Imaging.BitmapSource.Create(width, height, 96, 96, pf, null, ptr, bufferSize, numBytesInStride);
      return source;
    }
  }

  public virtual uint GetColorSpaceCount() {
    uint ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetColorSpaceCount(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetColorSpaceName(uint index) {
    // The index is forwarded without checking it against GetColorSpaceCount on this side.
    string ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetColorSpaceName(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetCurrentColorSpace() {
    uint ret = DaysCorePINVOKE.IGarsavelMediaPlayer_GetCurrentColorSpace(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetColorSpace(uint index) {
    // As with GetColorSpaceName, any index is passed through unchecked. GetCurrentColorSpace reads
    // back the selection the native side holds.
    DaysCorePINVOKE.IGarsavelMediaPlayer_SetColorSpace(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
