/*
 * Wraps a native vector of strings through a handle that the public constructors create and own.
 * Strings cross the boundary as managed string arguments and return values: Add, Contains, IndexOf
 * and Remove pass a string, and the indexer returns one. The nested enumerator reads through Count
 * and the indexer and stops once Count differs from the value it recorded. Dispose, called
 * directly or from the finalizer, deletes the native vector once if it is owned and then leaves a
 * zero handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of string.
/// </summary>
public class ILrdStringVector : IDisposable, IEnumerable<string>, IEnumerable {
  /// <summary>
  /// Native vector pointer; HandleRef keeps this wrapper from being collected during a native call
  /// that uses it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Tells Dispose whether the native vector belongs to this wrapper; only the internal constructor
  /// can set it to false.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStringVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStringVector obj) {
    // Null becomes a zero handle, which is what a copy or AddRange from a null vector sends to
    // native code.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStringVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The flag is reset before the delete and the handle zeroed after, so the finalizer after
        // an explicit Dispose finds nothing to free.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStringVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdStringVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // A non-string item throws InvalidCastException in the cast, and the items added before it
    // remain; null items reach Add as null.
    foreach (string element in c) {
      this.Add(element);
    }
  }

  public string this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<string> IEnumerable<string>.GetEnumerator() {
    return new ILrdStringVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdStringVectorEnumerator(this);
  }

  public ILrdStringVectorEnumerator GetEnumerator() {
    return new ILrdStringVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdStringVector_Clear(swigCPtr);
  }

  public void Add(string x) {
    DaysCorePINVOKE.ILrdStringVector_Add(swigCPtr, x);
    // Native errors recorded during Add are rethrown here as managed exceptions.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdStringVector_size(swigCPtr);
    return ret;
  }

  public ILrdStringVector() : this(DaysCorePINVOKE.new_ILrdStringVector__SWIG_0(), true) {
  }

  public ILrdStringVector(ILrdStringVector other) : this(DaysCorePINVOKE.new_ILrdStringVector__SWIG_1(ILrdStringVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdStringVector(int capacity) : this(DaysCorePINVOKE.new_ILrdStringVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private string getitem(int index) {
    // The string is returned by value, so there is no wrapper to dispose for each element.
    string ret = DaysCorePINVOKE.ILrdStringVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdStringVector values) {
    DaysCorePINVOKE.ILrdStringVector_AddRange(swigCPtr, ILrdStringVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdStringVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Contains(string value) {
    // Contains, IndexOf and Remove hand the string to native code, which does the comparison.
    bool ret = DaysCorePINVOKE.ILrdStringVector_Contains(swigCPtr, value);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public int IndexOf(string value) {
    int ret = DaysCorePINVOKE.ILrdStringVector_IndexOf(swigCPtr, value);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Remove(string value) {
    bool ret = DaysCorePINVOKE.ILrdStringVector_Remove(swigCPtr, value);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdStringVectorEnumerator : IEnumerator<string>, IEnumerator {
    private ILrdStringVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdStringVectorEnumerator(ILrdStringVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public string Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // Reached only when MoveNext has stopped without advancing, or when the element stored at
        // this index is a null string.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (string)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // With Count 4 the loop visits indexes 0 to 3, then 3+1 < 4 fails and it returns false; any
      // Add, Remove or Clear that changes Count stops it on the next call.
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
      // The position is already rewound when this throws.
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
