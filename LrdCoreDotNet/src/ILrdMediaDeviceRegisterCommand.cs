/*
 * Wraps a native register command, a device command that can also take media assets as its target.
 * It hands out a register info setter and returns a map of register results. Like the other
 * derived commands, it holds the derived native pointer beside the base's upcast one, and its
 * Dispose deletes through the derived pointer before the base runs.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Registers the files of its target nodes or media assets in the content database.
/// </summary>
public class ILrdMediaDeviceRegisterCommand : ILrdMediaDeviceCommand {
  private HandleRef swigCPtr;

  internal ILrdMediaDeviceRegisterCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaDeviceRegisterCommand_SWIGUpcast(cPtr), cMemoryOwn) {
    // The base gets the upcast pointer and this class keeps the original, so each of the two
    // Dispose methods zeroes its own handle.
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceRegisterCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceRegisterCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceRegisterCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // The flag is already false here whenever the delete above ran, so the base does not delete
      // a second time.
      base.Dispose();
    }
  }

  public virtual ILrdMediaDeviceCommandRegisterInfoSetter GetRegisterInfoSetter() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceRegisterCommand_GetRegisterInfoSetter(swigCPtr);
    // A zero pointer gives null. Otherwise every call returns a new setter wrapper with its
    // ownership argument set to true.
    ILrdMediaDeviceCommandRegisterInfoSetter ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceCommandRegisterInfoSetter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetTarget(ILrdMediaAssetVector assets) {
    // A null vector is passed as a zero pointer.
    DaysCorePINVOKE.ILrdMediaDeviceRegisterCommand_SetTarget(swigCPtr, ILrdMediaAssetVector.getCPtr(assets));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdRegisterResultsMap GetRegisterResult() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceRegisterCommand_GetRegisterResult(swigCPtr);
    // Each call wraps the native result map anew, with ownership set to true.
    ILrdRegisterResultsMap ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResultsMap(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
