/*
 * Wraps a native album change listener so that a managed subclass can receive its change
 * callbacks. The public constructor creates a native object owned by this wrapper. It then
 * registers a callback delegate, but only when the runtime type overrides OnChangeListener. Native
 * calls then arrive through SwigDirectorOnChangeListener, which turns the raw int and pointer back
 * into managed values and dispatches virtually. Dispose releases the native object at most once,
 * and the finalizer calls it as a fallback.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetAlbumChangeListener : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. Dispose clears it before deleting, so a
  /// later Dispose or finalizer run cannot delete twice.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdAssetAlbumChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetAlbumChangeListener obj) {
    // A null wrapper maps to a zero handle, so native code receives a null pointer instead of a
    // NullReferenceException being thrown here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetAlbumChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnBase) {
            swigCMemOwnBase = false;
            DaysCorePINVOKE.delete_ILrdAssetAlbumChangeListener(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
      }
  }

  public enum ChangeType {
    Delete = 0,
    Update = 1,
    Create = 2
  }

    public ILrdAssetAlbumChangeListener() : this(DaysCorePINVOKE.new_ILrdAssetAlbumChangeListener(), true) {
    SwigDirectorConnect();
  }

    /// <summary>
    /// The base implementation forwards to the native method and then rethrows any exception the
    /// native side left pending.
    /// </summary>
    public virtual void OnChangeListener(ILrdAssetAlbumChangeListener.ChangeType type, ILrdAlbumIDVector albumIDs) {
      DaysCorePINVOKE.ILrdAssetAlbumChangeListener_OnChangeListener(swigCPtr, (int)type, ILrdAlbumIDVector.getCPtr(albumIDs));
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdAssetAlbumChangeListener_0(SwigDirectorOnChangeListener);
    DaysCorePINVOKE.ILrdAssetAlbumChangeListener_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Parameter types must match exactly, so an override with other parameters is not counted. In
    // that case the base method is found, its declaring type is this class, and IsSubclassOf
    // returns false.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdAssetAlbumChangeListener));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnChangeListener(int type, IntPtr albumIDs) {
    // The int is cast without a range check, so a value such as 5 becomes an unnamed ChangeType.
    // The vector is wrapped with ownership false.
    OnChangeListener((ChangeType)type, new ILrdAlbumIDVector(albumIDs, false));
  }

    public delegate void SwigDelegateILrdAssetAlbumChangeListener_0(int type, IntPtr albumIDs);

    /// <summary>
    /// Held in a field so the delegate stays reachable as long as this object does. It stays null
    /// when OnChangeListener is not overridden.
    /// </summary>
    private SwigDelegateILrdAssetAlbumChangeListener_0 swigDelegate0;

    private static Type[] swigMethodTypes0 = new Type[]{ typeof(ILrdAssetAlbumChangeListener.ChangeType), typeof(ILrdAlbumIDVector) };
}
