/*
 * Presents a native vector of ILrdAssetIDTimeDayGroup as a managed list that can be indexed,
 * counted, enumerated, appended to and trimmed. Each member forwards to a DaysCorePINVOKE entry
 * point with swigCPtr. For calls that can fail, it rethrows a pending native exception right
 * after. Elements read out are new owning wrappers, and each group can hand out its own
 * ILrdAssetIDTimeVector. Enumeration uses the nested enumerator, which reads the vector live
 * through Count and the indexer.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of ILrdAssetIDTimeDayGroup.
/// </summary>
public class ILrdAssetIDTimeDayGroupVector : IDisposable, IEnumerable<ILrdAssetIDTimeDayGroup>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// Lets other wrappers adopt a native pointer. With cMemoryOwn false, Dispose leaves the native
  /// vector alive.
  /// </summary>
  internal ILrdAssetIDTimeDayGroupVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDTimeDayGroupVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDTimeDayGroupVector() {
    // The finalizer calls Dispose, so an owning wrapper that was never disposed still deletes its
    // native vector when collected.
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDTimeDayGroupVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdAssetIDTimeDayGroupVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdAssetIDTimeDayGroup element in c) {
      this.Add(element);
    }
  }

  public ILrdAssetIDTimeDayGroup this[int index]  {
    get {
      // No bounds check is made here. An index problem can only surface through the
      // pending-exception check in getitem.
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdAssetIDTimeDayGroup> IEnumerable<ILrdAssetIDTimeDayGroup>.GetEnumerator() {
    return new ILrdAssetIDTimeDayGroupVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetIDTimeDayGroupVectorEnumerator(this);
  }

  public ILrdAssetIDTimeDayGroupVectorEnumerator GetEnumerator() {
    return new ILrdAssetIDTimeDayGroupVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdAssetIDTimeDayGroupVector_Clear(swigCPtr);
  }

  public void Add(ILrdAssetIDTimeDayGroup x) {
    DaysCorePINVOKE.ILrdAssetIDTimeDayGroupVector_Add(swigCPtr, ILrdAssetIDTimeDayGroup.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetIDTimeDayGroupVector_size(swigCPtr);
    return ret;
  }

  public ILrdAssetIDTimeDayGroupVector() : this(DaysCorePINVOKE.new_ILrdAssetIDTimeDayGroupVector__SWIG_0(), true) {
  }

  public ILrdAssetIDTimeDayGroupVector(ILrdAssetIDTimeDayGroupVector other) : this(DaysCorePINVOKE.new_ILrdAssetIDTimeDayGroupVector__SWIG_1(ILrdAssetIDTimeDayGroupVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdAssetIDTimeDayGroupVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAssetIDTimeDayGroupVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private ILrdAssetIDTimeDayGroup getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDTimeDayGroupVector_getitem(swigCPtr, index);
    ILrdAssetIDTimeDayGroup ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTimeDayGroup(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdAssetIDTimeDayGroupVector values) {
    // values is read through its handle, and a null values passes a zero pointer to the native
    // append.
    DaysCorePINVOKE.ILrdAssetIDTimeDayGroupVector_AddRange(swigCPtr, ILrdAssetIDTimeDayGroupVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdAssetIDTimeDayGroupVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdAssetIDTimeDayGroupVectorEnumerator : IEnumerator<ILrdAssetIDTimeDayGroup>, IEnumerator {
    private ILrdAssetIDTimeDayGroupVector collectionRef;
    private int currentIndex;
    /// <summary>
    /// Holds the element read by the last successful MoveNext. It is null before the first step,
    /// after the end, and after Reset or Dispose.
    /// </summary>
    private object currentObject;
    /// <summary>
    /// Count at creation time. MoveNext compares the live Count against it on each step to detect
    /// changes.
    /// </summary>
    private int currentSize;

    public ILrdAssetIDTimeDayGroupVectorEnumerator(ILrdAssetIDTimeDayGroupVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public ILrdAssetIDTimeDayGroup Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdAssetIDTimeDayGroup)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // Each step reads through the indexer and creates a new owning wrapper for the element.
        // Current returns that same object until the next step.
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
      // Disposing only rewinds the position. The vector and its native storage are untouched.
      currentIndex = -1;
      currentObject = null;
    }
  }
}
