/*
 * Wraps a native asset change logger that returns a window of asset ID and time entries and can be
 * stopped. Only an internal constructor exists, so instances come from an existing native pointer
 * with ownership decided by the caller. The Start overloads take progressively fewer arguments and
 * call separate native entry points. Any argument left out is handled on the native side.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetChangeLogger : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose deletes the native logger. It is reset to false before that delete
  /// runs.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdAssetChangeLogger(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetChangeLogger obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetChangeLogger() {
    Dispose();
  }

  public virtual void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnBase) {
            swigCMemOwnBase = false;
            DaysCorePINVOKE.delete_ILrdAssetChangeLogger(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
      }
  }

    /// <summary>
    /// Both enums are passed as ints. The result is wrapped with ownership true, so the returned
    /// vector is the caller's to dispose.
    /// </summary>
    public virtual ILrdAssetIDTimeVector Start(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter, Days.LrdConstant.LrdAssetOrderSetting orderSetting) {
      ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdAssetChangeLogger_Start__SWIG_0(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter, (int)orderSetting), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Omits orderSetting but otherwise matches the five-argument overload, including the ownership
    /// of the returned vector.
    /// </summary>
    public virtual ILrdAssetIDTimeVector Start(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
      ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdAssetChangeLogger_Start__SWIG_1(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// A null criteria is sent as a zero pointer through getCPtr.
    /// </summary>
    public virtual ILrdAssetIDTimeVector Start(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria) {
      ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdAssetChangeLogger_Start__SWIG_2(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Only offset and limit are passed, for example offset 20 and limit 10.
    /// </summary>
    public virtual ILrdAssetIDTimeVector Start(uint offset, uint limit) {
      ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdAssetChangeLogger_Start__SWIG_3(swigCPtr, offset, limit), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Any exception raised natively during Stop is rethrown here after the call returns.
    /// </summary>
    public virtual void Stop() {
      DaysCorePINVOKE.ILrdAssetChangeLogger_Stop(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

}
