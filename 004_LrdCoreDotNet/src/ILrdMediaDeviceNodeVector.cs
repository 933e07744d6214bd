using System;
using System.Runtime.InteropServices;

/// <summary>
/// std::vector of device nodes, the targets of a device command.
/// </summary>
public class ILrdMediaDeviceNodeVector : IDisposable {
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

  public virtual void Add(ILrdMediaDeviceNode x) {
    DaysCorePINVOKE.ILrdMediaDeviceNodeVector_Add(swigCPtr, ILrdMediaDeviceNode.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public int Count {
    get {
      int ret = (int)DaysCorePINVOKE.ILrdMediaDeviceNodeVector_size(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public ILrdMediaDeviceNodeVector() : this(DaysCorePINVOKE.new_ILrdMediaDeviceNodeVector(), true) {
  }
}
