/*
 * Lets managed code receive callbacks from a native offline search. The public constructor creates
 * a native notifier and connects delegates for the virtual methods a subclass overrides, so native
 * calls reach those overrides. Calls to the base methods go to the native implementation instead.
 * Incoming asset ids arrive as raw pointers and are wrapped in new owned LrdAssetID objects.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Hears each asset an offline search checks, and each one found offline.
/// </summary>
public class ILrdOfflineSearchNotifier : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdOfflineSearchNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdOfflineSearchNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdOfflineSearchNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdOfflineSearchNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OfflineNotifier(LrdAssetID id) {
    DaysCorePINVOKE.ILrdOfflineSearchNotifier_OfflineNotifier(swigCPtr, LrdAssetID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdOfflineSearchNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Only this constructor connects callbacks; the internal pointer constructor wraps an existing
  /// native object without connecting any.
  /// </summary>
  public ILrdOfflineSearchNotifier() : this(DaysCorePINVOKE.new_ILrdOfflineSearchNotifier(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Each delegate is created only when a subclass overrides the matching method; otherwise its
  /// field stays null and null is passed for it. For a subclass overriding just Update,
  /// swigDelegate0 is null and swigDelegate1 points at SwigDirectorUpdate.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OfflineNotifier", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdOfflineSearchNotifier_0(SwigDirectorOfflineNotifier);
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdOfflineSearchNotifier_1(SwigDirectorUpdate);
    DaysCorePINVOKE.ILrdOfflineSearchNotifier_director_connect(swigCPtr, swigDelegate0, swigDelegate1);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks the method up on the runtime type by name and exact parameter types, public or not.
    // The result's DeclaringType is a subclass only when a derived class declares that method; the
    // base's own declaration gives false.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdOfflineSearchNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorOfflineNotifier(IntPtr id) {
    OfflineNotifier(new LrdAssetID(id, true));
  }

  private void SwigDirectorUpdate() {
    Update();
  }

  public delegate void SwigDelegateILrdOfflineSearchNotifier_0(IntPtr id);
  public delegate void SwigDelegateILrdOfflineSearchNotifier_1();

  /// <summary>
  /// Held in fields so the delegates stay reachable as long as this object, while native code holds
  /// them.
  /// </summary>
  private SwigDelegateILrdOfflineSearchNotifier_0 swigDelegate0;
  private SwigDelegateILrdOfflineSearchNotifier_1 swigDelegate1;

  private static Type[] swigMethodTypes0 = new Type[] { typeof(LrdAssetID) };
  private static Type[] swigMethodTypes1 = new Type[] {  };
}
