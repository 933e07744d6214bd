/*
 * Presents a native vector of media assets as a managed collection. It can be built from any
 * ICollection, indexed, counted, enumerated, and changed by Add, AddRange, RemoveAt and Clear.
 * Each operation forwards to DaysCorePINVOKE on the held vector pointer, and nothing is cached on
 * the managed side, so Count and the indexer always ask native code. The nested enumerator walks
 * by index and stops as soon as the native Count no longer matches the Count it saw when created.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of ILrdMediaAsset.
/// </summary>
public class ILrdMediaAssetVector : IDisposable, IEnumerable<ILrdMediaAsset>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaAssetVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaAssetVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaAssetVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaAssetVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdMediaAssetVector(ICollection c) : this() {
    // this() has already made an empty native vector. A null c therefore throws after that vector
    // exists, and the vector is left to the finalizer.
    if (c == null)
      throw new ArgumentNullException("c");
    // Each element is cast to ILrdMediaAsset. Any other element type throws InvalidCastException
    // partway through, leaving the earlier elements added.
    foreach (ILrdMediaAsset element in c) {
      this.Add(element);
    }
  }

  public ILrdMediaAsset this[int index]  {
    get {
      // There is no range check here. An out-of-range index is for the native getitem to report
      // through the pending exception.
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdMediaAsset> IEnumerable<ILrdMediaAsset>.GetEnumerator() {
    return new ILrdMediaAssetVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdMediaAssetVectorEnumerator(this);
  }

  /// <summary>
  /// The public GetEnumerator returns the concrete enumerator type, so foreach binds to it
  /// directly. The two explicit interface versions return the same kind of object.
  /// </summary>
  public ILrdMediaAssetVectorEnumerator GetEnumerator() {
    return new ILrdMediaAssetVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdMediaAssetVector_Clear(swigCPtr);
  }

  public void Add(ILrdMediaAsset x) {
    // Passes the asset's native pointer, or a null pointer when x is null.
    DaysCorePINVOKE.ILrdMediaAssetVector_Add(swigCPtr, ILrdMediaAsset.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdMediaAssetVector_size(swigCPtr);
    return ret;
  }

  public ILrdMediaAssetVector() : this(DaysCorePINVOKE.new_ILrdMediaAssetVector__SWIG_0(), true) {
  }

  public ILrdMediaAssetVector(ILrdMediaAssetVector other) : this(DaysCorePINVOKE.new_ILrdMediaAssetVector__SWIG_1(ILrdMediaAssetVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdMediaAssetVector(int capacity) : this(DaysCorePINVOKE.new_ILrdMediaAssetVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private ILrdMediaAsset getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaAssetVector_getitem(swigCPtr, index);
    // Each read wraps the returned pointer as owning. Every indexer access gives a separate
    // wrapper whose Dispose or finalizer deletes what that pointer names.
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdMediaAssetVector values) {
    DaysCorePINVOKE.ILrdMediaAssetVector_AddRange(swigCPtr, ILrdMediaAssetVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdMediaAssetVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdMediaAssetVectorEnumerator : IEnumerator<ILrdMediaAsset>, IEnumerator {
    private ILrdMediaAssetVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// The Count at the time the enumerator was made; any later difference ends the walk.
    /// </summary>
    private int currentSize;

    public ILrdMediaAssetVectorEnumerator(ILrdMediaAssetVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public ILrdMediaAsset Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdMediaAsset)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example with 3 items: MoveNext succeeds for indexes 0, 1 and 2, then the check 3 < 3 fails
      // and it returns false. If an Add makes Count 4 midway, size != currentSize, and the walk
      // ends early without throwing.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // Current checks currentObject as its marker, so it is set only on a successful move.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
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
