/*
 * Wraps a native smart-catalog object behind a handle. Each call goes through DaysCorePINVOKE, and
 * if SWIGPendingException is flagged afterwards, that exception is thrown. The criteria list is
 * read and written as a whole: GetSmartCatalogCriterias returns an owning
 * ILrdAssetSmartCatalogCriteriaVector, and SetSmartCatalogCriterias takes one, such as a vector
 * filled with objects from ILrdAssetSmartCatalogCriteriaCreator. Dispose, called directly or by
 * the finalizer, deletes the native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A smart catalog: a named, saved set of conditions.
/// </summary>
public class ILrdAssetSmartCatalog : IDisposable {
  /// <summary>
  /// The HandleRef keeps this wrapper reachable while a native call that uses it runs. It is reset
  /// to a zero handle on Dispose.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetSmartCatalog(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetSmartCatalog obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetSmartCatalog() {
    Dispose();
  }

  /// <summary>
  /// The lock makes Dispose and the finalizer run one at a time. A second call finds a zero handle
  /// and only suppresses finalization again.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetSmartCatalog(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdAssetSmartCatalog_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetName(string name) {
    DaysCorePINVOKE.ILrdAssetSmartCatalog_SetName(swigCPtr, name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdAssetCriteria GetAssetCriteria() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalog_GetAssetCriteria(swigCPtr);
    // A zero native pointer gives null. Otherwise the new wrapper owns the native object, so its
    // Dispose or finalizer deletes it.
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSmartCatalogCriteriaVector GetSmartCatalogCriterias() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalog_GetSmartCatalogCriterias(swigCPtr);
    ILrdAssetSmartCatalogCriteriaVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteriaVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetSmartCatalogCriterias(ILrdAssetSmartCatalogCriteriaVector criterias) {
    // A null vector is sent as a zero handle by getCPtr.
    DaysCorePINVOKE.ILrdAssetSmartCatalog_SetSmartCatalogCriterias(swigCPtr, ILrdAssetSmartCatalogCriteriaVector.getCPtr(criterias));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
