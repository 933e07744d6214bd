/*
 * Presents a native vector of calendar days as a managed enumerable list. Count, the indexer, Add,
 * AddRange, RemoveAt and Clear each make one native call on the held pointer. The indexer wraps
 * each element pointer that comes back in a new owning ILrdAssetCalendarDay. The nested enumerator
 * reads through Count and the indexer, so a change of size during enumeration stops it.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of ILrdAssetCalendarDay.
/// </summary>
public class ILrdAssetCalendarDayVector : IDisposable, IEnumerable<ILrdAssetCalendarDay>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetCalendarDayVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetCalendarDayVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetCalendarDayVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetCalendarDayVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdAssetCalendarDayVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdAssetCalendarDay element in c) {
      this.Add(element);
    }
  }

  public ILrdAssetCalendarDay this[int index]  {
    get {
      // Each read makes a fresh owning wrapper, so two reads of the same index give two different
      // objects.
      return getitem(index);
    }
  }

  public int Count {
    get {
      // The native size is unsigned and is cast to int here.
      return (int)size();
    }
  }

  IEnumerator<ILrdAssetCalendarDay> IEnumerable<ILrdAssetCalendarDay>.GetEnumerator() {
    return new ILrdAssetCalendarDayVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetCalendarDayVectorEnumerator(this);
  }

  /// <summary>
  /// This public typed overload lets foreach bind to the concrete enumerator type.
  /// </summary>
  public ILrdAssetCalendarDayVectorEnumerator GetEnumerator() {
    return new ILrdAssetCalendarDayVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdAssetCalendarDayVector_Clear(swigCPtr);
  }

  public void Add(ILrdAssetCalendarDay x) {
    // The element goes in by handle; the caller's wrapper keeps its own ownership.
    DaysCorePINVOKE.ILrdAssetCalendarDayVector_Add(swigCPtr, ILrdAssetCalendarDay.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetCalendarDayVector_size(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Ownership is true, so this wrapper deletes the native vector it creates.
  /// </summary>
  public ILrdAssetCalendarDayVector() : this(DaysCorePINVOKE.new_ILrdAssetCalendarDayVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Builds a new native vector from other; a null other is sent as a zero handle.
  /// </summary>
  public ILrdAssetCalendarDayVector(ILrdAssetCalendarDayVector other) : this(DaysCorePINVOKE.new_ILrdAssetCalendarDayVector__SWIG_1(ILrdAssetCalendarDayVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The capacity is passed as is; any check happens in native code.
  /// </summary>
  public ILrdAssetCalendarDayVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAssetCalendarDayVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private ILrdAssetCalendarDay getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCalendarDayVector_getitem(swigCPtr, index);
    // Takes ownership of the returned element pointer; zero yields null.
    ILrdAssetCalendarDay ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCalendarDay(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdAssetCalendarDayVector values) {
    // values goes by handle and is not disposed here.
    DaysCorePINVOKE.ILrdAssetCalendarDayVector_AddRange(swigCPtr, ILrdAssetCalendarDayVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdAssetCalendarDayVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdAssetCalendarDayVectorEnumerator : IEnumerator<ILrdAssetCalendarDay>, IEnumerator {
    private ILrdAssetCalendarDayVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Count is recorded at construction and compared on every MoveNext and Reset.
    /// </summary>
    private int currentSize;

    public ILrdAssetCalendarDayVectorEnumerator(ILrdAssetCalendarDayVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public ILrdAssetCalendarDay Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // MoveNext sets currentObject to null when it fails, so Current throws once enumeration
        // has gone past the end.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdAssetCalendarDay)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example with Count 3: the first three calls move to indices 0, 1 and 2 and return true.
      // The fourth finds 3 not below 3 and returns false. If an Add raises Count to 4 midway, the
      // next call returns false, because 4 differs from the recorded 3.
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
      // The index is reset before the check, so the enumerator is back at its start even when this
      // throws.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
      // Only resets state; it does not dispose the collection or the element wrappers already
      // handed out.
      currentIndex = -1;
      currentObject = null;
    }
  }
}
