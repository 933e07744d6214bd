/*
 * Wraps a native index-based asset change listener with three callbacks: updated positions, an
 * insertion at an index, and a deletion of a count of items from an index. The constructor creates
 * an owned native object. SwigDirectorConnect then checks each of the three methods separately and
 * passes one delegate per method to native code, with null for any method not overridden. Native
 * calls enter through the private SwigDirector methods, which wrap pointer arguments and dispatch
 * to the virtual methods.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetChangeListener2 : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native listener. Instances built through the internal
  /// constructor with false never delete it.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdAssetChangeListener2(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetChangeListener2 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetChangeListener2() {
    Dispose();
  }

  public virtual void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnBase) {
            swigCMemOwnBase = false;
            DaysCorePINVOKE.delete_ILrdAssetChangeListener2(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
      }
  }

    /// <summary>
    /// The base versions of all three methods forward to native code and then rethrow any pending
    /// native exception.
    /// </summary>
    public virtual void OnUpdate(ILrdSizeTVector indexes) {
      DaysCorePINVOKE.ILrdAssetChangeListener2_OnUpdate(swigCPtr, ILrdSizeTVector.getCPtr(indexes));
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public virtual void OnInsert(uint index, ILrdAssetIDTimeVector assetIDs) {
      DaysCorePINVOKE.ILrdAssetChangeListener2_OnInsert(swigCPtr, index, ILrdAssetIDTimeVector.getCPtr(assetIDs));
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Index and count are uint, so a negative value cannot be passed from managed code.
    /// </summary>
    public virtual void OnDelete(uint index, uint count) {
      DaysCorePINVOKE.ILrdAssetChangeListener2_OnDelete(swigCPtr, index, count);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public ILrdAssetChangeListener2() : this(DaysCorePINVOKE.new_ILrdAssetChangeListener2(), true) {
    SwigDirectorConnect();
  }

    /// <summary>
    /// Each override is detected on its own. A subclass that overrides only OnDelete gets
    /// swigDelegate2 set, while the other two delegates stay null.
    /// </summary>
    private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnUpdate", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdAssetChangeListener2_0(SwigDirectorOnUpdate);
    if (SwigDerivedClassHasMethod("OnInsert", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdAssetChangeListener2_1(SwigDirectorOnInsert);
    if (SwigDerivedClassHasMethod("OnDelete", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateILrdAssetChangeListener2_2(SwigDirectorOnDelete);
    DaysCorePINVOKE.ILrdAssetChangeListener2_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // GetMethod returns null when no method matches the type array, and DeclaringType then throws.
    // So if a virtual signature changes, the matching swigMethodTypes array has to change with it.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdAssetChangeListener2));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnUpdate(IntPtr indexes) {
    // The index vector is wrapped with ownership false.
    OnUpdate(new ILrdSizeTVector(indexes, false));
  }

  private void SwigDirectorOnInsert(uint index, IntPtr assetIDs) {
    OnInsert(index, new ILrdAssetIDTimeVector(assetIDs, false));
  }

  private void SwigDirectorOnDelete(uint index, uint count) {
    // uint arguments need no conversion, so they are handed on directly.
    OnDelete(index, count);
  }

    public delegate void SwigDelegateILrdAssetChangeListener2_0(IntPtr indexes);
    public delegate void SwigDelegateILrdAssetChangeListener2_1(uint index, IntPtr assetIDs);
    public delegate void SwigDelegateILrdAssetChangeListener2_2(uint index, uint count);

    /// <summary>
    /// These fields keep the registered delegates reachable for the lifetime of this wrapper.
    /// </summary>
    private SwigDelegateILrdAssetChangeListener2_0 swigDelegate0;
    private SwigDelegateILrdAssetChangeListener2_1 swigDelegate1;
    private SwigDelegateILrdAssetChangeListener2_2 swigDelegate2;

    /// <summary>
    /// Each array gives the exact parameter types used to find an override of one method. The order
    /// is OnUpdate, OnInsert, OnDelete.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[]{ typeof(ILrdSizeTVector) };
    private static Type[] swigMethodTypes1 = new Type[]{ typeof(uint), typeof(ILrdAssetIDTimeVector) };
    private static Type[] swigMethodTypes2 = new Type[]{ typeof(uint), typeof(uint) };
}
