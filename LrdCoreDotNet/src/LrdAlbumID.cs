/*
 * Wraps a native album ID with value semantics. The id property reads the number from native code
 * on each access, and ==, !=, Equals and GetHashCode all work from that number, so separate
 * proxies holding the same id count as equal.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The ID of album in the content database: a copied value, compared by its id.
/// </summary>
public class LrdAlbumID : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose or the finalizer deletes the native ID exactly once.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdAlbumID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAlbumID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAlbumID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAlbumID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ulong id {
    get {
      ulong ret = DaysCorePINVOKE.LrdAlbumID_id_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public LrdAlbumID() : this(DaysCorePINVOKE.new_LrdAlbumID__SWIG_0(), true) {
  }

  public LrdAlbumID(ulong id) : this(DaysCorePINVOKE.new_LrdAlbumID__SWIG_1(id), true) {
  }

  public LrdAlbumID(LrdAlbumID other) : this(DaysCorePINVOKE.new_LrdAlbumID__SWIG_2(LrdAlbumID.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Two IDs are equal when their id values are; each proxy holds its own copy.
  /// </summary>
  public static bool operator ==(LrdAlbumID a, LrdAlbumID b) {
    // Covers the same proxy and two nulls without crossing to native code.
    if (ReferenceEquals(a, b)) return true;
    // The object casts keep these null tests from re-entering this operator.
    if ((object)a == null || (object)b == null) return false;
    return a.id == b.id;
  }

  public static bool operator !=(LrdAlbumID a, LrdAlbumID b) {
    return !(a == b);
  }

  public override bool Equals(object obj) {
    LrdAlbumID other = obj as LrdAlbumID;
    // as gives null for a null or non-LrdAlbumID obj, so that case returns false.
    return (object)other != null && other.id == id;
  }

  public override int GetHashCode() {
    // Hashes the same number that Equals compares, so equal IDs get equal hashes, as a Dictionary
    // or HashSet needs.
    return id.GetHashCode();
  }

}
