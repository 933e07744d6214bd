/*
 * Wraps a native bulk-copy file set and exposes only its total size. Dispose deletes the native
 * object once when this wrapper owns it, then zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The files that a bulk import will copy.
/// </summary>
public class ILrdBulkCopyFile : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdBulkCopyFile(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdBulkCopyFile obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdBulkCopyFile() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdBulkCopyFile(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The ulong result is an unsigned 64-bit size and is returned only when no native exception is
  /// pending.
  /// </summary>
  public virtual ulong GetTotalFileSize() {
    ulong ret = DaysCorePINVOKE.ILrdBulkCopyFile_GetTotalFileSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
