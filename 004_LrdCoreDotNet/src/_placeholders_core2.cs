// PLACEHOLDER: replaced by core part 1 at merge
// Minimal shapes of core part 1's types (gaps/core.md §8, §9.A), only the members that core part 2's
// binding and stand-in use, and the three hooks into part 1's content-database stand-in.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class CoreTwoPlaceholder : IDisposable {
  private HandleRef swigCPtr;
  internal CoreTwoPlaceholder(IntPtr cPtr, bool cMemoryOwn) { swigCPtr = new HandleRef(this, cPtr); }
  internal CoreTwoPlaceholder() : this(DaysCorePINVOKE.Put(new object()), true) { }
  internal static HandleRef getCPtr(CoreTwoPlaceholder obj) { return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr; }
  public virtual void Dispose() { }
}

public class ILrdContentDB : CoreTwoPlaceholder { internal ILrdContentDB(IntPtr c, bool o) : base(c, o) { } }
public class ILrdContentDBInfo : CoreTwoPlaceholder { internal ILrdContentDBInfo(IntPtr c, bool o) : base(c, o) { } }
public class ILrdAsset : CoreTwoPlaceholder { public string GetURI() { return null; } }
public class ILrdAssetIDVector : CoreTwoPlaceholder { internal ILrdAssetIDVector(IntPtr c, bool o) : base(c, o) { } }
public class ILrdAlbumIDVector : CoreTwoPlaceholder { internal ILrdAlbumIDVector(IntPtr c, bool o) : base(c, o) { } }
public class LrdAssetChangeTypeVector : CoreTwoPlaceholder { internal LrdAssetChangeTypeVector(IntPtr c, bool o) : base(c, o) { } }
public class LrdAlbumChangeTypeVector : CoreTwoPlaceholder { internal LrdAlbumChangeTypeVector(IntPtr c, bool o) : base(c, o) { } }
public class ILrdAssetFileInfoVector : CoreTwoPlaceholder { internal ILrdAssetFileInfoVector(IntPtr c, bool o) : base(c, o) { } }
public class ILrdTagIDVector : CoreTwoPlaceholder { public ILrdTagIDVector(ILrdTagIDVector other) { } }
public class ILrdStringVector : CoreTwoPlaceholder, IEnumerable<string> {
  public IEnumerator<string> GetEnumerator() { yield break; }
  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
public class ILrdMediaAssetVector : CoreTwoPlaceholder {
  internal ILrdMediaAssetVector(IntPtr c, bool o) : base(c, o) { }
  public ILrdMediaAssetVector() { }
  public void Add(ILrdMediaAsset x) { }
}
public class CtsMetaDataIdVector : CoreTwoPlaceholder {
  internal CtsMetaDataIdVector(IntPtr c, bool o) : base(c, o) { }
  public CtsMetaDataIdVector() { }
  public void Add(CtsMetaDataId x) { }
}
public class CtsFraction : CoreTwoPlaceholder {
  internal CtsFraction(IntPtr c, bool o) : base(c, o) { }
  public CtsFraction() { }
  public int nNumerator { get; set; }
  public int nDenominator { get; set; }
}
public class SIZE : CoreTwoPlaceholder {
  internal SIZE(IntPtr c, bool o) : base(c, o) { }
  public SIZE() { }
  public int cx { get; set; }
  public int cy { get; set; }
}
public enum CtsField { }
public class shared_ref<T> : IDisposable {
  public T get;
  public static shared_ref<T> make_shared(T t) { return new shared_ref<T> { get = t }; }
  public void Dispose() { }
}

internal partial class DaysCorePINVOKE {
  /// <summary>Hook: a new handle of the content database kept for the file at path.</summary>
  internal static IntPtr OpenContentDB(string path) { return Put(new object()); }

  /// <summary>Hook: a new handle of the ILrdContentDBInfo (software name and version) of the database at path.</summary>
  internal static IntPtr OpenContentDBInfo(string path) { return Put(new object()); }

  /// <summary>Hook: a new handle of an ILrdAssetFileInfoVector whose items' GetPath() give these paths.</summary>
  internal static IntPtr NewAssetFileInfoVector(List<string> paths) { return Put(new object()); }
}
