/*
 * Reads audio properties of a native object. Each getter makes a DaysCorePINVOKE call, then
 * rethrows any exception the native side left pending, so values are fetched on each call and not
 * cached. Ownership and release follow the same rule as the other wrappers.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Audio format of a media: sampling rate, channels and length.
/// </summary>
public class ICtsAudioInfo : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when Dispose deletes the native object; cleared first so that deletion happens once.
  /// </summary>
  protected bool swigCMemOwn;

  internal ICtsAudioInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ICtsAudioInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ICtsAudioInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ICtsAudioInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual uint GetSamplesPerSec() {
    uint ret = DaysCorePINVOKE.ICtsAudioInfo_GetSamplesPerSec(swigCPtr);
    // If a native error is pending, it is thrown and the value read above is dropped.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetChannels() {
    uint ret = DaysCorePINVOKE.ICtsAudioInfo_GetChannels(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returned as a long, unlike the uint getters.
  /// </summary>
  public virtual long GetTotalSamples() {
    long ret = DaysCorePINVOKE.ICtsAudioInfo_GetTotalSamples(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetAudioFormat() {
    string ret = DaysCorePINVOKE.ICtsAudioInfo_GetAudioFormat(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
