/*
 * Lets managed code receive callbacks from a native restore job: when a restore path is set for an
 * asset, and as assets are processed with executed and total counts. The public constructor
 * creates a native notifier and registers a delegate for each method a subclass overrides. Native
 * calls then reach the managed overrides through private forwarders that wrap raw id pointers in
 * owned LrdAssetID objects.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Hears each restore path that is set, and each asset re-linked.
/// </summary>
public class ILrdRestoreOfflineNotifier : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdRestoreOfflineNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRestoreOfflineNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRestoreOfflineNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRestoreOfflineNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void SetRestoreNotifier(LrdAssetID id) {
    DaysCorePINVOKE.ILrdRestoreOfflineNotifier_SetRestoreNotifier(swigCPtr, LrdAssetID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void ExecuteNotifier(LrdAssetID id, uint countOfExecutedItems, uint countOfTotalItems) {
    // The counts pass through unchanged: for example, 3 of 12 items means a quarter of the targets
    // are done.
    DaysCorePINVOKE.ILrdRestoreOfflineNotifier_ExecuteNotifier(swigCPtr, LrdAssetID.getCPtr(id), countOfExecutedItems, countOfTotalItems);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdRestoreOfflineNotifier() : this(DaysCorePINVOKE.new_ILrdRestoreOfflineNotifier(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// A subclass overriding only ExecuteNotifier leaves swigDelegate0 null, so null is passed for
  /// SetRestoreNotifier in the connect call.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("SetRestoreNotifier", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdRestoreOfflineNotifier_0(SwigDirectorSetRestoreNotifier);
    if (SwigDerivedClassHasMethod("ExecuteNotifier", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdRestoreOfflineNotifier_1(SwigDirectorExecuteNotifier);
    DaysCorePINVOKE.ILrdRestoreOfflineNotifier_director_connect(swigCPtr, swigDelegate0, swigDelegate1);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // The lookup uses exact parameter types (LrdAssetID, uint, uint for ExecuteNotifier), so an
    // overload with other types does not count as an override.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdRestoreOfflineNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorSetRestoreNotifier(IntPtr id) {
    SetRestoreNotifier(new LrdAssetID(id, true));
  }

  private void SwigDirectorExecuteNotifier(IntPtr id, uint countOfExecutedItems, uint countOfTotalItems) {
    // Wraps the raw id as an owned LrdAssetID before calling the virtual method, so the override
    // receives a managed object.
    ExecuteNotifier(new LrdAssetID(id, true), countOfExecutedItems, countOfTotalItems);
  }

  public delegate void SwigDelegateILrdRestoreOfflineNotifier_0(IntPtr id);
  public delegate void SwigDelegateILrdRestoreOfflineNotifier_1(IntPtr id, uint countOfExecutedItems, uint countOfTotalItems);

  /// <summary>
  /// These fields keep both delegates reachable as long as this object, while native code holds
  /// them.
  /// </summary>
  private SwigDelegateILrdRestoreOfflineNotifier_0 swigDelegate0;
  private SwigDelegateILrdRestoreOfflineNotifier_1 swigDelegate1;

  private static Type[] swigMethodTypes0 = new Type[] { typeof(LrdAssetID) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(LrdAssetID), typeof(uint), typeof(uint) };
}
