using System;
using System.Runtime.InteropServices;

/// <summary>
/// The ID of asset in the content database: a copied value, compared by its id.
/// </summary>
public class LrdAssetID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdAssetID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAssetID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAssetID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAssetID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ulong id {
    get {
      ulong ret = DaysCorePINVOKE.LrdAssetID_id_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public LrdAssetID() : this(DaysCorePINVOKE.new_LrdAssetID__SWIG_0(), true) {
  }

  public LrdAssetID(ulong id) : this(DaysCorePINVOKE.new_LrdAssetID__SWIG_1(id), true) {
  }

  /// <summary>
  /// The ID that names no asset (id 0).
  /// </summary>
  public static LrdAssetID invalidGuid {
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdAssetID_invalidGuid_get();
      LrdAssetID ret = (cPtr == IntPtr.Zero) ? null : new LrdAssetID(cPtr, true);
      return ret;
    }
  }

  /// <summary>
  /// Two IDs are equal when their id values are; each proxy holds its own copy.
  /// </summary>
  public static bool operator ==(LrdAssetID a, LrdAssetID b) {
    if (ReferenceEquals(a, b)) return true;
    if ((object)a == null || (object)b == null) return false;
    return a.id == b.id;
  }

  public static bool operator !=(LrdAssetID a, LrdAssetID b) {
    return !(a == b);
  }

  /// <summary>
  /// An ID compared with an id value (0 is no asset): equal when its id is that value; no ID equals none.
  /// </summary>
  public static bool operator ==(LrdAssetID a, ulong b) {
    return (object)a != null && a.id == b;
  }

  public static bool operator !=(LrdAssetID a, ulong b) {
    return !(a == b);
  }

  public override bool Equals(object obj) {
    LrdAssetID other = obj as LrdAssetID;
    return (object)other != null && other.id == id;
  }

  public override int GetHashCode() {
    return id.GetHashCode();
  }

}
