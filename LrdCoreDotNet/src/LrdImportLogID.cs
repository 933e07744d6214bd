/*
 * Holds a native import log ID and compares it by value. Each read of id calls native code, and
 * the equality operators, Equals and GetHashCode all use that number, so two proxies built from
 * the same ulong are equal.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The ID of importlog in the content database: a copied value, compared by its id.
/// </summary>
public class LrdImportLogID : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Reset before the native delete so the ID is freed no more than once.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdImportLogID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdImportLogID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdImportLogID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdImportLogID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ulong id {
    get {
      ulong ret = DaysCorePINVOKE.LrdImportLogID_id_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public LrdImportLogID() : this(DaysCorePINVOKE.new_LrdImportLogID__SWIG_0(), true) {
  }

  /// <summary>
  /// Ownership is always taken, so this proxy's Dispose or finalizer frees the created ID.
  /// </summary>
  public LrdImportLogID(ulong id) : this(DaysCorePINVOKE.new_LrdImportLogID__SWIG_1(id), true) {
  }

  /// <summary>
  /// Two IDs are equal when their id values are; each proxy holds its own copy.
  /// </summary>
  public static bool operator ==(LrdImportLogID a, LrdImportLogID b) {
    // Returns true for two nulls or one shared proxy before any native read.
    if (ReferenceEquals(a, b)) return true;
    if ((object)a == null || (object)b == null) return false;
    return a.id == b.id;
  }

  public static bool operator !=(LrdImportLogID a, LrdImportLogID b) {
    return !(a == b);
  }

  public override bool Equals(object obj) {
    LrdImportLogID other = obj as LrdImportLogID;
    // A null or a different type fails the as cast and yields false.
    return (object)other != null && other.id == id;
  }

  public override int GetHashCode() {
    return id.GetHashCode();
  }

}
