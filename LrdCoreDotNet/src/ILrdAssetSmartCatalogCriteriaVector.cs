/*
 * Presents a native vector of smart-catalog conditions as a managed list with indexing, Count,
 * Add, AddRange, RemoveAt, Clear and enumeration. Every operation is a native call on the vector
 * handle, and the managed side holds no copy of the elements. So Count and the indexer reflect the
 * native contents at the moment each is called. Reading an element, by index or during
 * enumeration, wraps the returned pointer in a new owning ILrdAssetSmartCatalogCriteria. The
 * nested enumerator compares the live Count with the one recorded when it was created.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of ILrdAssetSmartCatalogCriteria.
/// </summary>
public class ILrdAssetSmartCatalogCriteriaVector : IDisposable, IEnumerable<ILrdAssetSmartCatalogCriteria>, IEnumerable {
  /// <summary>
  /// Handle to the native vector. Every member below passes it to DaysCorePINVOKE.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetSmartCatalogCriteriaVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetSmartCatalogCriteriaVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetSmartCatalogCriteriaVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetSmartCatalogCriteriaVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdAssetSmartCatalogCriteriaVector(ICollection c) : this() {
    // this() has already created an owned, empty native vector, so if c is null that vector is
    // left to the finalizer. foreach casts each element, so an element of another type throws
    // InvalidCastException after the earlier elements were already added.
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdAssetSmartCatalogCriteria element in c) {
      this.Add(element);
    }
  }

  /// <summary>
  /// Each read calls getitem, which produces a new owning wrapper. Reading the same index twice
  /// therefore gives two distinct objects.
  /// </summary>
  public ILrdAssetSmartCatalogCriteria this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdAssetSmartCatalogCriteria> IEnumerable<ILrdAssetSmartCatalogCriteria>.GetEnumerator() {
    return new ILrdAssetSmartCatalogCriteriaVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetSmartCatalogCriteriaVectorEnumerator(this);
  }

  public ILrdAssetSmartCatalogCriteriaVectorEnumerator GetEnumerator() {
    return new ILrdAssetSmartCatalogCriteriaVectorEnumerator(this);
  }

  /// <summary>
  /// Unlike Add, AddRange and RemoveAt, Clear has no pending-exception check after the native call.
  /// </summary>
  public void Clear() {
    DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaVector_Clear(swigCPtr);
  }

  public void Add(ILrdAssetSmartCatalogCriteria x) {
    DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaVector_Add(swigCPtr, ILrdAssetSmartCatalogCriteria.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Like Clear, this has no pending-exception check. Its uint result is cast to int by Count.
  /// </summary>
  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaVector_size(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Allocates an empty native vector that this wrapper owns, so Dispose deletes it.
  /// </summary>
  public ILrdAssetSmartCatalogCriteriaVector() : this(DaysCorePINVOKE.new_ILrdAssetSmartCatalogCriteriaVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Builds a new native vector from other's handle, and a null other is sent as a zero handle. The
  /// result is owned by this wrapper, independently of other's ownership flag.
  /// </summary>
  public ILrdAssetSmartCatalogCriteriaVector(ILrdAssetSmartCatalogCriteriaVector other) : this(DaysCorePINVOKE.new_ILrdAssetSmartCatalogCriteriaVector__SWIG_1(ILrdAssetSmartCatalogCriteriaVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The capacity is passed unchecked. Any native error flagged afterwards is thrown by the next
  /// line.
  /// </summary>
  public ILrdAssetSmartCatalogCriteriaVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAssetSmartCatalogCriteriaVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private ILrdAssetSmartCatalogCriteria getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaVector_getitem(swigCPtr, index);
    ILrdAssetSmartCatalogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdAssetSmartCatalogCriteriaVector values) {
    DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaVector_AddRange(swigCPtr, ILrdAssetSmartCatalogCriteriaVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// No managed bounds check runs. Any native error for a bad index surfaces through the
  /// pending-exception check below.
  /// </summary>
  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdAssetSmartCatalogCriteriaVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdAssetSmartCatalogCriteriaVectorEnumerator : IEnumerator<ILrdAssetSmartCatalogCriteria>, IEnumerator {
    private ILrdAssetSmartCatalogCriteriaVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Count recorded at creation. MoveNext and Reset compare the live Count against it.
    /// </summary>
    private int currentSize;

    public ILrdAssetSmartCatalogCriteriaVectorEnumerator(ILrdAssetSmartCatalogCriteriaVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public ILrdAssetSmartCatalogCriteria Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdAssetSmartCatalogCriteria)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// Advances only while the next index is below the live Count and that Count still equals the
    /// recorded one. For example, created at Count 3 with one element removed after the first
    /// MoveNext, the next call sees 2 != 3, returns false and clears currentObject, so Current then
    /// throws "Collection modified." A change that leaves Count the same passes this check.
    /// </summary>
    public bool MoveNext() {
      int size = collectionRef.Count;
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // The element is fetched at this point, so each step makes one native call and creates one
        // new owning wrapper.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    /// <summary>
    /// The index and current element are cleared before the Count check. Even when it throws, the
    /// enumerator is back before the first element.
    /// </summary>
    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Does not dispose the current element wrapper or the collection, which keep their own
    /// lifetimes.
    /// </summary>
    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
