/*
 * Wraps a native vector of media devices with a count, an indexer and an enumerator. Unlike the
 * node vector it has no Add method and no public constructor, so only code in this assembly can
 * create one, from an existing native pointer. Each element read wraps the native pointer in a new
 * ILrdMediaDevice, and the nested enumerator stops as soon as the native count no longer equals
 * the count it recorded.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The devices that the media device manager lists.
/// </summary>
public class ILrdMediaDeviceVector : IDisposable, IEnumerable<ILrdMediaDevice>, IEnumerable {
  private HandleRef swigCPtr;
  /// <summary>
  /// A protected ownership flag. An instance made with it false never deletes the native vector.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdMediaDeviceVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaDevice this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      // The unsigned native size is cast to int.
      return (int)size();
    }
  }

  IEnumerator<ILrdMediaDevice> IEnumerable<ILrdMediaDevice>.GetEnumerator() {
    return new ILrdMediaDeviceVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdMediaDeviceVectorEnumerator(this);
  }

  /// <summary>
  /// A foreach over a variable of this type uses this public method and gets the concrete
  /// enumerator.
  /// </summary>
  public ILrdMediaDeviceVectorEnumerator GetEnumerator() {
    return new ILrdMediaDeviceVectorEnumerator(this);
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdMediaDeviceVector_size(swigCPtr);
    return ret;
  }

  private ILrdMediaDevice getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceVector_getitem(swigCPtr, index);
    // A zero pointer gives null. Otherwise every read makes a new device wrapper with ownership
    // set to true.
    ILrdMediaDevice ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDevice(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdMediaDeviceVectorEnumerator : IEnumerator<ILrdMediaDevice>, IEnumerator {
    private ILrdMediaDeviceVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdMediaDeviceVectorEnumerator(ILrdMediaDeviceVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // The count is read only here and is used as the snapshot for every later check.
      currentSize = collectionRef.Count;
    }

    public ILrdMediaDevice Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdMediaDevice)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example: with 2 devices and a snapshot of 2, the steps go to index 0 and then index 1, and
      // the third call fails because 2 < 2 is false.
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
      // The snapshot is never refreshed, so after a change every Reset throws.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// This only clears the position and leaves the vector untouched.
    /// </summary>
    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
