/*
 * Wraps a native progress listener that managed code can create and pass to
 * ILrdMediaCommand.Execute. The public constructor creates a native listener that this wrapper
 * owns. It then connects that listener to the wrapper through DaysCorePINVOKE.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Listens to an import log command while it runs.
/// </summary>
public class ILrdMediaCommandProgressListener : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaCommandProgressListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaCommandProgressListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaCommandProgressListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaCommandProgressListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaCommandProgressListener() : this(DaysCorePINVOKE.new_ILrdMediaCommandProgressListener(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // No delegates are passed here, so the connection carries no managed callbacks.
    DaysCorePINVOKE.ILrdMediaCommandProgressListener_director_connect(swigCPtr);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // GetMethod with the exact parameter types finds the most derived declaration. If that
    // declaration's type is a subclass of this class, a subclass overrides the method.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaCommandProgressListener));
    return hasDerivedMethod;
  }



}
