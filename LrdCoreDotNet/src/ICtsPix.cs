/*
 * Wraps a native picture and reads its width, height, fourcc, buffer pointer, buffer size and
 * stride. ToBitmapSource takes a raw pointer, wraps it with ownership and maps the fourcc to a WPF
 * pixel format. It builds a BitmapSource at 96 dpi from the native buffer, and the using block
 * then releases the native picture.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A picture made by the core: its size, pixel format (fourcc) and buffer. ToBitmapSource turns
/// one into a WPF BitmapSource, as ILrdMediaPlayer.GetCurrentPix does.
/// </summary>
public class ICtsPix : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ICtsPix(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ICtsPix obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ICtsPix() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ICtsPix(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual uint GetWidth() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetWidth(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetHeight() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetHeight(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetCompression() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetCompression(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Raw pointer, handed back as is; GetImageBufferSize gives its length in bytes.
  /// </summary>
  public virtual IntPtr GetImageBuffer() {
    IntPtr ret = DaysCorePINVOKE.ICtsPix_GetImageBuffer(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetImageBufferSize() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetImageBufferSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetImageStride() {
    int ret = DaysCorePINVOKE.ICtsPix_GetImageStride(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A zero pointer gives null. Any other pointer is taken over and released before the method
  /// ends, even when an unsupported fourcc makes it throw.
  /// </summary>
  internal static System.Windows.Media.Imaging.BitmapSource ToBitmapSource(IntPtr pix) {
    if (pix == IntPtr.Zero)
      return null;
    using (var p = new ICtsPix(pix, true)) {
      System.Windows.Media.PixelFormat pf;
      uint fourCC = p.GetCompression();
      if (fourCC == 0x33524742) // '3RGB' 3 byte per pixels
        pf = System.Windows.Media.PixelFormats.Bgr24;
      else if (fourCC == 0x58524742) // 'XRGB' 4 byte per pixels
        pf = System.Windows.Media.PixelFormats.Bgr32;
      else if (fourCC == 0x41524742) // 'ARGB' 4 byte per pixels
        pf = System.Windows.Media.PixelFormats.Bgra32;
      else
        throw new InvalidOperationException("Unsupported pix fourcc.");
      // Width and height are cast from uint to int, and the native stride is passed unchanged, so
      // row padding in the buffer is respected; these formats need no palette.
      return System.Windows.Media.Imaging.BitmapSource.Create((int)p.GetWidth(), (int)p.GetHeight(), 96, 96, pf, null,
        p.GetImageBuffer(), (int)p.GetImageBufferSize(), p.GetImageStride());
    }
  }
}
