/*
 * Presents a native map from media assets to register results as an enumerable of key-value pairs.
 * The size and each entry are read by position through DaysCorePINVOKE.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

/// <summary>
/// std::map of the media assets a command registered to their results.
/// </summary>
public class ILrdRegisterResultsMap : IDisposable, IEnumerable<KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdRegisterResultsMap(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterResultsMap obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterResultsMap() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRegisterResultsMap(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public int Count {
    get {
      int ret = (int)DaysCorePINVOKE.ILrdRegisterResultsMap_size(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public IEnumerator<KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>> GetEnumerator() {
    // The count is read once before the loop, so the number of pairs yielded is fixed when
    // enumeration starts.
    int count = Count;
    for (int i = 0; i < count; i++) {
      // The key and value at position i are fetched separately and both wrapped as owned, so every
      // enumeration creates new wrapper objects that the caller must dispose.
      ILrdMediaAsset key = new ILrdMediaAsset(DaysCorePINVOKE.ILrdRegisterResultsMap_getkey(swigCPtr, i), true);
      ILrdRegisterResult value = new ILrdRegisterResult(DaysCorePINVOKE.ILrdRegisterResultsMap_getvalue(swigCPtr, i), true);
      // One pending-exception check after both fetches covers the pair before it is yielded.
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      yield return new KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>(key, value);
    }
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }
}
