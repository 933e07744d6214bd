/*
 * Lets a subclass receive register-progress callbacks. The public constructor creates a native
 * notifier and registers a delegate for Update only when a subclass overrides it, so native code
 * calls into the override.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Hears each step of a register run.
/// </summary>
public class ILrdRegisterNotifier : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdRegisterNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRegisterNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdRegisterNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The internal pointer constructor skips this connection, so only objects built here forward
  /// callbacks.
  /// </summary>
  public ILrdRegisterNotifier() : this(DaysCorePINVOKE.new_ILrdRegisterNotifier(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Without an Update override, swigDelegate0 stays null and null is passed to the native connect
  /// call.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdRegisterNotifier_0(SwigDirectorUpdate);
    DaysCorePINVOKE.ILrdRegisterNotifier_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Matches a parameterless Update on the runtime type. It counts only when the declaring type
    // is a subclass, not ILrdRegisterNotifier itself.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdRegisterNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorUpdate() {
    Update();
  }

  public delegate void SwigDelegateILrdRegisterNotifier_0();

  /// <summary>
  /// Kept in a field so the delegate handed to native code stays reachable as long as this object.
  /// </summary>
  private SwigDelegateILrdRegisterNotifier_0 swigDelegate0;

  private static Type[] swigMethodTypes0 = new Type[] {  };
}
