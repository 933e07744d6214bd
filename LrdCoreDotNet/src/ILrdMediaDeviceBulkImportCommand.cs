/*
 * Wraps a native bulk import command, a kind of ILrdMediaDeviceCommand, and exposes its
 * ILrdBulkCopyFile and the verification switch. Calls forward to DaysCorePINVOKE on the derived
 * pointer and rethrow any pending native exception.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The bulk import side of a transfer: what it will copy, and whether the copies are verified.
/// </summary>
public class ILrdMediaDeviceBulkImportCommand : ILrdMediaDeviceCommand {
  /// <summary>
  /// Holds the pointer as this derived type; the base class keeps its own upcast copy.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer converted by the native upcast, because in C++ a base-class
  /// pointer may have a different address from the derived one.
  /// </summary>
  internal ILrdMediaDeviceBulkImportCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaDeviceBulkImportCommand_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceBulkImportCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceBulkImportCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // swigCMemOwn is the base class's flag. Clearing it before the derived delete means
          // base.Dispose only zeroes its own handle, so the native object is deleted once.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceBulkImportCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public virtual ILrdBulkCopyFile GetBulkCopyFile() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceBulkImportCommand_GetBulkCopyFile(swigCPtr);
    ILrdBulkCopyFile ret = (cPtr == IntPtr.Zero) ? null : new ILrdBulkCopyFile(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetVerification(bool bVerify) {
    DaysCorePINVOKE.ILrdMediaDeviceBulkImportCommand_SetVerification(swigCPtr, bVerify);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
