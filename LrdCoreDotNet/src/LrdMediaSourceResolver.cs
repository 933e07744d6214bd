using System;
using System.Runtime.InteropServices;

/// <summary>
/// Finds the media sources at a URI: CreateSource gives the one source of a file (null when the
/// file is no media), CreateSources the sources found in a folder.
/// </summary>
public class LrdMediaSourceResolver {
  public static ILrdMediaAsset CreateSource(string uri, bool bSingleFile) {
    IntPtr cPtr = DaysCorePINVOKE.LrdMediaSourceResolver_CreateSource__SWIG_0(uri, bSingleFile);
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAsset CreateSource(string uri) {
    IntPtr cPtr = DaysCorePINVOKE.LrdMediaSourceResolver_CreateSource__SWIG_1(uri);
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAssetVector CreateSource(ILrdStringVector uris) {
    ILrdMediaAssetVector ret = new ILrdMediaAssetVector(DaysCorePINVOKE.LrdMediaSourceResolver_CreateSource__SWIG_2(ILrdStringVector.getCPtr(uris)), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAssetVector CreateSources(string uri) {
    ILrdMediaAssetVector ret = new ILrdMediaAssetVector(DaysCorePINVOKE.LrdMediaSourceResolver_CreateSources(uri), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
