/*
 * Presents a native vector of metadata ids as an enumerable .NET list. Each member calls
 * DaysCorePINVOKE on the wrapped handle and passes each id as its int value. Nothing is cached, so
 * Count and the indexer always show the current native contents. The nested enumerator walks the
 * indexer from 0 to Count − 1 and stops once Count differs from the value it recorded at creation.
 * An owned vector is deleted once, by Dispose or by the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of CtsMetaDataId.
/// </summary>
public class CtsMetaDataIdVector : IDisposable, IEnumerable<CtsMetaDataId>, IEnumerable {
  private HandleRef swigCPtr;
  /// <summary>
  /// False for a vector borrowed from native code; Dispose then only drops the handle.
  /// </summary>
  protected bool swigCMemOwn;

  internal CtsMetaDataIdVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsMetaDataIdVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsMetaDataIdVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsMetaDataIdVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public CtsMetaDataIdVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (CtsMetaDataId element in c) {
      this.Add(element);
    }
  }

  public CtsMetaDataId this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      // The native size is asked for on each read.
      return (int)size();
    }
  }

  IEnumerator<CtsMetaDataId> IEnumerable<CtsMetaDataId>.GetEnumerator() {
    return new CtsMetaDataIdVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new CtsMetaDataIdVectorEnumerator(this);
  }

  /// <summary>
  /// foreach binds to this public method rather than to the explicit interface versions above.
  /// </summary>
  public CtsMetaDataIdVectorEnumerator GetEnumerator() {
    return new CtsMetaDataIdVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.CtsMetaDataIdVector_Clear(swigCPtr);
  }

  public void Add(CtsMetaDataId x) {
    // The id crosses as its int value.
    DaysCorePINVOKE.CtsMetaDataIdVector_Add(swigCPtr, (int)x);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.CtsMetaDataIdVector_size(swigCPtr);
    return ret;
  }

  public CtsMetaDataIdVector() : this(DaysCorePINVOKE.new_CtsMetaDataIdVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Copies into a new owned vector; a null other passes the zero handle from getCPtr.
  /// </summary>
  public CtsMetaDataIdVector(CtsMetaDataIdVector other) : this(DaysCorePINVOKE.new_CtsMetaDataIdVector__SWIG_1(CtsMetaDataIdVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public CtsMetaDataIdVector(int capacity) : this(DaysCorePINVOKE.new_CtsMetaDataIdVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Backs the indexer; any error the native call records is thrown here instead of the value being
  /// returned.
  /// </summary>
  private CtsMetaDataId getitem(int index) {
    CtsMetaDataId ret = (CtsMetaDataId)DaysCorePINVOKE.CtsMetaDataIdVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(CtsMetaDataIdVector values) {
    DaysCorePINVOKE.CtsMetaDataIdVector_AddRange(swigCPtr, CtsMetaDataIdVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.CtsMetaDataIdVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class CtsMetaDataIdVectorEnumerator : IEnumerator<CtsMetaDataId>, IEnumerator {
    private CtsMetaDataIdVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public CtsMetaDataIdVectorEnumerator(CtsMetaDataIdVector collection) {
      collectionRef = collection;
      // -1 means MoveNext has not run yet; Current throws until it has.
      currentIndex = -1;
      currentObject = null;
      // MoveNext ends the walk as soon as the live Count differs from this, as after Add,
      // AddRange, Clear or RemoveAt.
      currentSize = collectionRef.Count;
    }

    public CtsMetaDataId Current {
      get {
        // After MoveNext returns false at the end, currentIndex stays on the last element, so it
        // is the null-object check that throws.
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (CtsMetaDataId)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example: with 3 ids, three calls return true with currentIndex 0, 1 and 2; on the fourth
      // call 3 < 3 is false, so it returns false.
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
    /// The position returns to -1 before Count is checked, so on a changed collection it throws
    /// with the position already reset.
    /// </summary>
    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Only clears the position; the vector is not disposed.
    /// </summary>
    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
