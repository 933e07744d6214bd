/*
 * Wraps a native transfer command, a device command that also accepts media assets as its target.
 * It offers a register info setter and a map of register results. It holds the derived native
 * pointer while the base holds the upcast pointer, and its Dispose deletes through the derived
 * pointer and clears the shared ownership flag before the base runs.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Copies the files of its targets (folders to the import folder, files to the command's folder) and
/// registers the copies, with an import log.
/// </summary>
public class ILrdMediaDeviceTransferCommand : ILrdMediaDeviceCommand {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the upcast pointer. The derived pointer kept here is the one used for this
  /// class's own native calls.
  /// </summary>
  internal ILrdMediaDeviceTransferCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaDeviceTransferCommand_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceTransferCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceTransferCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceTransferCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // Ownership was cleared above, so the base only zeroes its handle.
      base.Dispose();
    }
  }

  public virtual ILrdMediaDeviceCommandRegisterInfoSetter GetRegisterInfoSetter() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceTransferCommand_GetRegisterInfoSetter(swigCPtr);
    // A zero pointer gives null. Each call otherwise makes a new setter wrapper with ownership set
    // to true.
    ILrdMediaDeviceCommandRegisterInfoSetter ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceCommandRegisterInfoSetter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetTarget(ILrdMediaAssetVector assets) {
    // This overloads the base SetTarget that takes nodes. A null vector becomes a zero pointer.
    DaysCorePINVOKE.ILrdMediaDeviceTransferCommand_SetTarget(swigCPtr, ILrdMediaAssetVector.getCPtr(assets));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdRegisterResultsMap GetRegisterResult() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceTransferCommand_GetRegisterResult(swigCPtr);
    // Each call wraps the native result map anew, with ownership set to true.
    ILrdRegisterResultsMap ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResultsMap(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
