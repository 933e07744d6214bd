/*
 * Exposes a native vector of LrdAssetID as a managed list with indexing, counting, enumeration and
 * editing. It adds value lookups through Contains, IndexOf and Remove. Every member forwards to
 * DaysCorePINVOKE with swigCPtr, so the lookups decide equality natively, not through managed
 * Equals. Errors raised natively are rethrown after each call that checks SWIGPendingException.
 * The nested enumerator walks indices 0 to Count-1 and stops early if Count changes.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of LrdAssetID.
/// </summary>
public class ILrdAssetIDVector : IDisposable, IEnumerable<LrdAssetID>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Deletion happens at most once per wrapper, because ownership is cleared first and the
          // handle is then zeroed.
          DaysCorePINVOKE.delete_ILrdAssetIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdAssetIDVector(ICollection c) : this() {
    // Throws before any element is added, though the empty owned native vector already exists.
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdAssetID element in c) {
      this.Add(element);
    }
  }

  public LrdAssetID this[int index]  {
    get {
      // Any range check on the index happens on the native side, through getitem.
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdAssetID> IEnumerable<LrdAssetID>.GetEnumerator() {
    return new ILrdAssetIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetIDVectorEnumerator(this);
  }

  public ILrdAssetIDVectorEnumerator GetEnumerator() {
    return new ILrdAssetIDVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdAssetIDVector_Clear(swigCPtr);
  }

  public void Add(LrdAssetID x) {
    // The element is passed by handle, and a null LrdAssetID becomes a zero pointer.
    DaysCorePINVOKE.ILrdAssetIDVector_Add(swigCPtr, LrdAssetID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetIDVector_size(swigCPtr);
    return ret;
  }

  public ILrdAssetIDVector() : this(DaysCorePINVOKE.new_ILrdAssetIDVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Copies through other's handle. The new wrapper owns the result whether or not other owns its
  /// own vector.
  /// </summary>
  public ILrdAssetIDVector(ILrdAssetIDVector other) : this(DaysCorePINVOKE.new_ILrdAssetIDVector__SWIG_1(ILrdAssetIDVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdAssetIDVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAssetIDVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private LrdAssetID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDVector_getitem(swigCPtr, index);
    // A zero pointer from the native side yields null. Otherwise each call returns a fresh owning
    // LrdAssetID.
    LrdAssetID ret = (cPtr == IntPtr.Zero) ? null : new LrdAssetID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdAssetIDVector values) {
    DaysCorePINVOKE.ILrdAssetIDVector_AddRange(swigCPtr, ILrdAssetIDVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdAssetIDVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Contains(LrdAssetID value) {
    // value is compared on the native side, and a null value passes a zero pointer.
    bool ret = DaysCorePINVOKE.ILrdAssetIDVector_Contains(swigCPtr, LrdAssetID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public int IndexOf(LrdAssetID value) {
    // The native result is returned as is, with no managed mapping applied.
    int ret = DaysCorePINVOKE.ILrdAssetIDVector_IndexOf(swigCPtr, LrdAssetID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Remove(LrdAssetID value) {
    // Returns the native result. A removal that changes Count also ends live enumerators at their
    // next step.
    bool ret = DaysCorePINVOKE.ILrdAssetIDVector_Remove(swigCPtr, LrdAssetID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdAssetIDVectorEnumerator : IEnumerator<LrdAssetID>, IEnumerator {
    private ILrdAssetIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdAssetIDVectorEnumerator(ILrdAssetIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // The enumerator compares the live Count to this recorded size on every step.
      currentSize = collectionRef.Count;
    }

    public LrdAssetID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // A null currentObject also results from an element whose native pointer was zero, since
        // getitem maps that to null.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdAssetID)currentObject;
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
      // On false, currentObject has already been cleared, so Current throws until a Reset.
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
      // Leaves currentSize alone, so the recorded size still refers to Count at creation.
      currentIndex = -1;
      currentObject = null;
    }
  }
}
