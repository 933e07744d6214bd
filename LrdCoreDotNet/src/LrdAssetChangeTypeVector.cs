/*
 * Presents a native vector of AssetChangeType as a managed list. The indexer, Count, Add,
 * AddRange, RemoveAt and Clear each forward to a DaysCorePINVOKE call on the held pointer, and
 * most of them then rethrow an exception the native side left pending. Enum values cross as int in
 * both directions. The proxy deletes the vector on Dispose or finalization only when it owns it,
 * and the nested enumerator walks it by index.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of AssetChangeType.
/// </summary>
public class LrdAssetChangeTypeVector : IDisposable, IEnumerable<AssetChangeType>, IEnumerable {
  private HandleRef swigCPtr;
  /// <summary>
  /// False when the vector belongs elsewhere, in which case Dispose just zeroes the pointer; it is
  /// reset before deletion so the vector is freed at most once.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdAssetChangeTypeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAssetChangeTypeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAssetChangeTypeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // After the first Dispose the handle is zero, so any later call skips deletion.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAssetChangeTypeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public LrdAssetChangeTypeVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // foreach casts each element to AssetChangeType, so a mismatched element throws
    // InvalidCastException.
    foreach (AssetChangeType element in c) {
      this.Add(element);
    }
  }

  public AssetChangeType this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<AssetChangeType> IEnumerable<AssetChangeType>.GetEnumerator() {
    return new LrdAssetChangeTypeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new LrdAssetChangeTypeVectorEnumerator(this);
  }

  public LrdAssetChangeTypeVectorEnumerator GetEnumerator() {
    return new LrdAssetChangeTypeVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.LrdAssetChangeTypeVector_Clear(swigCPtr);
  }

  public void Add(AssetChangeType x) {
    DaysCorePINVOKE.LrdAssetChangeTypeVector_Add(swigCPtr, (int)x);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.LrdAssetChangeTypeVector_size(swigCPtr);
    return ret;
  }

  public LrdAssetChangeTypeVector() : this(DaysCorePINVOKE.new_LrdAssetChangeTypeVector__SWIG_0(), true) {
  }

  public LrdAssetChangeTypeVector(LrdAssetChangeTypeVector other) : this(DaysCorePINVOKE.new_LrdAssetChangeTypeVector__SWIG_1(LrdAssetChangeTypeVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public LrdAssetChangeTypeVector(int capacity) : this(DaysCorePINVOKE.new_LrdAssetChangeTypeVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private AssetChangeType getitem(int index) {
    // Index checks happen in native code, and any failure recorded there is rethrown on the next
    // line.
    AssetChangeType ret = (AssetChangeType)DaysCorePINVOKE.LrdAssetChangeTypeVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(LrdAssetChangeTypeVector values) {
    DaysCorePINVOKE.LrdAssetChangeTypeVector_AddRange(swigCPtr, LrdAssetChangeTypeVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.LrdAssetChangeTypeVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class LrdAssetChangeTypeVectorEnumerator : IEnumerator<AssetChangeType>, IEnumerator {
    private LrdAssetChangeTypeVector collectionRef;
    /// <summary>
    /// Starts at -1, so Current throws until the first successful MoveNext.
    /// </summary>
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public LrdAssetChangeTypeVectorEnumerator(LrdAssetChangeTypeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // Holds a snapshot of the size only, so an element swapped by a RemoveAt plus an Add between
      // steps keeps Count equal and is not detected.
      currentSize = collectionRef.Count;
    }

    public AssetChangeType Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        // MoveNext stops the index at currentSize - 1, so after it returns false following a step,
        // the null currentObject triggers the throw instead.
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (AssetChangeType)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      // Example: with 2 elements, MoveNext reaches 0 and 1, and the third call returns false
      // because 2 < 2 fails, leaving currentObject null. If a RemoveAt shrinks the vector to 1
      // after the first step, size 1 differs from the snapshot 2, so the enumerator stops.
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
      // The fields are already reset when this throws, so the enumerator stays at its start either
      // way.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
      // Touches only position; it makes no native call and the vector stays alive.
      currentIndex = -1;
      currentObject = null;
    }
  }
}
