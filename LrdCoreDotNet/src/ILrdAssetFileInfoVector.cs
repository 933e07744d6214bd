/*
 * Wraps a native vector of ILrdAssetFileInfo behind a handle and exposes it as an indexed,
 * countable, enumerable list with Add, AddRange, RemoveAt and Clear. Every operation is a
 * DaysCorePINVOKE call on swigCPtr. Where shown, the call is followed by a check that rethrows any
 * exception the native side left pending. The nested enumerator reads Count and the indexer on
 * each step, so it sees the live native contents. The handle stays valid until Dispose, which
 * deletes the native vector only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of ILrdAssetFileInfo.
/// </summary>
public class ILrdAssetFileInfoVector : IDisposable, IEnumerable<ILrdAssetFileInfo>, IEnumerable {
  /// <summary>
  /// The HandleRef names this wrapper as the handle's owner, which keeps it reachable during each
  /// native call so the finalizer cannot delete the vector mid-call. Dispose sets the pointer to
  /// zero.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native vector. The public constructors pass true, and the
  /// internal one takes the caller's choice.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAssetFileInfoVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetFileInfoVector obj) {
    // A null wrapper becomes a zero pointer, so native calls taking another vector or element
    // receive a null pointer instead of failing here with a NullReferenceException.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetFileInfoVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before the delete call, so a second Dispose, whether from the
          // finalizer or another thread waiting on the lock, skips the delete.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetFileInfoVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public ILrdAssetFileInfoVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // Each item is cast to ILrdAssetFileInfo. An item of another type throws InvalidCastException,
    // and the items before it stay added.
    foreach (ILrdAssetFileInfo element in c) {
      this.Add(element);
    }
  }

  public ILrdAssetFileInfo this[int index]  {
    get {
      // Every read creates a new wrapper, so two reads of one index give two distinct objects.
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdAssetFileInfo> IEnumerable<ILrdAssetFileInfo>.GetEnumerator() {
    return new ILrdAssetFileInfoVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetFileInfoVectorEnumerator(this);
  }

  /// <summary>
  /// foreach binds to this public method and gets the concrete enumerator type instead of the
  /// interface.
  /// </summary>
  public ILrdAssetFileInfoVectorEnumerator GetEnumerator() {
    return new ILrdAssetFileInfoVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdAssetFileInfoVector_Clear(swigCPtr);
  }

  public void Add(ILrdAssetFileInfo x) {
    DaysCorePINVOKE.ILrdAssetFileInfoVector_Add(swigCPtr, ILrdAssetFileInfo.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetFileInfoVector_size(swigCPtr);
    return ret;
  }

  public ILrdAssetFileInfoVector() : this(DaysCorePINVOKE.new_ILrdAssetFileInfoVector__SWIG_0(), true) {
  }

  public ILrdAssetFileInfoVector(ILrdAssetFileInfoVector other) : this(DaysCorePINVOKE.new_ILrdAssetFileInfoVector__SWIG_1(ILrdAssetFileInfoVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdAssetFileInfoVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAssetFileInfoVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private ILrdAssetFileInfo getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetFileInfoVector_getitem(swigCPtr, index);
    // The wrapper is created as owner, so disposing or finalizing it deletes the native object it
    // points to. A zero pointer gives null.
    ILrdAssetFileInfo ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetFileInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(ILrdAssetFileInfoVector values) {
    DaysCorePINVOKE.ILrdAssetFileInfoVector_AddRange(swigCPtr, ILrdAssetFileInfoVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdAssetFileInfoVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdAssetFileInfoVectorEnumerator : IEnumerator<ILrdAssetFileInfo>, IEnumerator {
    private ILrdAssetFileInfoVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdAssetFileInfoVectorEnumerator(ILrdAssetFileInfoVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public ILrdAssetFileInfo Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdAssetFileInfo)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example: an enumerator created over 3 elements has currentSize 3. If Add makes Count 4
      // before the next call, size differs and enumeration ends with false instead of throwing.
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
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
