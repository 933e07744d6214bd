/*
 * Wraps a native fraction through DaysCorePINVOKE; numerator and denominator are read and written
 * directly in native memory. An instance either owns its native object, which Dispose or the
 * finalizer then deletes once, or only borrows it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A rational number (frame rate, position): numerator over denominator.
/// </summary>
public class CtsFraction : IDisposable {
  /// <summary>
  /// Native handle; zeroed by Dispose, after which getCPtr hands out this zero handle.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsFraction(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsFraction obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsFraction() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Cleared before the delete call, so a second Dispose or the finalizer cannot free the
          // object again.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsFraction(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Allocates a new native fraction that this wrapper owns.
  /// </summary>
  public CtsFraction() : this(DaysCorePINVOKE.new_CtsFraction(), true) {
  }

  /// <summary>
  /// Each get and set crosses to native code; nothing is cached on the managed side.
  /// </summary>
  public int nNumerator {
    set {
      DaysCorePINVOKE.CtsFraction_nNumerator_set(swigCPtr, value);
    }
    get {
      int ret = DaysCorePINVOKE.CtsFraction_nNumerator_get(swigCPtr);
      return ret;
    }
  }

  public int nDenominator {
    set {
      DaysCorePINVOKE.CtsFraction_nDenominator_set(swigCPtr, value);
    }
    get {
      int ret = DaysCorePINVOKE.CtsFraction_nDenominator_get(swigCPtr);
      return ret;
    }
  }

}
