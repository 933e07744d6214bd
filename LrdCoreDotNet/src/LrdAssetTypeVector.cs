/*
 * Holds LrdAssetType values in a native vector behind a managed list API. Every element crosses as
 * its int value, so Image goes in as 2 and 2 comes back as Image. Calls forward to DaysCorePINVOKE
 * on the held pointer, and most rethrow a pending native exception afterwards. An owning proxy
 * frees the vector on Dispose or finalization, and the nested enumerator walks it by index.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Managed list over a native std::vector of LrdAssetType.
/// </summary>
public class LrdAssetTypeVector : IDisposable, IEnumerable<LrdAssetType>, IEnumerable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Cleared before the native delete, so the vector is freed at most once across Dispose calls and
  /// the finalizer.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdAssetTypeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAssetTypeVector obj) {
    // A null argument becomes a zero handle rather than throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAssetTypeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAssetTypeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Elements are added in enumeration order.
  /// </summary>
  public LrdAssetTypeVector(ICollection c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // Because foreach casts each element, an element that isn't an LrdAssetType throws
    // InvalidCastException midway.
    foreach (LrdAssetType element in c) {
      this.Add(element);
    }
  }

  public LrdAssetType this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdAssetType> IEnumerable<LrdAssetType>.GetEnumerator() {
    return new LrdAssetTypeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new LrdAssetTypeVectorEnumerator(this);
  }

  public LrdAssetTypeVectorEnumerator GetEnumerator() {
    return new LrdAssetTypeVectorEnumerator(this);
  }

  public void Clear() {
    DaysCorePINVOKE.LrdAssetTypeVector_Clear(swigCPtr);
  }

  public void Add(LrdAssetType x) {
    // (int)x maps Video, Image and AUDIO to 1, 2 and 3.
    DaysCorePINVOKE.LrdAssetTypeVector_Add(swigCPtr, (int)x);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.LrdAssetTypeVector_size(swigCPtr);
    return ret;
  }

  public LrdAssetTypeVector() : this(DaysCorePINVOKE.new_LrdAssetTypeVector__SWIG_0(), true) {
  }

  public LrdAssetTypeVector(LrdAssetTypeVector other) : this(DaysCorePINVOKE.new_LrdAssetTypeVector__SWIG_1(LrdAssetTypeVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public LrdAssetTypeVector(int capacity) : this(DaysCorePINVOKE.new_LrdAssetTypeVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private LrdAssetType getitem(int index) {
    // The cast accepts any native int, including values outside 1 to 3, since a C# enum can hold
    // any value of its base type.
    LrdAssetType ret = (LrdAssetType)DaysCorePINVOKE.LrdAssetTypeVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void AddRange(LrdAssetTypeVector values) {
    // values is passed through getCPtr, so a null argument reaches native code as a zero pointer.
    DaysCorePINVOKE.LrdAssetTypeVector_AddRange(swigCPtr, LrdAssetTypeVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.LrdAssetTypeVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class LrdAssetTypeVectorEnumerator : IEnumerator<LrdAssetType>, IEnumerator {
    private LrdAssetTypeVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public LrdAssetTypeVectorEnumerator(LrdAssetTypeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // Taken once; a RemoveAt and an Add between steps leave Count as it was, and the enumerator
      // carries on.
      currentSize = collectionRef.Count;
    }

    public LrdAssetType Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        // MoveNext stops the index at currentSize - 1, so once it returns false after a step, the
        // null currentObject is what triggers the exception below.
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdAssetType)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example with 4 elements: the calls move to 0 through 3, and the fifth returns false
      // because 4 < 4 fails. An Add after the second step makes size 5 differ from 4, so the next
      // call returns false.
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
      // Runs after the fields are reset, so a throw still leaves the enumerator before the first
      // element.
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
