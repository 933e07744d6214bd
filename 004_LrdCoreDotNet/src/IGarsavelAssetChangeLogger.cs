using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native logger that tracks changes to a filtered, ordered list of assets between Start
/// and Stop.
/// </summary>
public class IGarsavelAssetChangeLogger : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal IGarsavelAssetChangeLogger(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelAssetChangeLogger obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelAssetChangeLogger() {
    Dispose();
  }

  public virtual void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnBase) {
            swigCMemOwnBase = false;
            DaysCorePINVOKE.delete_IGarsavelAssetChangeLogger(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
      }
  }

    /// <summary>
    /// The returned vector is owned by its wrapper, which deletes it on Dispose or finalization.
    /// </summary>
    public virtual IGarsavelAssetIDTimeVector Start(uint offset, uint limit, IGarsavelAssetCriteria pIGarsavelAssetCriteria, IGarsavelContentDB.AssetStateFilter filter, GarsavelAssetOrderSetting orderSetting) {
      // The enum arguments go to native code as int.
      IGarsavelAssetIDTimeVector ret = new IGarsavelAssetIDTimeVector(DaysCorePINVOKE.IGarsavelAssetChangeLogger_Start__SWIG_0(swigCPtr, offset, limit, IGarsavelAssetCriteria.getCPtr(pIGarsavelAssetCriteria), (int)filter, (int)orderSetting), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Each shorter overload calls its own native entry point, not the longer overload. Overriding
    /// one overload therefore leaves the others unchanged.
    /// </summary>
    public virtual IGarsavelAssetIDTimeVector Start(uint offset, uint limit, IGarsavelAssetCriteria pIGarsavelAssetCriteria, IGarsavelContentDB.AssetStateFilter filter) {
      IGarsavelAssetIDTimeVector ret = new IGarsavelAssetIDTimeVector(DaysCorePINVOKE.IGarsavelAssetChangeLogger_Start__SWIG_1(swigCPtr, offset, limit, IGarsavelAssetCriteria.getCPtr(pIGarsavelAssetCriteria), (int)filter), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public virtual IGarsavelAssetIDTimeVector Start(uint offset, uint limit, IGarsavelAssetCriteria pIGarsavelAssetCriteria) {
      IGarsavelAssetIDTimeVector ret = new IGarsavelAssetIDTimeVector(DaysCorePINVOKE.IGarsavelAssetChangeLogger_Start__SWIG_2(swigCPtr, offset, limit, IGarsavelAssetCriteria.getCPtr(pIGarsavelAssetCriteria)), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public virtual IGarsavelAssetIDTimeVector Start(uint offset, uint limit) {
      IGarsavelAssetIDTimeVector ret = new IGarsavelAssetIDTimeVector(DaysCorePINVOKE.IGarsavelAssetChangeLogger_Start__SWIG_3(swigCPtr, offset, limit), true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// A native exception raised while stopping is rethrown here as a managed one.
    /// </summary>
    public virtual void Stop() {
      DaysCorePINVOKE.IGarsavelAssetChangeLogger_Stop(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }

}
