/*
 * Lets managed code receive native duplicate search callbacks: Update for progress, and
 * DuplicateNotifier with a vector of asset IDs. The public constructor creates the native notifier
 * and connects delegates only for methods a subclass overrides, so an instance of this class
 * itself hears nothing. An instance is handed to ILrdDuplicateSearchExecutor.SetProgressUpdater.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Hears each step of a duplicate search, and each group of duplicates.
/// </summary>
public class ILrdDuplicateSearchNotifier : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdDuplicateSearchNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdDuplicateSearchNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdDuplicateSearchNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdDuplicateSearchNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdDuplicateSearchNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DuplicateNotifier(ILrdAssetIDVector ids) {
    DaysCorePINVOKE.ILrdDuplicateSearchNotifier_DuplicateNotifier(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdDuplicateSearchNotifier() : this(DaysCorePINVOKE.new_ILrdDuplicateSearchNotifier(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Methods that are not overridden keep a null delegate, and the native side receives null for
  /// them.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdDuplicateSearchNotifier_0(SwigDirectorUpdate);
    if (SwigDerivedClassHasMethod("DuplicateNotifier", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdDuplicateSearchNotifier_1(SwigDirectorDuplicateNotifier);
    DaysCorePINVOKE.ILrdDuplicateSearchNotifier_director_connect(swigCPtr, swigDelegate0, swigDelegate1);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // GetMethod matches by exact parameter types, here an ILrdAssetIDVector for DuplicateNotifier.
    // An overload with other parameter types is therefore not picked up.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdDuplicateSearchNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorUpdate() {
    Update();
  }

  /// <summary>
  /// Wraps the native vector with the owning flag set, as Execute-style getters here do for objects
  /// they hand out. An override that needs the IDs after the call should keep this wrapper rather
  /// than its pointer.
  /// </summary>
  private void SwigDirectorDuplicateNotifier(IntPtr ids) {
    DuplicateNotifier(new ILrdAssetIDVector(ids, true));
  }

  public delegate void SwigDelegateILrdDuplicateSearchNotifier_0();
  public delegate void SwigDelegateILrdDuplicateSearchNotifier_1(IntPtr ids);

  /// <summary>
  /// Held in fields so the delegates outlive the native function pointers made from them.
  /// </summary>
  private SwigDelegateILrdDuplicateSearchNotifier_0 swigDelegate0;
  private SwigDelegateILrdDuplicateSearchNotifier_1 swigDelegate1;

  private static Type[] swigMethodTypes0 = new Type[] {  };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(ILrdAssetIDVector) };
}
