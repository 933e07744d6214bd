using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native album-change listener. Subclass it and override OnChangeListener to receive
/// native callbacks.
/// </summary>
public class IGarsavelAssetAlbumChangeListener : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal IGarsavelAssetAlbumChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelAssetAlbumChangeListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelAssetAlbumChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
      // The flag is cleared before the native delete and the handle is zeroed. That makes later
      // calls, including the finalizer's, a no-op.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnBase) {
            swigCMemOwnBase = false;
            DaysCorePINVOKE.delete_IGarsavelAssetAlbumChangeListener(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
      }
  }

  /// <summary>
  /// These go to native code as int, so the numbers must stay as they are.
  /// </summary>
  public enum ChangeType {
    Delete = 0,
    Update = 1,
    Create = 2
  }

    public IGarsavelAssetAlbumChangeListener() : this(DaysCorePINVOKE.new_IGarsavelAssetAlbumChangeListener(), true) {
    SwigDirectorConnect();
  }

    public virtual void OnChangeListener(IGarsavelAssetAlbumChangeListener.ChangeType type, IGarsavelAlbumIDVector albumIDs) {
      DaysCorePINVOKE.IGarsavelAssetAlbumChangeListener_OnChangeListener(swigCPtr, (int)type, IGarsavelAlbumIDVector.getCPtr(albumIDs));
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    private void SwigDirectorConnect() {
    // Only overridden methods get a delegate; the others are passed as null.
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateIGarsavelAssetAlbumChangeListener_0(SwigDirectorOnChangeListener);
    DaysCorePINVOKE.IGarsavelAssetAlbumChangeListener_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // Without an override the declaring type is this class itself, and IsSubclassOf rejects it.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(IGarsavelAssetAlbumChangeListener));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnChangeListener(int type, IntPtr albumIDs) {
    // This wrapper does not own the vector, so disposing it never frees native memory.
    OnChangeListener((ChangeType)type, new IGarsavelAlbumIDVector(albumIDs, false));
  }

    public delegate void SwigDelegateIGarsavelAssetAlbumChangeListener_0(int type, IntPtr albumIDs);

    private SwigDelegateIGarsavelAssetAlbumChangeListener_0 swigDelegate0;

    private static Type[] swigMethodTypes0 = new Type[]{ typeof(IGarsavelAssetAlbumChangeListener.ChangeType), typeof(IGarsavelAlbumIDVector) };
}
