/*
 * Wraps a native device command so managed code can ask whether it can run, run it (with a flag or
 * with a progress listener), cancel it, give it target nodes and read its media. Each method
 * passes the held native pointer to the binding class and then throws any exception the native
 * call left pending. Dispose and the finalizer delete the native object only when this wrapper
 * owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A command of a device node (register, transfer, refresh, eject ...). Query*CommandInterface
/// in DaysCore gives its other interfaces.
/// </summary>
public class ILrdMediaDeviceCommand : IDisposable {
  /// <summary>
  /// The native pointer is held in a HandleRef, so this wrapper stays reachable until each native
  /// call that uses it returns. Dispose sets it to zero.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. It is protected so that the Dispose of a
  /// derived command can clear it first, which stops this Dispose from deleting the same object a
  /// second time.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdMediaDeviceCommand(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceCommand obj) {
    // A null wrapper becomes a zero pointer, so the native side receives a null object.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceCommand() {
    Dispose();
  }

  /// <summary>
  /// The flag is cleared before the delete and the handle is zeroed afterwards, so a second call,
  /// from code or from the finalizer, does nothing.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual bool CanExecute() {
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_CanExecute(swigCPtr);
    // An exception that the native call recorded as pending is retrieved and thrown here, after
    // the call has returned.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool Execute(bool bAsync) {
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_Execute__SWIG_0(swigCPtr, bAsync);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool Execute(ILrdMediaDeviceCommandProgressListener pListener) {
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_Execute__SWIG_1(swigCPtr, ILrdMediaDeviceCommandProgressListener.getCPtr(pListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdMediaDeviceCommand_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetTarget(ILrdMediaDeviceNodeVector nodes) {
    DaysCorePINVOKE.ILrdMediaDeviceCommand_SetTarget(swigCPtr, ILrdMediaDeviceNodeVector.getCPtr(nodes));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdMedia GetMedia() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceCommand_GetMedia(swigCPtr);
    // A zero pointer gives null. Otherwise a new wrapper is made on every call, with its ownership
    // argument set to true.
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
