/*
 * Wraps a native vector of uint behind a handle. Each public constructor gets a new native vector
 * and marks it as owned, and every member forwards to a DaysCorePINVOKE call through swigCPtr.
 * Reading goes through Count and the indexer, and the nested enumerator walks indexes 0 to Count-1
 * with them. Dispose, or the finalizer, deletes the native vector only when this wrapper owns it,
 * then zeroes the handle. Most calls rethrow a pending native error right after the native call
 * returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of uint.
/// </summary>
public class ILrdSizeTVector : IDisposable, IEnumerable<uint>, IEnumerable {
  /// <summary>
  /// Native pointer paired with this wrapper; HandleRef keeps the wrapper from being collected
  /// while a native call that uses it is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native vector on dispose; false when the pointer was
  /// only borrowed through the internal constructor.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdSizeTVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdSizeTVector obj) {
    // A null wrapper is passed to native code as a zero handle instead of causing a
    // NullReferenceException here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdSizeTVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // The owned flag is cleared before the delete call and the handle is zeroed afterwards, so a
      // second Dispose or a later finalizer sees a zero handle and deletes nothing; a borrowed
      // pointer is only zeroed.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdSizeTVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdSizeTVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // The foreach casts each item to uint, so a boxed int such as 5 cannot be unboxed and throws
    // InvalidCastException; an empty collection leaves the new vector empty.
    foreach (uint element in c) {
      this.Add(element);
    }
  }

  public uint this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<uint> IEnumerable<uint>.GetEnumerator() {
    return new ILrdSizeTVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdSizeTVectorEnumerator(this);
  }

  public ILrdSizeTVectorEnumerator GetEnumerator() {
    return new ILrdSizeTVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdSizeTVector_Clear(swigCPtr);
  }

  public void Add(uint x) {
    DaysCorePINVOKE.ILrdSizeTVector_Add(swigCPtr, x);
    // A native error recorded during the call is rethrown here as a managed exception.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdSizeTVector_size(swigCPtr);
    return ret;
  }

  public ILrdSizeTVector() : this(DaysCorePINVOKE.new_ILrdSizeTVector__SWIG_0(), true) {
  }

  public ILrdSizeTVector(ILrdSizeTVector other) : this(DaysCorePINVOKE.new_ILrdSizeTVector__SWIG_1(ILrdSizeTVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdSizeTVector(int capacity) : this(DaysCorePINVOKE.new_ILrdSizeTVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint getitem(int index) {
    uint ret = DaysCorePINVOKE.ILrdSizeTVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdSizeTVector values) {
    DaysCorePINVOKE.ILrdSizeTVector_AddRange(swigCPtr, ILrdSizeTVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdSizeTVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdSizeTVectorEnumerator : IEnumerator<uint>, IEnumerator {
    private ILrdSizeTVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdSizeTVectorEnumerator(ILrdSizeTVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public uint Current {
      get {
        // Checked in order: MoveNext not yet called, index beyond the size recorded at creation,
        // then no value stored because the last MoveNext returned false.
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (uint)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Advances only while the next index is below the live Count and Count still equals the
      // recorded size; with Count 3 it yields indexes 0, 1, 2 and then returns false, and an Add
      // or RemoveAt in between also ends the loop with false instead of an exception.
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
      // The position is rewound before this check, so it is already reset even when the exception
      // is thrown.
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
