/*
 * Wraps a native import-log delete command, derived from a media command rather than from a device
 * command. SetImportLogID passes a content database and an import log ID to the native object.
 * Dispose deletes through the derived pointer and then runs the base Dispose.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Deletes what an import brought: its files, their assets and the log.
/// </summary>
public class ILrdMediaImportLogDeleteCommand : ILrdMediaCommand {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base media command receives the upcast pointer, and this class keeps the original pointer.
  /// </summary>
  internal ILrdMediaImportLogDeleteCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaImportLogDeleteCommand_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaImportLogDeleteCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaImportLogDeleteCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // The ownership flag comes from the base class and is cleared before base.Dispose runs.
          DaysCorePINVOKE.delete_ILrdMediaImportLogDeleteCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public virtual void SetImportLogID(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    // Null arguments are passed as zero pointers.
    DaysCorePINVOKE.ILrdMediaImportLogDeleteCommand_SetImportLogID(swigCPtr, ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
