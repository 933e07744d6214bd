/*
 * Lets managed code receive native copy callbacks. A subclass overrides Update and CopyFinished.
 * The public constructor creates the native notifier and connects delegates for just the
 * overridden methods, so the native side calls back into the subclass. An instance is handed to
 * ILrdCopyExecuter.SetProgressUpdater.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Hears a copy's progress and its end.
/// </summary>
public class ILrdCopyNotifier : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdCopyNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCopyNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCopyNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCopyNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdCopyNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void CopyFinished(string str) {
    DaysCorePINVOKE.ILrdCopyNotifier_CopyFinished(swigCPtr, str);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates an owning native notifier and connects the callbacks. The internal constructor skips
  /// SwigDirectorConnect, so only objects built here forward native calls to their overrides.
  /// </summary>
  public ILrdCopyNotifier() : this(DaysCorePINVOKE.new_ILrdCopyNotifier(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// A method that is not overridden leaves its delegate null, and the native side receives null
  /// for it. A plain ILrdCopyNotifier therefore connects no callbacks.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdCopyNotifier_0(SwigDirectorUpdate);
    if (SwigDerivedClassHasMethod("CopyFinished", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdCopyNotifier_1(SwigDirectorCopyFinished);
    DaysCorePINVOKE.ILrdCopyNotifier_director_connect(swigCPtr, swigDelegate0, swigDelegate1);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // IsSubclassOf returns false for ILrdCopyNotifier itself. So this is true only when the method
    // found on the runtime type is declared in a derived class.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdCopyNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorUpdate() {
    Update();
  }

  /// <summary>
  /// The native string arrives as a UTF-16 wide string, marshalled as LPWStr.
  /// </summary>
  private void SwigDirectorCopyFinished([MarshalAs(UnmanagedType.LPWStr)]string str) {
    CopyFinished(str);
  }

  public delegate void SwigDelegateILrdCopyNotifier_0();
  public delegate void SwigDelegateILrdCopyNotifier_1([MarshalAs(UnmanagedType.LPWStr)]string str);

  /// <summary>
  /// The delegates live in fields so the garbage collector does not reclaim them while native code
  /// holds function pointers made from them.
  /// </summary>
  private SwigDelegateILrdCopyNotifier_0 swigDelegate0;
  private SwigDelegateILrdCopyNotifier_1 swigDelegate1;

  private static Type[] swigMethodTypes0 = new Type[] {  };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(string) };
}
