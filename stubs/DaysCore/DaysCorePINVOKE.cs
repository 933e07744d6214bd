// Stand-in for the native core library (DaysCore) that the SWIG binding in LrdCoreDotNet calls.
// The real library is a native DLL that can't be had here; this class keeps managed objects behind the
// handles that the proxies hold and does plain work: an in-memory content database, this machine's drives
// and folders as devices, file copy and register, a player that keeps its state, blank pictures.
// The licence check always refuses. Its parts, one file per area, are partial pieces of this class.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  // The objects behind the handles: a handle is a key into this table, never a real pointer.
  static readonly Dictionary<long, object> objects = new Dictionary<long, object>();
  static long lastHandle;

  /// <summary>Keeps an object and gives the handle that a proxy holds; null gives IntPtr.Zero.</summary>
  internal static IntPtr Put(object o) {
    if (o == null) return IntPtr.Zero;
    lock (objects) {
      lastHandle++;
      objects[lastHandle] = o;
      return new IntPtr(lastHandle);
    }
  }

  /// <summary>The object behind a handle, or null for IntPtr.Zero or a deleted handle.</summary>
  internal static T Get<T>(IntPtr handle) where T : class {
    if (handle == IntPtr.Zero) return null;
    lock (objects) {
      object o;
      objects.TryGetValue(handle.ToInt64(), out o);
      return o as T;
    }
  }

  internal static T Get<T>(HandleRef handle) where T : class {
    return Get<T>(handle.Handle);
  }

  /// <summary>Forgets the object behind a handle (the proxy's delete_X).</summary>
  internal static void Delete(HandleRef handle) {
    lock (objects) {
      objects.Remove(handle.Handle.ToInt64());
    }
  }

  /// <summary>Runs a call of the core and keeps its failure as the pending exception, as native code does.</summary>
  internal static T Call<T>(Func<T> call) {
    try {
      return call();
    } catch (Exception e) {
      SWIGPendingException.Set(e);
      return default(T);
    }
  }

  internal static void Call(Action call) {
    Call<object>(() => { call(); return null; });
  }

  /// <summary>The core's error, carried as the HRESULT of an ILrdCoreException.</summary>
  internal static ILrdCoreException Error(int hr, string message) {
    return new ILrdCoreException(hr, message);
  }

  /// <summary>An error that a core call records on its thread, rethrown by the proxy right after the call.</summary>
  public class SWIGPendingException {
    [ThreadStatic]
    private static Exception pendingException;

    public static bool Pending {
      get { return pendingException != null; }
    }

    public static void Set(Exception e) {
      if (pendingException == null) pendingException = e;
    }

    public static Exception Retrieve() {
      Exception e = pendingException;
      pendingException = null;
      return e;
    }
  }
}
