/*
 * Lets managed code receive node-change notifications carrying a single URI by subclassing this
 * wrapper and overriding OnChangeListener. The public constructor creates and owns a native
 * listener, then connects a callback delegate only if the runtime type declares its own override
 * taking one string. The native side then calls SwigDirectorOnChangeListener, which forwards the
 * URI. Instances reach the native side by handle through the node-listener registration methods of
 * ILrdMediaDeviceManager.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceNodeChangeListener : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceNodeChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceNodeChangeListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceNodeChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceNodeChangeListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaDeviceNodeChangeListener() : this(DaysCorePINVOKE.new_ILrdMediaDeviceNodeChangeListener(), true) {
    SwigDirectorConnect();
  }

  public virtual void OnChangeListener(string uri) {
    DaysCorePINVOKE.ILrdMediaDeviceNodeChangeListener_OnChangeListener(swigCPtr, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaDeviceNodeChangeListener_0(SwigDirectorOnChangeListener);
    DaysCorePINVOKE.ILrdMediaDeviceNodeChangeListener_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // A class that does not override the method resolves to the base declaration, so the check is
    // false and a null delegate is connected.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaDeviceNodeChangeListener));
    return hasDerivedMethod;
  }

  /// <summary>
  /// The URI arrives as a wide native string and is converted to a .NET string by the marshaling
  /// attribute before the override runs.
  /// </summary>
  private void SwigDirectorOnChangeListener([MarshalAs(UnmanagedType.LPWStr)]string uri) {
    OnChangeListener(uri);
  }

  public delegate void SwigDelegateILrdMediaDeviceNodeChangeListener_0([MarshalAs(UnmanagedType.LPWStr)]string uri);
  /// <summary>
  /// Kept as a field so the callback delegate is not collected while the native listener may still
  /// call it.
  /// </summary>
  private SwigDelegateILrdMediaDeviceNodeChangeListener_0 swigDelegate0;

  private static Type[] swigMethodTypes0 = new Type[] { typeof(string) };
}
