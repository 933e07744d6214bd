/*
 * Presents a native vector of album ids as an enumerable .NET list with search and removal by
 * value. The elements are wrapper objects. Add, Contains, IndexOf and Remove pass an element's
 * native handle, and the indexer builds a new owning LrdAlbumID on each read. The nested
 * enumerator walks the indexer and stops once Count differs from the value it recorded. An owned
 * vector is deleted once, by Dispose or by the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of LrdAlbumID.
/// </summary>
public class ILrdAlbumIDVector : IDisposable, IEnumerable<LrdAlbumID>, IEnumerable {
  private HandleRef swigCPtr;
  /// <summary>
  /// False for a vector borrowed from native code; Dispose then only drops the handle.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAlbumIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAlbumIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAlbumIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAlbumIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdAlbumIDVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdAlbumID element in c) {
      this.Add(element);
    }
  }

  public LrdAlbumID this[int index]  {
    get {
      // Each read returns a new wrapper, so two reads of the same index give two distinct objects.
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdAlbumID> IEnumerable<LrdAlbumID>.GetEnumerator() {
    return new ILrdAlbumIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAlbumIDVectorEnumerator(this);
  }

  public ILrdAlbumIDVectorEnumerator GetEnumerator() {
    return new ILrdAlbumIDVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdAlbumIDVector_Clear(swigCPtr);
  }

  public void Add(LrdAlbumID x) {
    // Only the element's handle crosses; the caller keeps the managed wrapper.
    DaysCorePINVOKE.ILrdAlbumIDVector_Add(swigCPtr, LrdAlbumID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAlbumIDVector_size(swigCPtr);
    return ret;
  }

  public ILrdAlbumIDVector() : this(DaysCorePINVOKE.new_ILrdAlbumIDVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Copies into a new owned vector; a null other passes the zero handle.
  /// </summary>
  public ILrdAlbumIDVector(ILrdAlbumIDVector other) : this(DaysCorePINVOKE.new_ILrdAlbumIDVector__SWIG_1(ILrdAlbumIDVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdAlbumIDVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAlbumIDVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private LrdAlbumID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAlbumIDVector_getitem(swigCPtr, index);
    // A zero pointer becomes null; any other pointer is wrapped with ownership, so the new
    // LrdAlbumID deletes that native object on Dispose.
    LrdAlbumID ret = (cPtr == IntPtr.Zero) ? null : new LrdAlbumID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdAlbumIDVector values) {
    DaysCorePINVOKE.ILrdAlbumIDVector_AddRange(swigCPtr, ILrdAlbumIDVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdAlbumIDVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Contains(LrdAlbumID value) {
    // The handle of value is passed, and the comparison runs in native code.
    bool ret = DaysCorePINVOKE.ILrdAlbumIDVector_Contains(swigCPtr, LrdAlbumID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public int IndexOf(LrdAlbumID value) {
    int ret = DaysCorePINVOKE.ILrdAlbumIDVector_IndexOf(swigCPtr, LrdAlbumID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The result comes back from the native call and is returned unchanged.
  /// </summary>
  public bool Remove(LrdAlbumID value) {
    bool ret = DaysCorePINVOKE.ILrdAlbumIDVector_Remove(swigCPtr, LrdAlbumID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdAlbumIDVectorEnumerator : IEnumerator<LrdAlbumID>, IEnumerator {
    private ILrdAlbumIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdAlbumIDVectorEnumerator(ILrdAlbumIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // Taken once here; MoveNext compares the live Count against it on each step.
      currentSize = collectionRef.Count;
    }

    public LrdAlbumID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // currentObject is null both after a failed MoveNext and when the indexer returned null
        // for a zero native pointer, so a null element also makes Current throw.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdAlbumID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example: with 2 albums, two calls return true at indices 0 and 1; the third finds 2 < 2
      // false and returns false.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    /// <summary>
    /// The position returns to -1 before the check, so it stays reset even when the check throws.
    /// </summary>
    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Clears the position only; neither the vector nor the current LrdAlbumID is disposed.
    /// </summary>
    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
