/*
 * Wraps one native import log record. It exposes the name, import and deletion times, data size,
 * format name, destination URI and import type, and the name can also be set. The time getters
 * return new owning ILrdAssetTime wrappers, or null when the native side returns a zero pointer.
 * Each call forwards to DaysCorePINVOKE and rethrows any exception left pending.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The log of one import: where from, when, and what it brought.
/// </summary>
public class ILrdImportLog : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Set from the constructor. The time wrappers returned by the getters carry their own ownership
  /// flag, separate from this one.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdImportLog(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLog obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLog() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLog(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdImportLog_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetName(string name) {
    DaysCorePINVOKE.ILrdImportLog_SetName(swigCPtr, name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// A zero native pointer yields null instead of a wrapper, so check the result before use.
  /// Otherwise the caller owns the result and should dispose it.
  /// </summary>
  public virtual ILrdAssetTime GetImportDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLog_GetImportDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Uses the same null and ownership handling as GetImportDate.
  /// </summary>
  public virtual ILrdAssetTime GetDeletedDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLog_GetDeletedDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetDataSize() {
    ulong ret = DaysCorePINVOKE.ILrdImportLog_GetDataSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetFormatName() {
    string ret = DaysCorePINVOKE.ILrdImportLog_GetFormatName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetImportDestinationURI() {
    string ret = DaysCorePINVOKE.ILrdImportLog_GetImportDestinationURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The int is cast without a range check. Since 0 has no named member, a 0 comes back as an
  /// unnamed value.
  /// </summary>
  public virtual ILrdImportLog.LrdImportLogProcessType GetImportType() {
    ILrdImportLog.LrdImportLogProcessType ret = (ILrdImportLog.LrdImportLogProcessType)DaysCorePINVOKE.ILrdImportLog_GetImportType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IncludeNotSetTag(string category) {
    bool ret = DaysCorePINVOKE.ILrdImportLog_IncludeNotSetTag(swigCPtr, category);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The values are explicit and start at 1, so each must match its native int. Reordering the
  /// members keeps the values, but renumbering them breaks the mapping.
  /// </summary>
  public enum LrdImportLogProcessType {
    LrdImportLogProcessType_e_pm_bulk = 1,
    IMPORT_FILE_PLUGIN = 2,
    kLrdImportLog_Running = 3
  }

}
