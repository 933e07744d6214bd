/*
 * Exposes a native smart catalog ID as a value. id asks native code for the number on every
 * access, and ==, !=, Equals and GetHashCode all rely on it, so an ID made with new
 * LrdSmartCatalogID(7) equals any other holding 7.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The ID of smartcatalog in the content database: a copied value, compared by its id.
/// </summary>
public class LrdSmartCatalogID : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this proxy must delete its native ID; it is cleared first so the delete runs at most
  /// once.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdSmartCatalogID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdSmartCatalogID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdSmartCatalogID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdSmartCatalogID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ulong id {
    get {
      ulong ret = DaysCorePINVOKE.LrdSmartCatalogID_id_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public LrdSmartCatalogID() : this(DaysCorePINVOKE.new_LrdSmartCatalogID__SWIG_0(), true) {
  }

  public LrdSmartCatalogID(ulong id) : this(DaysCorePINVOKE.new_LrdSmartCatalogID__SWIG_1(id), true) {
  }

  /// <summary>
  /// Two IDs are equal when their id values are; each proxy holds its own copy.
  /// </summary>
  public static bool operator ==(LrdSmartCatalogID a, LrdSmartCatalogID b) {
    if (ReferenceEquals(a, b)) return true;
    // Casting to object compares references and avoids a recursive call to this operator.
    if ((object)a == null || (object)b == null) return false;
    // Reached only with two non-null proxies, and costs one native read for each.
    return a.id == b.id;
  }

  public static bool operator !=(LrdSmartCatalogID a, LrdSmartCatalogID b) {
    return !(a == b);
  }

  public override bool Equals(object obj) {
    LrdSmartCatalogID other = obj as LrdSmartCatalogID;
    return (object)other != null && other.id == id;
  }

  public override int GetHashCode() {
    // Matches Equals, which keeps equal IDs in the same hash bucket.
    return id.GetHashCode();
  }

}
