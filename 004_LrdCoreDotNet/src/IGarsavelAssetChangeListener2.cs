using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native listener that reports list changes by position: updated indexes, inserted runs
/// and deleted ranges.
/// </summary>
public class IGarsavelAssetChangeListener2 : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal IGarsavelAssetChangeListener2(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelAssetChangeListener2 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelAssetChangeListener2() {
    Dispose();
  }

  public virtual void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnBase) {
            swigCMemOwnBase = false;
            DaysCorePINVOKE.delete_IGarsavelAssetChangeListener2(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
      }
  }

    /// <summary>
    /// The base version forwards to the native implementation, and any native exception is rethrown
    /// here.
    /// </summary>
    public virtual void OnUpdate(IGarsavelSizeTVector indexes) {
      DaysCorePINVOKE.IGarsavelAssetChangeListener2_OnUpdate(swigCPtr, IGarsavelSizeTVector.getCPtr(indexes));
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public virtual void OnInsert(uint index, IGarsavelAssetIDTimeVector assetIDs) {
      DaysCorePINVOKE.IGarsavelAssetChangeListener2_OnInsert(swigCPtr, index, IGarsavelAssetIDTimeVector.getCPtr(assetIDs));
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public virtual void OnDelete(uint index, uint count) {
      DaysCorePINVOKE.IGarsavelAssetChangeListener2_OnDelete(swigCPtr, index, count);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public IGarsavelAssetChangeListener2() : this(DaysCorePINVOKE.new_IGarsavelAssetChangeListener2(), true) {
    SwigDirectorConnect();
  }

    private void SwigDirectorConnect() {
    // Each overridden method gets its own delegate; slots with no override stay null when passed
    // to native code.
    if (SwigDerivedClassHasMethod("OnUpdate", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateIGarsavelAssetChangeListener2_0(SwigDirectorOnUpdate);
    if (SwigDerivedClassHasMethod("OnInsert", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateIGarsavelAssetChangeListener2_1(SwigDirectorOnInsert);
    if (SwigDerivedClassHasMethod("OnDelete", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateIGarsavelAssetChangeListener2_2(SwigDirectorOnDelete);
    // The arguments go in the order update, insert, delete. Swapping them would route callbacks to
    // the wrong method.
    DaysCorePINVOKE.IGarsavelAssetChangeListener2_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(IGarsavelAssetChangeListener2));
    return hasDerivedMethod;
  }

  /// <summary>
  /// The vector wrappers built in these callbacks do not own their vectors, so disposing them never
  /// frees native memory.
  /// </summary>
  private void SwigDirectorOnUpdate(IntPtr indexes) {
    OnUpdate(new IGarsavelSizeTVector(indexes, false));
  }

  private void SwigDirectorOnInsert(uint index, IntPtr assetIDs) {
    OnInsert(index, new IGarsavelAssetIDTimeVector(assetIDs, false));
  }

  private void SwigDirectorOnDelete(uint index, uint count) {
    OnDelete(index, count);
  }

    public delegate void SwigDelegateIGarsavelAssetChangeListener2_0(IntPtr indexes);
    public delegate void SwigDelegateIGarsavelAssetChangeListener2_1(uint index, IntPtr assetIDs);
    public delegate void SwigDelegateIGarsavelAssetChangeListener2_2(uint index, uint count);

    /// <summary>
    /// The fields keep the delegates reachable for as long as native code may invoke them.
    /// </summary>
    private SwigDelegateIGarsavelAssetChangeListener2_0 swigDelegate0;
    private SwigDelegateIGarsavelAssetChangeListener2_1 swigDelegate1;
    private SwigDelegateIGarsavelAssetChangeListener2_2 swigDelegate2;

    /// <summary>
    /// For the override lookup to work, these arrays must match the virtual method signatures
    /// exactly.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[]{ typeof(IGarsavelSizeTVector) };
    private static Type[] swigMethodTypes1 = new Type[]{ typeof(uint), typeof(IGarsavelAssetIDTimeVector) };
    private static Type[] swigMethodTypes2 = new Type[]{ typeof(uint), typeof(uint) };
}
