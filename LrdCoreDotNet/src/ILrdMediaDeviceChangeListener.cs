/*
 * Wraps a native device-change listener so managed code can subclass it and receive callbacks. The
 * public constructor creates and owns the native object, then connects the callback. If the
 * runtime type overrides OnChangeListener, a delegate to SwigDirectorOnChangeListener is handed to
 * the native side. That method converts the int code back to ChangeType and dispatches to the
 * override. Dispose, called directly or from the finalizer, deletes an owned native object once.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceChangeListener : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceChangeListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Ownership is cleared before the delete call, so a second Dispose, or the finalizer after
        // an explicit Dispose, cannot delete the native object twice. The handle is zeroed even
        // for non-owning wrappers.
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceChangeListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaDeviceChangeListener() : this(DaysCorePINVOKE.new_ILrdMediaDeviceChangeListener(), true) {
    SwigDirectorConnect();
  }

  public virtual void OnChangeListener(ILrdMediaDeviceChangeListener.ChangeType type, string uri) {
    DaysCorePINVOKE.ILrdMediaDeviceChangeListener_OnChangeListener(swigCPtr, (int)type, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaDeviceChangeListener_0(SwigDirectorOnChangeListener);
    DaysCorePINVOKE.ILrdMediaDeviceChangeListener_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // For a plain instance the lookup resolves to the base declaration, whose DeclaringType is
    // this class itself. IsSubclassOf then returns false, so swigDelegate0 stays null.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaDeviceChangeListener));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnChangeListener(int type, [MarshalAs(UnmanagedType.LPWStr)]string uri) {
    OnChangeListener((ILrdMediaDeviceChangeListener.ChangeType)type, uri);
  }

  public delegate void SwigDelegateILrdMediaDeviceChangeListener_0(int type, [MarshalAs(UnmanagedType.LPWStr)]string uri);

  /// <summary>
  /// Values cross the native boundary as ints and are cast back on the callback path, so a 3 from
  /// native becomes Import.
  /// </summary>
  public enum ChangeType {
    Unknown = 0,
    Attach = 1,
    Detach = 2,
    Import = 3,
    Update = 4,
    ReDiscover = 5
  }

  /// <summary>
  /// Held in a field so the delegate stays reachable for as long as this wrapper while the native
  /// side holds a callback pointer to it.
  /// </summary>
  private SwigDelegateILrdMediaDeviceChangeListener_0 swigDelegate0;

  private static Type[] swigMethodTypes0 = new Type[] { typeof(ILrdMediaDeviceChangeListener.ChangeType), typeof(string) };
}
