/*
 * Presents a native vector of LrdImportLogID as a managed collection. The indexer fetches one
 * element from native code per access. A nested enumerator walks indexes 0 to Count-1 and stops if
 * Count changes. Add, AddRange, RemoveAt, Remove, Clear, Contains and IndexOf forward to native
 * vector operations, and the public constructors each create an owning native vector.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of LrdImportLogID.
/// </summary>
public class ILrdImportLogIDVector : IDisposable, IEnumerable<LrdImportLogID>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdImportLogIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLogIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLogIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLogIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdImportLogIDVector(ICollection c) : this() {
    // Chains to the parameterless constructor first, so the native vector exists before any Add.
    // Each element is cast to LrdImportLogID, so a collection holding another type throws
    // InvalidCastException part way through, after the earlier elements were already added.
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdImportLogID element in c) {
      this.Add(element);
    }
  }

  /// <summary>
  /// Each read builds a new owning LrdImportLogID wrapper. Two reads of the same index therefore
  /// give two distinct objects, and each should be disposed.
  /// </summary>
  public LrdImportLogID this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdImportLogID> IEnumerable<LrdImportLogID>.GetEnumerator() {
    return new ILrdImportLogIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdImportLogIDVectorEnumerator(this);
  }

  /// <summary>
  /// Returning the concrete enumerator type lets foreach on this class bind to it directly. The two
  /// interface versions return the same kind of object.
  /// </summary>
  public ILrdImportLogIDVectorEnumerator GetEnumerator() {
    return new ILrdImportLogIDVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdImportLogIDVector_Clear(swigCPtr);
  }

  /// <summary>
  /// x goes over as its native pointer, and a null x passes a zero pointer.
  /// </summary>
  public void Add(LrdImportLogID x) {
    DaysCorePINVOKE.ILrdImportLogIDVector_Add(swigCPtr, LrdImportLogID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdImportLogIDVector_size(swigCPtr);
    return ret;
  }

  public ILrdImportLogIDVector() : this(DaysCorePINVOKE.new_ILrdImportLogIDVector__SWIG_0(), true) {
  }

  public ILrdImportLogIDVector(ILrdImportLogIDVector other) : this(DaysCorePINVOKE.new_ILrdImportLogIDVector__SWIG_1(ILrdImportLogIDVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdImportLogIDVector(int capacity) : this(DaysCorePINVOKE.new_ILrdImportLogIDVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private LrdImportLogID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogIDVector_getitem(swigCPtr, index);
    LrdImportLogID ret = (cPtr == IntPtr.Zero) ? null : new LrdImportLogID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdImportLogIDVector values) {
    DaysCorePINVOKE.ILrdImportLogIDVector_AddRange(swigCPtr, ILrdImportLogIDVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdImportLogIDVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Contains(LrdImportLogID value) {
    bool ret = DaysCorePINVOKE.ILrdImportLogIDVector_Contains(swigCPtr, LrdImportLogID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public int IndexOf(LrdImportLogID value) {
    int ret = DaysCorePINVOKE.ILrdImportLogIDVector_IndexOf(swigCPtr, LrdImportLogID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Remove(LrdImportLogID value) {
    bool ret = DaysCorePINVOKE.ILrdImportLogIDVector_Remove(swigCPtr, LrdImportLogID.getCPtr(value));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdImportLogIDVectorEnumerator : IEnumerator<LrdImportLogID>, IEnumerator {
    private ILrdImportLogIDVector collectionRef;
    /// <summary>
    /// Is -1 before the first MoveNext, and again after Reset or Dispose.
    /// </summary>
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Records Count when the enumerator is made and is never refreshed, not even by Reset.
    /// </summary>
    private int currentSize;

    public ILrdImportLogIDVectorEnumerator(ILrdImportLogIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    /// <summary>
    /// After MoveNext has returned false, currentObject is null, so Current throws
    /// InvalidOperationException instead of giving the last item.
    /// </summary>
    public LrdImportLogID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdImportLogID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// Trace with 3 items: the first three calls set currentIndex to 0, 1 and 2 and return true,
    /// and the fourth finds 3 &lt; 3 false and returns false. If an Add raised Count to 4 after the
    /// first call, the next call sees 4 != 3 and returns false. Only Count is compared, so a Remove
    /// followed by an Add goes unnoticed.
    /// </summary>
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

    /// <summary>
    /// The fields are cleared before the check, so the enumerator is back at its start even when
    /// this throws. Because currentSize is kept, a changed collection leaves MoveNext returning
    /// false from then on.
    /// </summary>
    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Clears only the enumerator's own state; the vector is untouched.
    /// </summary>
    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
