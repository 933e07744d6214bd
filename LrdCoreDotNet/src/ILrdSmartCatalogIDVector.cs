/*
 * Wraps a native vector of LrdSmartCatalogID through a handle, with the same ownership rules as
 * the other vector wrappers. Elements go in and out as handles: Add, Contains, IndexOf and Remove
 * pass the element's native pointer, and the indexer wraps the pointer the native side returns in
 * a new owned LrdSmartCatalogID. The nested enumerator reads through Count and the indexer, so
 * each step makes one such wrapper. Dispose deletes the native vector only when it is owned and
 * leaves a zero handle behind, which makes a second call do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of LrdSmartCatalogID.
/// </summary>
public class ILrdSmartCatalogIDVector : IDisposable, IEnumerable<LrdSmartCatalogID>, IEnumerable {
  /// <summary>
  /// Native vector pointer; HandleRef keeps this wrapper alive until a native call that uses it
  /// returns.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Set by the public constructors, which create the native vector; a pointer handed in through
  /// the internal constructor may be borrowed, and then Dispose must not delete it.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdSmartCatalogIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdSmartCatalogIDVector obj) {
    // A null argument becomes a zero handle, so copy-constructing or AddRange from null hands
    // native code a zero pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdSmartCatalogIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Clearing the flag before the delete, then zeroing the handle, means only the first of
        // Dispose and the finalizer deletes the native vector.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdSmartCatalogIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdSmartCatalogIDVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // Each item is cast to LrdSmartCatalogID, so an item of another type throws
    // InvalidCastException partway through and the items before it stay added.
    foreach (LrdSmartCatalogID element in c) {
      this.Add(element);
    }
  }

  public LrdSmartCatalogID this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdSmartCatalogID> IEnumerable<LrdSmartCatalogID>.GetEnumerator() {
    return new ILrdSmartCatalogIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdSmartCatalogIDVectorEnumerator(this);
  }

  public ILrdSmartCatalogIDVectorEnumerator GetEnumerator() {
    return new ILrdSmartCatalogIDVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdSmartCatalogIDVector_Clear(swigCPtr);
  }

  public void Add(LrdSmartCatalogID x) {
    // The element is passed by its native handle; a null element is passed as a zero handle.
    DaysCorePINVOKE.ILrdSmartCatalogIDVector_Add(swigCPtr, LrdSmartCatalogID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdSmartCatalogIDVector_size(swigCPtr);
    return ret;
  }

  public ILrdSmartCatalogIDVector() : this(DaysCorePINVOKE.new_ILrdSmartCatalogIDVector__SWIG_0(), true) {
  }

  public ILrdSmartCatalogIDVector(ILrdSmartCatalogIDVector other) : this(DaysCorePINVOKE.new_ILrdSmartCatalogIDVector__SWIG_1(ILrdSmartCatalogIDVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdSmartCatalogIDVector(int capacity) : this(DaysCorePINVOKE.new_ILrdSmartCatalogIDVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private LrdSmartCatalogID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdSmartCatalogIDVector_getitem(swigCPtr, index);
    // A zero pointer gives null; otherwise the new wrapper is marked as owner, so disposing the
    // returned object deletes the native object it points to, and each call gives a separate
    // wrapper.
    LrdSmartCatalogID ret = (cPtr == IntPtr.Zero) ? null : new LrdSmartCatalogID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdSmartCatalogIDVector values) {
    DaysCorePINVOKE.ILrdSmartCatalogIDVector_AddRange(swigCPtr, ILrdSmartCatalogIDVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdSmartCatalogIDVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Contains(LrdSmartCatalogID value) {
    // Contains, IndexOf and Remove pass the value as a native handle, so the comparison happens on
    // the native side, not through managed Equals.
    bool ret = DaysCorePINVOKE.ILrdSmartCatalogIDVector_Contains(swigCPtr, LrdSmartCatalogID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public int IndexOf(LrdSmartCatalogID value) {
    int ret = DaysCorePINVOKE.ILrdSmartCatalogIDVector_IndexOf(swigCPtr, LrdSmartCatalogID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Remove(LrdSmartCatalogID value) {
    bool ret = DaysCorePINVOKE.ILrdSmartCatalogIDVector_Remove(swigCPtr, LrdSmartCatalogID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdSmartCatalogIDVectorEnumerator : IEnumerator<LrdSmartCatalogID>, IEnumerator {
    private ILrdSmartCatalogIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdSmartCatalogIDVectorEnumerator(ILrdSmartCatalogIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdSmartCatalogID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        // currentIndex stops at the last valid index when MoveNext returns false, so after a full
        // pass the null check below is the one that throws.
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdSmartCatalogID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Both the live Count and the recorded size must agree: with 2 elements the loop visits 0
      // and 1, and an Add during the loop makes the next call return false.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // Each step goes through the indexer and gets a new owned wrapper, which this enumerator
        // keeps only until the next step.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // The index is rewound first, then a changed Count raises the error.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
