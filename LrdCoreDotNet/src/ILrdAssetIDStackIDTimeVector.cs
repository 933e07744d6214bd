/*
 * Wraps a native vector whose elements are ILrdAssetIDTime, the same element type as
 * ILrdAssetIDTimeVector, and lets managed code index, count, enumerate and edit it. All element
 * state lives on the native side behind swigCPtr; the managed object holds only the handle and an
 * ownership flag. Calls that can fail natively are followed by a SWIGPendingException check that
 * rethrows the pending error. The nested enumerator records Count once and stops as soon as the
 * live Count differs.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of ILrdAssetIDTime.
/// </summary>
public class ILrdAssetIDStackIDTimeVector : IDisposable, IEnumerable<ILrdAssetIDTime>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDStackIDTimeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDStackIDTimeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDStackIDTimeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock on this serializes concurrent Dispose calls, so the handle is read and reset once.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDStackIDTimeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs whether or not a pointer was held, so a disposed or non-owning wrapper is not
      // finalized again.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdAssetIDStackIDTimeVector(ICollection c) : this() {
    // By this point this() has already created an owned empty native vector, so the null check
    // throws after that allocation.
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdAssetIDTime element in c) {
      this.Add(element);
    }
  }

  public ILrdAssetIDTime this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      // The native size is unsigned and is cast to int here. The enumerator calls this on every
      // MoveNext, so each step costs one native call.
      return (int)size();
    }
  }

  IEnumerator<ILrdAssetIDTime> IEnumerable<ILrdAssetIDTime>.GetEnumerator() {
    return new ILrdAssetIDStackIDTimeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetIDStackIDTimeVectorEnumerator(this);
  }

  public ILrdAssetIDStackIDTimeVectorEnumerator GetEnumerator() {
    return new ILrdAssetIDStackIDTimeVectorEnumerator(this);
  }

  public void Clear() {
    // Enumerators created before this call end at their next MoveNext, because Count no longer
    // matches their recorded size unless it was already zero.
    DaysCorePINVOKE.ILrdAssetIDStackIDTimeVector_Clear(swigCPtr);
  }

  public void Add(ILrdAssetIDTime x) {
    // A null element is passed as a zero pointer. Whatever the native side does with it shows up
    // only through the pending-exception check below.
    DaysCorePINVOKE.ILrdAssetIDStackIDTimeVector_Add(swigCPtr, ILrdAssetIDTime.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetIDStackIDTimeVector_size(swigCPtr);
    return ret;
  }

  public ILrdAssetIDStackIDTimeVector() : this(DaysCorePINVOKE.new_ILrdAssetIDStackIDTimeVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Builds a separate native vector from other's handle, and a null other passes a zero pointer.
  /// The new wrapper owns the result.
  /// </summary>
  public ILrdAssetIDStackIDTimeVector(ILrdAssetIDStackIDTimeVector other) : this(DaysCorePINVOKE.new_ILrdAssetIDStackIDTimeVector__SWIG_1(ILrdAssetIDStackIDTimeVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdAssetIDStackIDTimeVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAssetIDStackIDTimeVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private ILrdAssetIDTime getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDStackIDTimeVector_getitem(swigCPtr, index);
    ILrdAssetIDTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdAssetIDStackIDTimeVector values) {
    DaysCorePINVOKE.ILrdAssetIDStackIDTimeVector_AddRange(swigCPtr, ILrdAssetIDStackIDTimeVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    // A live enumerator over this vector ends at its next step, because Count changes.
    DaysCorePINVOKE.ILrdAssetIDStackIDTimeVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdAssetIDStackIDTimeVectorEnumerator : IEnumerator<ILrdAssetIDTime>, IEnumerator {
    private ILrdAssetIDStackIDTimeVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdAssetIDStackIDTimeVectorEnumerator(ILrdAssetIDStackIDTimeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public ILrdAssetIDTime Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        // Trace: over 3 elements, MoveNext leaves currentIndex at 2 when it returns false at the
        // end, and sets currentObject to null. A normal run past the end is therefore caught by
        // the null check below.
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdAssetIDTime)currentObject;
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
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      // The fields are reset before the check, so even when Reset throws, the enumerator is back
      // before the first element. currentSize is not refreshed, so after a change MoveNext keeps
      // returning false.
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
