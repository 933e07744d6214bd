/*
 * Exposes a native vector of size objects as a .NET list: every read, write and resize goes
 * through a DaysCorePINVOKE call on the held pointer, and after many calls a pending native
 * exception is rethrown on the managed side. Elements come back as SIZE wrappers, either owning
 * their memory or referring to memory they do not own. SIZEVectorEnumerator walks the vector by
 * index and stops when the element count changes.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

public class SIZEVector : IDisposable, IEnumerable<SIZE>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native vector; wrappers from GetRange and
  /// Repeat and the public constructors pass true.
  /// </summary>
  internal SIZEVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(SIZEVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~SIZEVector() {
    Dispose();
  }

  /// <summary>
  /// Runs under a lock; ownership is cleared before the native delete and the handle is zeroed, so
  /// a repeated call deletes nothing, and SuppressFinalize keeps the finalizer from running
  /// afterwards.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_SIZEVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Copies each element of c in order through Add; an element that is not a SIZE makes the foreach
  /// cast throw InvalidCastException.
  /// </summary>
  public SIZEVector(System.Collections.ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (SIZE element in c) {
      this.Add(element);
    }
  }

  public bool IsFixedSize {
    get {
      return false;
    }
  }

  public bool IsReadOnly {
    get {
      return false;
    }
  }

  /// <summary>
  /// Reading returns a wrapper that does not own its memory, so disposing it frees nothing; writing
  /// passes the value's handle to the native setter.
  /// </summary>
  public SIZE this[int index]  {
    get {
      return getitem(index);
    }
    set {
      setitem(index, value);
    }
  }

  public int Capacity {
    get {
      return (int)capacity();
    }
    // Shrinking below Count is refused: with 5 elements, setting 3 throws
    // ArgumentOutOfRangeException, while 10 asks the native vector to reserve room for 10.
    set {
      if (value < size())
        throw new ArgumentOutOfRangeException("Capacity");
      reserve((uint)value);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  public bool IsSynchronized {
    get {
      return false;
    }
  }

  public void CopyTo(SIZE[] array)
  {
    CopyTo(0, array, 0, this.Count);
  }

  public void CopyTo(SIZE[] array, int arrayIndex)
  {
    CopyTo(0, array, arrayIndex, this.Count);
  }

  /// <summary>
  /// Validates every argument before copying, then fills the slots with owning wrappers from
  /// getitemcopy: with Count 5, index 3 and count 3 the sum 6 exceeds 5 and throws
  /// ArgumentException.
  /// </summary>
  public void CopyTo(int index, SIZE[] array, int arrayIndex, int count)
  {
    if (array == null)
      throw new ArgumentNullException("array");
    if (index < 0)
      throw new ArgumentOutOfRangeException("index", "Value is less than zero");
    if (arrayIndex < 0)
      throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
    if (count < 0)
      throw new ArgumentOutOfRangeException("count", "Value is less than zero");
    if (array.Rank > 1)
      throw new ArgumentException("Multi dimensional array.", "array");
    if (index+count > this.Count || arrayIndex+count > array.Length)
      throw new ArgumentException("Number of elements to copy is too large.");
    for (int i=0; i<count; i++)
      array.SetValue(getitemcopy(index+i), arrayIndex+i);
  }

  System.Collections.Generic.IEnumerator<SIZE> System.Collections.Generic.IEnumerable<SIZE>.GetEnumerator() {
    return new SIZEVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new SIZEVectorEnumerator(this);
  }

  /// <summary>
  /// Returning the concrete enumerator type lets foreach use it directly; the two interface
  /// versions above return the same kind of object.
  /// </summary>
  public SIZEVectorEnumerator GetEnumerator() {
    return new SIZEVectorEnumerator(this);
  }
  
  public void Clear() {
    DaysCorePINVOKE.SIZEVector_Clear(swigCPtr);
  }

  public void Add(SIZE x) {
    DaysCorePINVOKE.SIZEVector_Add(swigCPtr, SIZE.getCPtr(x));
    // Rethrows any exception the native call left pending, so native errors surface as managed
    // exceptions right after the call.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.SIZEVector_size(swigCPtr);
    return ret;
  }

  private uint capacity() {
    uint ret = DaysCorePINVOKE.SIZEVector_capacity(swigCPtr);
    return ret;
  }

  private void reserve(uint n) {
    DaysCorePINVOKE.SIZEVector_reserve(swigCPtr, n);
  }

  public SIZEVector() : this(DaysCorePINVOKE.new_SIZEVector__SWIG_0(), true) {
  }

  public SIZEVector(SIZEVector other) : this(DaysCorePINVOKE.new_SIZEVector__SWIG_1(SIZEVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public SIZEVector(int capacity) : this(DaysCorePINVOKE.new_SIZEVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private SIZE getitemcopy(int index) {
    // This wrapper owns its memory and frees it on Dispose, unlike the one from getitem.
    SIZE ret = new SIZE(DaysCorePINVOKE.SIZEVector_getitemcopy(swigCPtr, index), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private SIZE getitem(int index) {
    SIZE ret = new SIZE(DaysCorePINVOKE.SIZEVector_getitem(swigCPtr, index), false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(int index, SIZE val) {
    DaysCorePINVOKE.SIZEVector_setitem(swigCPtr, index, SIZE.getCPtr(val));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddRange(SIZEVector values) {
    DaysCorePINVOKE.SIZEVector_AddRange(swigCPtr, SIZEVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public SIZEVector GetRange(int index, int count) {
    IntPtr cPtr = DaysCorePINVOKE.SIZEVector_GetRange(swigCPtr, index, count);
    // A zero pointer from the native side is returned as null instead of a wrapper; otherwise the
    // new vector owns its memory.
    SIZEVector ret = (cPtr == IntPtr.Zero) ? null : new SIZEVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Insert(int index, SIZE x) {
    DaysCorePINVOKE.SIZEVector_Insert(swigCPtr, index, SIZE.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void InsertRange(int index, SIZEVector values) {
    DaysCorePINVOKE.SIZEVector_InsertRange(swigCPtr, index, SIZEVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.SIZEVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveRange(int index, int count) {
    DaysCorePINVOKE.SIZEVector_RemoveRange(swigCPtr, index, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static SIZEVector Repeat(SIZE value, int count) {
    IntPtr cPtr = DaysCorePINVOKE.SIZEVector_Repeat(SIZE.getCPtr(value), count);
    SIZEVector ret = (cPtr == IntPtr.Zero) ? null : new SIZEVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Reverse() {
    DaysCorePINVOKE.SIZEVector_Reverse__SWIG_0(swigCPtr);
  }

  public void Reverse(int index, int count) {
    DaysCorePINVOKE.SIZEVector_Reverse__SWIG_1(swigCPtr, index, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetRange(int index, SIZEVector values) {
    DaysCorePINVOKE.SIZEVector_SetRange(swigCPtr, index, SIZEVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }


/// <summary>
/// Captures Count at creation and treats any later change in Count as a modification; replacing an
/// element without changing Count is not detected.
/// </summary>
public sealed class SIZEVectorEnumerator : System.Collections.Generic.IEnumerator<SIZE>, System.Collections.IEnumerator
{
  private SIZEVector collectionRef;
  private int currentIndex;
  private object currentObject;
  private int currentSize;

  public SIZEVectorEnumerator(SIZEVector collection) {
    collectionRef = collection;
    // -1 marks an enumeration not yet started; MoveNext advances to 0 first.
    currentIndex = -1;
    currentObject = null;
    currentSize = collectionRef.Count;
  }

  // Type-safe data accessor.
  public SIZE Current {
    get {
      if (currentIndex == -1)
        throw new InvalidOperationException("Enumeration not started.");
      if (currentIndex > currentSize - 1)
        throw new InvalidOperationException("Enumeration finished.");
      if (currentObject == null)
        throw new InvalidOperationException("Collection modified.");
      return (SIZE)currentObject;
    }
  }

  // Type-unsafe data accessor - required by IEnumerator.
  object System.Collections.IEnumerator.Current {
    get {
     return Current;
    }
  }

  // Returns false once the list is fully enumerated.
  public bool MoveNext() {
    int size = collectionRef.Count;
    // Moves only while the next index is in range and Count still equals the captured size: with 3
    // elements, a call at index 2 gives false, as does any call after an Add.
    bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
    if (moveOkay) {
      currentIndex++;
      // Each step fetches a fresh non-owning wrapper through the indexer.
      currentObject = collectionRef[currentIndex];
    } else {
      currentObject = null;
    }
    return moveOkay;
  }

  public void Reset() {
    currentIndex = -1;
    currentObject = null;
    // Reset clears the position first and then throws if Count changed since creation, so the
    // enumerator cannot be restarted on a modified vector.
    if (collectionRef.Count != currentSize) {
      throw new System.InvalidOperationException("Collection modified.");
    }
  }

  public void Dispose() {
    // Releases only the managed references; the vector itself is not disposed.
    currentIndex = -1;
    currentObject = null;
  }
}

}
