/*
 * Wraps a native vector of LrdTagID through a handle, with the same ownership and enumeration
 * rules as the other vector wrappers. Elements travel as native handles: Add, Contains, IndexOf
 * and Remove pass the LrdTagID pointer, and the indexer wraps each returned pointer in a new owned
 * LrdTagID. ILrdTagCriteriaCreator.TagIDs takes this vector by handle. Dispose deletes the native
 * vector only when it is owned and zeroes the handle, so later calls do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of LrdTagID.
/// </summary>
public class ILrdTagIDVector : IDisposable, IEnumerable<LrdTagID>, IEnumerable {
  /// <summary>
  /// Native vector pointer; HandleRef keeps this wrapper alive while a native call that uses it is
  /// running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Cleared by Dispose before deleting; a borrowed pointer from the internal constructor may start
  /// as false and is then never deleted here.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdTagIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdTagIDVector obj) {
    // Null maps to a zero handle, which is what TagIDs or AddRange send when given no vector.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdTagIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Only the first Dispose with an owned, non-zero handle deletes the vector; afterwards the
        // handle is zero.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdTagIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdTagIDVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // Items are cast to LrdTagID one by one, so a wrong type throws InvalidCastException after the
    // earlier items were added.
    foreach (LrdTagID element in c) {
      this.Add(element);
    }
  }

  public LrdTagID this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdTagID> IEnumerable<LrdTagID>.GetEnumerator() {
    return new ILrdTagIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdTagIDVectorEnumerator(this);
  }

  public ILrdTagIDVectorEnumerator GetEnumerator() {
    return new ILrdTagIDVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdTagIDVector_Clear(swigCPtr);
  }

  public void Add(LrdTagID x) {
    // The tag ID is passed by handle, and null becomes a zero handle.
    DaysCorePINVOKE.ILrdTagIDVector_Add(swigCPtr, LrdTagID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdTagIDVector_size(swigCPtr);
    return ret;
  }

  public ILrdTagIDVector() : this(DaysCorePINVOKE.new_ILrdTagIDVector__SWIG_0(), true) {
  }

  public ILrdTagIDVector(ILrdTagIDVector other) : this(DaysCorePINVOKE.new_ILrdTagIDVector__SWIG_1(ILrdTagIDVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdTagIDVector(int capacity) : this(DaysCorePINVOKE.new_ILrdTagIDVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private LrdTagID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagIDVector_getitem(swigCPtr, index);
    // A non-zero pointer is wrapped as owned, so each indexer read gives its own LrdTagID that
    // frees its native object when disposed; zero gives null.
    LrdTagID ret = (cPtr == IntPtr.Zero) ? null : new LrdTagID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdTagIDVector values) {
    DaysCorePINVOKE.ILrdTagIDVector_AddRange(swigCPtr, ILrdTagIDVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdTagIDVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Contains(LrdTagID value) {
    // Matching by Contains, IndexOf and Remove is done by native code on the handle's object, not
    // by managed equality.
    bool ret = DaysCorePINVOKE.ILrdTagIDVector_Contains(swigCPtr, LrdTagID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public int IndexOf(LrdTagID value) {
    int ret = DaysCorePINVOKE.ILrdTagIDVector_IndexOf(swigCPtr, LrdTagID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Remove(LrdTagID value) {
    bool ret = DaysCorePINVOKE.ILrdTagIDVector_Remove(swigCPtr, LrdTagID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdTagIDVectorEnumerator : IEnumerator<LrdTagID>, IEnumerator {
    private ILrdTagIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdTagIDVectorEnumerator(ILrdTagIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdTagID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // After MoveNext has returned false the index is not advanced, so this null check is the
        // one that throws.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdTagID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Stops when the next index reaches the live Count or Count differs from the size recorded
      // at creation; with 3 IDs it visits 0, 1, 2, and a RemoveAt during the loop makes the next
      // call return false.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // Each step creates a new owned LrdTagID through the indexer.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // Rewinding happens before this check, so the enumerator is reset even when it throws.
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
