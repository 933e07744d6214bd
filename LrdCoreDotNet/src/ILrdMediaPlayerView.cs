/*
 * Wraps a native player view. CreateWnd passes a parent handle and four ints and returns a handle,
 * DestroyWnd, SetPlayer and SetZebraParam forward their arguments, and IsShown, Show and Hide
 * query and toggle visibility. Each call goes to the native object and then rethrows any pending
 * native exception. Dispose deletes the native object only if this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native window that shows the frames of a player (hosted by DaysCoreDotNet.LrdMediaPlayerView).
/// </summary>
public class ILrdMediaPlayerView : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaPlayerView(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaPlayerView obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaPlayerView() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // Clearing the flag and zeroing the handle make repeated Dispose calls, from code or from
      // the finalizer, do nothing.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaPlayerView(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The returned IntPtr is passed back as it is, with no zero check here.
  /// </summary>
  public virtual IntPtr CreateWnd(IntPtr hParent, int x, int y, int width, int height) {
    IntPtr ret = DaysCorePINVOKE.ILrdMediaPlayerView_CreateWnd(swigCPtr, hParent, x, y, width, height);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void DestroyWnd() {
    DaysCorePINVOKE.ILrdMediaPlayerView_DestroyWnd(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetPlayer(ILrdMediaPlayer pPlayer) {
    // A null player is passed as a zero pointer.
    DaysCorePINVOKE.ILrdMediaPlayerView_SetPlayer(swigCPtr, ILrdMediaPlayer.getCPtr(pPlayer));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// All five values go to the native side unchanged. colUnder and colOver are unsigned.
  /// </summary>
  public virtual void SetZebraParam(bool bEnable, int under, int over, uint colUnder, uint colOver) {
    DaysCorePINVOKE.ILrdMediaPlayerView_SetZebraParam(swigCPtr, bEnable, under, over, colUnder, colOver);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool IsShown() {
    // The result comes straight from the native object and is not cached on the managed side.
    bool ret = DaysCorePINVOKE.ILrdMediaPlayerView_IsShown(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Show() {
    DaysCorePINVOKE.ILrdMediaPlayerView_Show(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Hide() {
    DaysCorePINVOKE.ILrdMediaPlayerView_Hide(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
