/*
 * Lets managed code receive media player events by subclassing. The public constructor creates a
 * native listener and connects it, so that native event calls come back into the managed
 * overrides. At connection time, reflection checks each of the nine handlers, and only those
 * overridden in a subclass get a delegate; the remaining slots are passed as null. The delegates
 * are kept in fields of this object, so they stay referenced for as long as the listener itself
 * is. A handler that is not overridden forwards its call to the native implementation.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Listens to a media player. Override the handlers to hear the player open, play, shuttle, pause,
/// stop, move to another frame, change volume or monitored channel, and fail.
/// </summary>
public class ILrdMediaPlayerEventListener : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// This flag is private, unlike the protected flags in the other wrappers, so subclasses cannot
  /// change ownership.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// This constructor does not connect the director, so a wrapper built from an existing native
  /// pointer routes no events to managed overrides.
  /// </summary>
  internal ILrdMediaPlayerEventListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaPlayerEventListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaPlayerEventListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaPlayerEventListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Connecting inside the constructor still finds a subclass's overrides, because GetType already
  /// returns the most derived type while base constructors run.
  /// </summary>
  public ILrdMediaPlayerEventListener() : this(DaysCorePINVOKE.new_ILrdMediaPlayerEventListener(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// The base handlers call the native implementation. An override replaces this call unless it
  /// calls base itself.
  /// </summary>
  public virtual void OnOpen(int hr) {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnOpen(swigCPtr, hr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnPlay() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnPlay(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnShuttle(float rate) {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnShuttle(swigCPtr, rate);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnPause() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnPause(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnStop() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnStop(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeCurrentFrame(int internal_pos) {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangeCurrentFrame(swigCPtr, internal_pos);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeAudioVolume() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangeAudioVolume(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeAudioMonitoringCh() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangeAudioMonitoringCh(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnError(int hr) {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnError(swigCPtr, hr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    // Each check pairs a handler name with its parameter list. Example: a subclass that overrides
    // only OnStop leaves every delegate except swigDelegate4 null.
    if (SwigDerivedClassHasMethod("OnOpen", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaPlayerEventListener_0(SwigDirectorOnOpen);
    if (SwigDerivedClassHasMethod("OnPlay", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdMediaPlayerEventListener_1(SwigDirectorOnPlay);
    if (SwigDerivedClassHasMethod("OnShuttle", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateILrdMediaPlayerEventListener_2(SwigDirectorOnShuttle);
    if (SwigDerivedClassHasMethod("OnPause", swigMethodTypes3))
      swigDelegate3 = new SwigDelegateILrdMediaPlayerEventListener_3(SwigDirectorOnPause);
    if (SwigDerivedClassHasMethod("OnStop", swigMethodTypes4))
      swigDelegate4 = new SwigDelegateILrdMediaPlayerEventListener_4(SwigDirectorOnStop);
    if (SwigDerivedClassHasMethod("OnChangeCurrentFrame", swigMethodTypes5))
      swigDelegate5 = new SwigDelegateILrdMediaPlayerEventListener_5(SwigDirectorOnChangeCurrentFrame);
    if (SwigDerivedClassHasMethod("OnChangeAudioVolume", swigMethodTypes6))
      swigDelegate6 = new SwigDelegateILrdMediaPlayerEventListener_6(SwigDirectorOnChangeAudioVolume);
    if (SwigDerivedClassHasMethod("OnChangeAudioMonitoringCh", swigMethodTypes7))
      swigDelegate7 = new SwigDelegateILrdMediaPlayerEventListener_7(SwigDirectorOnChangeAudioMonitoringCh);
    if (SwigDerivedClassHasMethod("OnError", swigMethodTypes8))
      swigDelegate8 = new SwigDelegateILrdMediaPlayerEventListener_8(SwigDirectorOnError);
    // All nine slots are passed in the fixed order 0 to 8, matching the delegate types below, with
    // null slots passed as they are.
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3, swigDelegate4, swigDelegate5, swigDelegate6, swigDelegate7, swigDelegate8);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks on the runtime type for an instance method with this name and these exact parameter
    // types, public or not, so an overload with other parameters is not matched.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // An override is declared by the subclass, so its DeclaringType is a subclass. The method of
    // this class itself has this class as DeclaringType, which yields false.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaPlayerEventListener));
    return hasDerivedMethod;
  }

  /// <summary>
  /// These are the delegate targets that the native side invokes. Each one dispatches through the
  /// virtual handler, so the subclass override runs.
  /// </summary>
  private void SwigDirectorOnOpen(int hr) {
    OnOpen(hr);
  }

  private void SwigDirectorOnPlay() {
    OnPlay();
  }

  private void SwigDirectorOnShuttle(float rate) {
    OnShuttle(rate);
  }

  private void SwigDirectorOnPause() {
    OnPause();
  }

  private void SwigDirectorOnStop() {
    OnStop();
  }

  private void SwigDirectorOnChangeCurrentFrame(int internal_pos) {
    OnChangeCurrentFrame(internal_pos);
  }

  private void SwigDirectorOnChangeAudioVolume() {
    OnChangeAudioVolume();
  }

  private void SwigDirectorOnChangeAudioMonitoringCh() {
    OnChangeAudioMonitoringCh();
  }

  private void SwigDirectorOnError(int hr) {
    OnError(hr);
  }

  /// <summary>
  /// There is one delegate type per handler, in the same order as the connect slots. OnOpen and
  /// OnError share a signature but keep separate types.
  /// </summary>
  public delegate void SwigDelegateILrdMediaPlayerEventListener_0(int hr);
  public delegate void SwigDelegateILrdMediaPlayerEventListener_1();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_2(float rate);
  public delegate void SwigDelegateILrdMediaPlayerEventListener_3();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_4();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_5(int internal_pos);
  public delegate void SwigDelegateILrdMediaPlayerEventListener_6();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_7();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_8(int hr);

  /// <summary>
  /// The delegates are held in fields because a delegate marshaled to native code becomes a plain
  /// function pointer, which does not keep the delegate alive by itself.
  /// </summary>
  private SwigDelegateILrdMediaPlayerEventListener_0 swigDelegate0;
  private SwigDelegateILrdMediaPlayerEventListener_1 swigDelegate1;
  private SwigDelegateILrdMediaPlayerEventListener_2 swigDelegate2;
  private SwigDelegateILrdMediaPlayerEventListener_3 swigDelegate3;
  private SwigDelegateILrdMediaPlayerEventListener_4 swigDelegate4;
  private SwigDelegateILrdMediaPlayerEventListener_5 swigDelegate5;
  private SwigDelegateILrdMediaPlayerEventListener_6 swigDelegate6;
  private SwigDelegateILrdMediaPlayerEventListener_7 swigDelegate7;
  private SwigDelegateILrdMediaPlayerEventListener_8 swigDelegate8;

  /// <summary>
  /// These parameter lists are handed to GetMethod to pick each handler by signature. They are
  /// static, so all listeners share them.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(int) };
  private static Type[] swigMethodTypes1 = new Type[] { };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(float) };
  private static Type[] swigMethodTypes3 = new Type[] { };
  private static Type[] swigMethodTypes4 = new Type[] { };
  private static Type[] swigMethodTypes5 = new Type[] { typeof(int) };
  private static Type[] swigMethodTypes6 = new Type[] { };
  private static Type[] swigMethodTypes7 = new Type[] { };
  private static Type[] swigMethodTypes8 = new Type[] { typeof(int) };
}
