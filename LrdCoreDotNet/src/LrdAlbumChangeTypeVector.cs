/*
 * Wraps a native vector of AlbumChangeType values as a managed list. Each member forwards to a
 * DaysCorePINVOKE call on the held pointer, with enum values crossing as int, and most members
 * then rethrow any error the native side left pending. An owning proxy frees the vector on Dispose
 * or in the finalizer. foreach uses the nested enumerator, which reads items one at a time through
 * the indexer.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of AlbumChangeType.
/// </summary>
public class LrdAlbumChangeTypeVector : IDisposable, IEnumerable<AlbumChangeType>, IEnumerable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this proxy frees the native vector; it is cleared before the delete so a second
  /// Dispose or the finalizer never frees it twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdAlbumChangeTypeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAlbumChangeTypeVector obj) {
    // A null proxy becomes a zero handle instead of throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAlbumChangeTypeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAlbumChangeTypeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public LrdAlbumChangeTypeVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // foreach casts each element, so an element of another type throws InvalidCastException
    // partway through.
    foreach (AlbumChangeType element in c) {
      this.Add(element);
    }
  }

  public AlbumChangeType this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<AlbumChangeType> IEnumerable<AlbumChangeType>.GetEnumerator() {
    return new LrdAlbumChangeTypeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new LrdAlbumChangeTypeVectorEnumerator(this);
  }

  public LrdAlbumChangeTypeVectorEnumerator GetEnumerator() {
    return new LrdAlbumChangeTypeVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.LrdAlbumChangeTypeVector_Clear(swigCPtr);
  }

  public void Add(AlbumChangeType x) {
    // Native code receives the enum's int value, and the pending check rethrows anything the
    // native side recorded.
    DaysCorePINVOKE.LrdAlbumChangeTypeVector_Add(swigCPtr, (int)x);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.LrdAlbumChangeTypeVector_size(swigCPtr);
    return ret;
  }

  public LrdAlbumChangeTypeVector() : this(DaysCorePINVOKE.new_LrdAlbumChangeTypeVector__SWIG_0(), true) {
  }

  public LrdAlbumChangeTypeVector(LrdAlbumChangeTypeVector other) : this(DaysCorePINVOKE.new_LrdAlbumChangeTypeVector__SWIG_1(LrdAlbumChangeTypeVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public LrdAlbumChangeTypeVector(int capacity) : this(DaysCorePINVOKE.new_LrdAlbumChangeTypeVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private AlbumChangeType getitem(int index) {
    // The native int is cast back to the enum; an index the native side rejects surfaces through
    // the pending check.
    AlbumChangeType ret = (AlbumChangeType)DaysCorePINVOKE.LrdAlbumChangeTypeVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(LrdAlbumChangeTypeVector values) {
    DaysCorePINVOKE.LrdAlbumChangeTypeVector_AddRange(swigCPtr, LrdAlbumChangeTypeVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.LrdAlbumChangeTypeVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class LrdAlbumChangeTypeVectorEnumerator : IEnumerator<AlbumChangeType>, IEnumerator {
    private LrdAlbumChangeTypeVector collectionRef;
    /// <summary>
    /// Holds -1 before the first MoveNext and after Reset or Dispose.
    /// </summary>
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public LrdAlbumChangeTypeVectorEnumerator(LrdAlbumChangeTypeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // Only the size is tracked, so a RemoveAt followed by an Add between steps goes unnoticed.
      currentSize = collectionRef.Count;
    }

    public AlbumChangeType Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        // MoveNext never moves the index past currentSize - 1, so once it returns false after at
        // least one step, the null check below is what throws.
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (AlbumChangeType)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      // Count is re-read on each call. With 3 elements the calls reach 0, 1 and 2, and the fourth
      // returns false because 3 < 3 fails; an Add in between makes size 4 differ from 3, which
      // also ends it.
      int size = collectionRef.Count;
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // Position is cleared before the check, so even when this throws the enumerator starts over.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
      // Only resets position; the vector itself is not disposed.
      currentIndex = -1;
      currentObject = null;
    }
  }
}
