/*
 * Exposes a native vector of ILrdMedia as an enumerable managed list. Its reads, size and appends
 * each go through DaysCorePINVOKE on the stored handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of ILrdMedia (the media a copy executer copies).
/// </summary>
public class ILrdMediaVector : IDisposable, IEnumerable<ILrdMedia>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each read builds a new ILrdMedia that owns the returned pointer, so two reads of one index
  /// give two separate wrappers; a zero pointer gives null.
  /// </summary>
  public ILrdMedia this[int index]  {
    get {
      IntPtr cPtr = DaysCorePINVOKE.ILrdMediaVector_getitem(swigCPtr, index);
      ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// Casts the native size to int and, unlike the other members, skips the pending-exception check.
  /// </summary>
  public int Count {
    get {
      return (int)DaysCorePINVOKE.ILrdMediaVector_size(swigCPtr);
    }
  }

  IEnumerator<ILrdMedia> IEnumerable<ILrdMedia>.GetEnumerator() {
    // Count is read again on each pass, so items added during enumeration are also visited.
    for (int i = 0; i < Count; i++) yield return this[i];
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return ((IEnumerable<ILrdMedia>)this).GetEnumerator();
  }

  public void Add(ILrdMedia x) {
    // Passes x's handle, or a zero handle when x is null, to the native append.
    DaysCorePINVOKE.ILrdMediaVector_Add(swigCPtr, ILrdMedia.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdMediaVector() : this(DaysCorePINVOKE.new_ILrdMediaVector(), true) {
  }
}
