/*
 * Wraps a native asset change listener with the same ownership and callback pattern as the album
 * listener, but it reports asset IDs and uses a five-value ChangeType. Construction creates an
 * owned native object and connects a delegate only when a subclass overrides OnChangeListener.
 * Incoming native calls are turned back into a ChangeType and an asset ID vector before the
 * virtual method runs.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetChangeListener : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Ownership flag. It is cleared before the native delete, so that delete runs only once per
  /// wrapper.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdAssetChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetChangeListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
      // Locking on the instance serializes an explicit Dispose against the finalizer's Dispose on
      // the same object.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnBase) {
            swigCMemOwnBase = false;
            DaysCorePINVOKE.delete_ILrdAssetChangeListener(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
      }
  }

  /// <summary>
  /// These numbers are what crosses to native code, because the type is cast to int. Update is 3
  /// here, while the album listener's Update is 1.
  /// </summary>
  public enum ChangeType {
    Delete = 0,
    Remove = 1,
    Restore = 2,
    Update = 3,
    Create = 4
  }

    public ILrdAssetChangeListener() : this(DaysCorePINVOKE.new_ILrdAssetChangeListener(), true) {
    SwigDirectorConnect();
  }

    public virtual void OnChangeListener(ILrdAssetChangeListener.ChangeType type, ILrdAssetIDVector assetIDs) {
      // The enum is sent as its integer value. A null assetIDs becomes a zero pointer through
      // getCPtr.
      DaysCorePINVOKE.ILrdAssetChangeListener_OnChangeListener(swigCPtr, (int)type, ILrdAssetIDVector.getCPtr(assetIDs));
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    private void SwigDirectorConnect() {
    // The delegate is created only if reflection finds OnChangeListener declared in a subclass.
    // Otherwise a null delegate is passed to director_connect.
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdAssetChangeListener_0(SwigDirectorOnChangeListener);
    DaysCorePINVOKE.ILrdAssetChangeListener_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdAssetChangeListener));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnChangeListener(int type, IntPtr assetIDs) {
    // The native pointer is wrapped with ownership false before the virtual OnChangeListener is
    // called.
    OnChangeListener((ChangeType)type, new ILrdAssetIDVector(assetIDs, false));
  }

    public delegate void SwigDelegateILrdAssetChangeListener_0(int type, IntPtr assetIDs);

    private SwigDelegateILrdAssetChangeListener_0 swigDelegate0;

    private static Type[] swigMethodTypes0 = new Type[]{ typeof(ILrdAssetChangeListener.ChangeType), typeof(ILrdAssetIDVector) };
}
