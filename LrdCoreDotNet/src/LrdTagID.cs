using System;
using System.Runtime.InteropServices;

/// <summary>
/// The ID of tag in the content database: a copied value, compared by its id.
/// </summary>
public class LrdTagID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdTagID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdTagID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdTagID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdTagID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ulong id {
    get {
      ulong ret = DaysCorePINVOKE.LrdTagID_id_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public LrdTagID() : this(DaysCorePINVOKE.new_LrdTagID__SWIG_0(), true) {
  }

  public LrdTagID(ulong id) : this(DaysCorePINVOKE.new_LrdTagID__SWIG_1(id), true) {
  }

  /// <summary>
  /// Two IDs are equal when their id values are; each proxy holds its own copy.
  /// </summary>
  public static bool operator ==(LrdTagID a, LrdTagID b) {
    if (ReferenceEquals(a, b)) return true;
    if ((object)a == null || (object)b == null) return false;
    return a.id == b.id;
  }

  public static bool operator !=(LrdTagID a, LrdTagID b) {
    return !(a == b);
  }

  public override bool Equals(object obj) {
    LrdTagID other = obj as LrdTagID;
    return (object)other != null && other.id == id;
  }

  public override int GetHashCode() {
    return id.GetHashCode();
  }

}
