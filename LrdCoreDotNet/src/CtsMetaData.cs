/*
 * Wraps one native metadata item and reads its value through typed getters. Each getter makes a
 * DaysCorePINVOKE call and then rethrows any exception the native side left pending. id, type and
 * pszName describe the item, and the caller picks the getter that fits type. GetFraction and
 * GetSIZE return new wrappers that own their native objects and should be disposed.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// One metadata item of a media: its id, type, display name and value.
/// </summary>
public class CtsMetaData : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper deletes the native item on Dispose; false for a borrowed item, whose
  /// pointer is only dropped.
  /// </summary>
  protected bool swigCMemOwn;

  internal CtsMetaData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Gives native calls the raw handle; a null wrapper becomes a zero pointer.
  /// </summary>
  internal static HandleRef getCPtr(CtsMetaData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsMetaData() {
    Dispose();
  }

  /// <summary>
  /// The lock keeps Dispose from user code and from the finalizer from both deleting the object.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsMetaData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetString() {
    string ret = DaysCorePINVOKE.CtsMetaData_GetString(swigCPtr);
    // The native call records an exception rather than throwing across the boundary; it is
    // retrieved and thrown here, so the value read above is dropped.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual short GetInt16() {
    short ret = DaysCorePINVOKE.CtsMetaData_GetInt16(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ushort GetUInt16() {
    ushort ret = DaysCorePINVOKE.CtsMetaData_GetUInt16(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetInt32() {
    int ret = DaysCorePINVOKE.CtsMetaData_GetInt32(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetUInt32() {
    uint ret = DaysCorePINVOKE.CtsMetaData_GetUInt32(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetTimeCode() {
    uint ret = DaysCorePINVOKE.CtsMetaData_GetTimeCode(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetFraction() {
    // The owning wrapper is built before the pending check, so if the check throws, only the
    // finalizer frees that native object.
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.CtsMetaData_GetFraction(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual SIZE GetSIZE() {
    SIZE ret = new SIZE(DaysCorePINVOKE.CtsMetaData_GetSIZE(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual double[] GetArrayDouble() {
    double[] ret = DaysCorePINVOKE.CtsMetaData_GetArrayDouble(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// id, type and pszName are read-only and make no pending-exception check.
  /// </summary>
  public CtsMetaDataId id {
    get {
      // The native int is cast straight to the enum, so a value with no named member still comes
      // through as a number.
      CtsMetaDataId ret = (CtsMetaDataId)DaysCorePINVOKE.CtsMetaData_id_get(swigCPtr);
      return ret;
    } 
  }

  public CtsMetaDataType type {
    get {
      CtsMetaDataType ret = (CtsMetaDataType)DaysCorePINVOKE.CtsMetaData_type_get(swigCPtr);
      return ret;
    } 
  }

  public string pszName {
    get {
      string ret = DaysCorePINVOKE.CtsMetaData_pszName_get(swigCPtr);
      return ret;
    } 
  }
}
