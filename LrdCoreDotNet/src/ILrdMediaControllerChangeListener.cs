/*
 * Lets managed code receive change notifications from the native media controller. Constructing a
 * listener creates a native object that can call back into managed code. SwigDirectorConnect
 * checks by reflection which OnChangeListener overloads a subclass overrides, and passes a
 * delegate for each of those to native code. A native notification then reaches the private
 * SwigDirector methods, which wrap the raw vector pointers without ownership and call the virtual
 * overload, so the subclass override runs. The base OnChangeListener methods forward to the native
 * implementation instead.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native listener of the media controller. Subclass it and override the OnChangeListener
/// overloads to be told which assets and albums changed, and how.
/// </summary>
public class ILrdMediaControllerChangeListener : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Private, unlike the other wrappers' flags, so subclasses cannot change who deletes the native
  /// listener.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdMediaControllerChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaControllerChangeListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaControllerChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaControllerChangeListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaControllerChangeListener() : this(DaysCorePINVOKE.new_ILrdMediaControllerChangeListener(), true) {
    // Runs after the native object exists, because the connection needs swigCPtr to be set.
    SwigDirectorConnect();
  }

  public virtual void OnChangeListener(LrdAssetChangeTypeVector types, ILrdAssetIDVector ids) {
    DaysCorePINVOKE.ILrdMediaControllerChangeListener_OnChangeListener__SWIG_0(swigCPtr, LrdAssetChangeTypeVector.getCPtr(types), ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeListener(LrdAlbumChangeTypeVector types, ILrdAlbumIDVector ids) {
    DaysCorePINVOKE.ILrdMediaControllerChangeListener_OnChangeListener__SWIG_1(swigCPtr, LrdAlbumChangeTypeVector.getCPtr(types), ILrdAlbumIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    // Example: a subclass that overrides only the asset overload gets swigDelegate0 set and
    // swigDelegate1 left null. Both are passed to native code as they are.
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaControllerChangeListener_0(SwigDirectorOnChangeListener__SWIG_0);
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdMediaControllerChangeListener_1(SwigDirectorOnChangeListener__SWIG_1);
    DaysCorePINVOKE.ILrdMediaControllerChangeListener_director_connect(swigCPtr, swigDelegate0, swigDelegate1);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // GetMethod with the exact parameter types finds the most derived declaration, so
    // DeclaringType is a subclass when a subclass overrides that overload. For the base class
    // itself, this gives false.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaControllerChangeListener));
    return hasDerivedMethod;
  }

  /// <summary>
  /// The vectors belong to the caller: these wrappers do not own them.
  /// </summary>
  private void SwigDirectorOnChangeListener__SWIG_0(IntPtr types, IntPtr ids) {
    OnChangeListener(new LrdAssetChangeTypeVector(types, false), new ILrdAssetIDVector(ids, false));
  }

  private void SwigDirectorOnChangeListener__SWIG_1(IntPtr types, IntPtr ids) {
    OnChangeListener(new LrdAlbumChangeTypeVector(types, false), new ILrdAlbumIDVector(ids, false));
  }

  public delegate void SwigDelegateILrdMediaControllerChangeListener_0(IntPtr types, IntPtr ids);
  public delegate void SwigDelegateILrdMediaControllerChangeListener_1(IntPtr types, IntPtr ids);

  /// <summary>
  /// The fields keep the delegates reachable for as long as native code may call them.
  /// </summary>
  private SwigDelegateILrdMediaControllerChangeListener_0 swigDelegate0;
  private SwigDelegateILrdMediaControllerChangeListener_1 swigDelegate1;

  /// <summary>
  /// Parameter types that tell the two OnChangeListener overloads apart during the reflection
  /// lookup.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(LrdAssetChangeTypeVector), typeof(ILrdAssetIDVector) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(LrdAlbumChangeTypeVector), typeof(ILrdAlbumIDVector) };
}
