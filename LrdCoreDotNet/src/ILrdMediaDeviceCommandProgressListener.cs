/*
 * Lets managed code receive progress reports from a native command by subclassing this wrapper and
 * overriding OnProgressChanged. Construction creates and owns a native listener, then registers a
 * callback delegate only when the runtime type declares its own override. Native calls then arrive
 * at SwigDirectorOnProgressChanged, which casts the int type to LrdMediaDeviceCommandProgressType
 * and forwards the counters and message unchanged. Calling OnProgressChanged on the base class
 * instead forwards to the native implementation and throws any exception that call left pending.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceCommandProgressListener : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceCommandProgressListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceCommandProgressListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceCommandProgressListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // A disposed wrapper has a zero handle, so later calls to Dispose only suppress
      // finalization. getCPtr on it also yields a zero pointer.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceCommandProgressListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remaining_time, string msg) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandProgressListener_OnProgressChanged(swigCPtr, (int)type, current, total, remaining_time, msg);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdMediaDeviceCommandProgressListener() : this(DaysCorePINVOKE.new_ILrdMediaDeviceCommandProgressListener(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // The lookup matches the exact parameter list in swigMethodTypes0. An overload with other
    // parameter types is not counted as an override and leaves swigDelegate0 null.
    if (SwigDerivedClassHasMethod("OnProgressChanged", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaDeviceCommandProgressListener_0(SwigDirectorOnProgressChanged);
    DaysCorePINVOKE.ILrdMediaDeviceCommandProgressListener_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaDeviceCommandProgressListener));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Reached only through the registered delegate. An int with no named member in the enum still
  /// casts without error and reaches the override as that bare number.
  /// </summary>
  private void SwigDirectorOnProgressChanged(int type, uint current, uint total, uint remaining_time, [MarshalAs(UnmanagedType.LPWStr)]string msg) {
    OnProgressChanged((LrdMediaDeviceCommandProgressType)type, current, total, remaining_time, msg);
  }

  public delegate void SwigDelegateILrdMediaDeviceCommandProgressListener_0(int type, uint current, uint total, uint remaining_time, [MarshalAs(UnmanagedType.LPWStr)]string msg);
  /// <summary>
  /// Kept as a field so the callback delegate is not collected while the native listener may still
  /// invoke it.
  /// </summary>
  private SwigDelegateILrdMediaDeviceCommandProgressListener_0 swigDelegate0;

  private static Type[] swigMethodTypes0 = new Type[] { typeof(LrdMediaDeviceCommandProgressType), typeof(uint), typeof(uint), typeof(uint), typeof(string) };
}
