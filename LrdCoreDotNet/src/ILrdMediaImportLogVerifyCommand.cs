/*
 * Wraps a native import-log verify command, derived from a media command. SetImportLogID passes a
 * content database and a log ID to it, and GetVerifyImportLogResult wraps the verify result that
 * the native side returns. Dispose deletes through the derived pointer, clears the inherited
 * ownership flag and then runs the base Dispose.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Compares what an import brought, as its log records it, with the disk.
/// </summary>
public class ILrdMediaImportLogVerifyCommand : ILrdMediaCommand {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the upcast pointer, and this class keeps the original pointer for its own
  /// calls.
  /// </summary>
  internal ILrdMediaImportLogVerifyCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaImportLogVerifyCommand_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaImportLogVerifyCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaImportLogVerifyCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaImportLogVerifyCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public virtual void SetImportLogID(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    // Either null argument becomes a zero pointer.
    DaysCorePINVOKE.ILrdMediaImportLogVerifyCommand_SetImportLogID(swigCPtr, ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdImportLogVerifyResult GetVerifyImportLogResult() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaImportLogVerifyCommand_GetVerifyImportLogResult(swigCPtr);
    // A zero pointer gives null. Each call otherwise makes a new result wrapper with ownership set
    // to true.
    ILrdImportLogVerifyResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogVerifyResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
