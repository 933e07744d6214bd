/*
 * Wraps a native vector of device nodes with an indexer, a count, appending and an enumerator.
 * Reading an element fetches the native pointer and wraps it in a new node object on every read,
 * so each read gives a separate wrapper. The nested enumerator reads the native count before each
 * step, and appending during a foreach ends that loop early instead of letting it continue.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// std::vector of device nodes: the targets of a device command, the favourite folders, a node's child folders.
/// </summary>
public class ILrdMediaDeviceNodeVector : IDisposable, IEnumerable<ILrdMediaDeviceNode>, IEnumerable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaDeviceNodeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceNodeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceNodeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceNodeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaDeviceNode this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      // The native size is an unsigned value cast to int.
      return (int)size();
    }
  }

  IEnumerator<ILrdMediaDeviceNode> IEnumerable<ILrdMediaDeviceNode>.GetEnumerator() {
    return new ILrdMediaDeviceNodeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdMediaDeviceNodeVectorEnumerator(this);
  }

  /// <summary>
  /// A foreach over a variable of this type binds to this public method and gets the concrete
  /// enumerator. The two explicit implementations above serve callers that hold only the
  /// interfaces.
  /// </summary>
  public ILrdMediaDeviceNodeVectorEnumerator GetEnumerator() {
    return new ILrdMediaDeviceNodeVectorEnumerator(this);
  }

  public void Add(ILrdMediaDeviceNode x) {
    // A null node is passed as a zero pointer.
    DaysCorePINVOKE.ILrdMediaDeviceNodeVector_Add(swigCPtr, ILrdMediaDeviceNode.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdMediaDeviceNodeVector_size(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Creates an empty native vector that this wrapper owns and deletes on Dispose.
  /// </summary>
  public ILrdMediaDeviceNodeVector() : this(DaysCorePINVOKE.new_ILrdMediaDeviceNodeVector(), true) {
  }

  private ILrdMediaDeviceNode getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceNodeVector_getitem(swigCPtr, index);
    // The ownership argument is true and a new wrapper is made on each call, so two reads of the
    // same index give two distinct objects.
    ILrdMediaDeviceNode ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceNode(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Records Count when created and ends enumeration once Count differs.
  /// </summary>
  public sealed class ILrdMediaDeviceNodeVectorEnumerator : IEnumerator<ILrdMediaDeviceNode>, IEnumerator {
    private ILrdMediaDeviceNodeVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdMediaDeviceNodeVectorEnumerator(ILrdMediaDeviceNodeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // The snapshot is taken only here and is never refreshed later.
      currentSize = collectionRef.Count;
    }

    public ILrdMediaDeviceNode Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdMediaDeviceNode)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // It steps only if the next index exists and the count still equals the snapshot. Example:
      // with a snapshot of 3, one Add makes Count 4, so this returns false even at index 0.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // This goes through the indexer, so every step costs one native size call and one native
        // element call.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // Because currentSize is never refreshed, every Reset throws once the count has changed, and
      // a new enumerator is needed.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// This only clears the position. It disposes neither the vector nor the node last returned.
    /// </summary>
    public void Dispose() {
      currentIndex = -1;
      currentObject = null;
    }
  }
}
