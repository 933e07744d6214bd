/*
 * Wraps a native open-player command, a device command that also accepts media assets as its
 * target and returns one asset as its result. It keeps its own pointer to the derived native
 * object, while the base wrapper holds the upcast pointer.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Prepares a device's media asset for the player.
/// </summary>
public class ILrdMediaDeviceOpenPlayerCommand : ILrdMediaDeviceCommand {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer converted to the base command type. This class keeps the
  /// original pointer for its own native calls.
  /// </summary>
  internal ILrdMediaDeviceOpenPlayerCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaDeviceOpenPlayerCommand_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceOpenPlayerCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceOpenPlayerCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceOpenPlayerCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // This runs after the shared ownership flag was cleared above, so the base only zeroes its
      // handle and the native object is deleted once.
      base.Dispose();
    }
  }

  /// <summary>
  /// This is an overload next to the base SetTarget that takes nodes, not an override, because the
  /// parameter type differs.
  /// </summary>
  public virtual void SetTarget(ILrdMediaAssetVector assets) {
    DaysCorePINVOKE.ILrdMediaDeviceOpenPlayerCommand_SetTarget(swigCPtr, ILrdMediaAssetVector.getCPtr(assets));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdMediaAsset GetResult() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceOpenPlayerCommand_GetResult(swigCPtr);
    // A zero pointer gives null. Otherwise a new asset wrapper is made with its ownership argument
    // set to true.
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
