/*
 * Gives managed code a list view of a native vector of ILrdAssetIDTime, the type
 * ILrdAssetIDTimeDayGroup.GetAssetIDTimes returns. Reads go through getitem and size, and writes
 * through Add, AddRange, RemoveAt and Clear, each one native call on swigCPtr. A wrapper built by
 * the public constructors owns its vector. One adopted through the internal constructor may not,
 * and only owners delete on Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of ILrdAssetIDTime.
/// </summary>
public class ILrdAssetIDTimeVector : IDisposable, IEnumerable<ILrdAssetIDTime>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDTimeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Other wrappers use this to pass this vector's pointer into native calls, as AddRange and the
  /// copy constructor do.
  /// </summary>
  internal static HandleRef getCPtr(ILrdAssetIDTimeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDTimeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // A zero handle means the wrapper is already disposed, so repeated calls do nothing beyond
      // suppressing finalization.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDTimeVector(swigCPtr);
        }
        // After this, any further call on the wrapper passes a zero pointer to the native side.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdAssetIDTimeVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // Items are added one native call at a time, each cast to ILrdAssetIDTime.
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
      // Called by the enumerator's constructor and on every MoveNext, so its value decides when
      // enumeration stops.
      return (int)size();
    }
  }

  IEnumerator<ILrdAssetIDTime> IEnumerable<ILrdAssetIDTime>.GetEnumerator() {
    return new ILrdAssetIDTimeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetIDTimeVectorEnumerator(this);
  }

  /// <summary>
  /// The explicit interface versions return the same enumerator type through the interfaces.
  /// </summary>
  public ILrdAssetIDTimeVectorEnumerator GetEnumerator() {
    return new ILrdAssetIDTimeVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdAssetIDTimeVector_Clear(swigCPtr);
  }

  public void Add(ILrdAssetIDTime x) {
    DaysCorePINVOKE.ILrdAssetIDTimeVector_Add(swigCPtr, ILrdAssetIDTime.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetIDTimeVector_size(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Creates an empty owned native vector. The ICollection constructor chains here before adding
  /// items.
  /// </summary>
  public ILrdAssetIDTimeVector() : this(DaysCorePINVOKE.new_ILrdAssetIDTimeVector__SWIG_0(), true) {
  }

  public ILrdAssetIDTimeVector(ILrdAssetIDTimeVector other) : this(DaysCorePINVOKE.new_ILrdAssetIDTimeVector__SWIG_1(ILrdAssetIDTimeVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdAssetIDTimeVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAssetIDTimeVector__SWIG_2(capacity), true) {
    // A native failure here is rethrown after the wrapper already holds an owned handle, so the
    // finalizer still deletes that vector when the object is collected.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private ILrdAssetIDTime getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDTimeVector_getitem(swigCPtr, index);
    // Ownership is true, so the caller's wrapper deletes this native element when it is disposed
    // or finalized.
    ILrdAssetIDTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdAssetIDTimeVector values) {
    DaysCorePINVOKE.ILrdAssetIDTimeVector_AddRange(swigCPtr, ILrdAssetIDTimeVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdAssetIDTimeVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdAssetIDTimeVectorEnumerator : IEnumerator<ILrdAssetIDTime>, IEnumerator {
    private ILrdAssetIDTimeVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdAssetIDTimeVectorEnumerator(ILrdAssetIDTimeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // The size is recorded here. An enumerator created over an empty vector returns false on its
      // first MoveNext, because -1+1 < 0 is false.
      currentSize = collectionRef.Count;
    }

    public ILrdAssetIDTime Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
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
      // Both conditions must hold: another element exists, and Count still equals the recorded
      // size. Growing or shrinking the vector ends the loop without an exception.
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
      if (collectionRef.Count != currentSize) {
        // Thrown only after the position fields are cleared.
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
