// Stand-in for the core's media layer (ILrdMedia, ILrdMediaAsset, ILrdMediaSource, LrdMediaSourceResolver,
// ICtsVideoInfo, ICtsAudioInfo, ICtsPix, CtsMetaData, CtsProcessTargetField, LrdAssetRegistrarMetadata and
// the vectors ILrdMediaAssetVector, CtsMetaDataIdVector): a plain renderer that decodes nothing. A media is
// a file opened by its path (a URI or a path); its size and dates come from the file system, a still's
// pixel size from its JPEG, PNG, GIF, BMP or TIFF header (camera raw files are TIFF), a QuickTime/MP4
// movie's length and frame size from its 'mvhd' and 'tkhd' boxes, a WAV file's format from its 'fmt ' and
// 'data' chunks. Video is counted at a fixed 30 frames per second. Every picture is a
// blank (black) image that fits the asked size with the media's aspect; audio has no picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal partial class DaysCorePINVOKE {

  internal enum MediaKind { Still, Video, Audio }

  /// <summary>A media file behind the ILrdMedia, ILrdMediaAsset, ILrdMediaSource, ICtsVideoInfo and
  /// ICtsAudioInfo handles (one object, several handles). Register and copy read it: Path, Kind, Size, dates.</summary>
  internal class Media {
    public const int FrameRate = 30;
    public string Path;
    public MediaKind Kind;
    public long Size;
    public DateTime Created, Modified;
    public int Width, Height;       // pixel size of a still, frame size of a movie; 0 when unknown
    public int TotalFrames;         // length of a movie at FrameRate; a still is one frame
    public uint Channels, SamplesPerSec;
    public long TotalSamples;
    public double[] Gps;            // the asset's stored location (latitude, longitude), null when it has none
    public Fraction Rate;           // a still sequence's frame rate (its asset's), null for a file of its own
    public string Uri { get { return new System.Uri(Path).AbsoluteUri; } }
  }

  internal class MetaItem { public int Id, Type; public string Name = ""; public object Value; }
  internal class ContentAccess { public Media Media; }
  internal class ProcessTargetField { public uint Index, Count; }
  internal class RegistrarMetadata { public int Rating; public Vec Tags; }

  /// <summary>A blank picture: a zeroed 'XRGB' buffer, pinned while the handle lives.</summary>
  internal class Pix {
    public int Width, Height;
    public byte[] Data;
    public GCHandle Pin;
  }

  static readonly string[] stillExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".arw", ".cr2", ".nef" };
  static readonly string[] movieExtensions = { ".mp4", ".mov", ".m4v", ".3gp" };
  static readonly string[] videoExtensions = { ".mts", ".m2ts", ".avi", ".wmv", ".mpg", ".mpeg", ".mxf" };
  static readonly string[] audioExtensions = { ".wav", ".mp3", ".m4a", ".aac", ".wma", ".aif", ".aiff" };

  /// <summary>The local path of a file URI; anything else is taken as a path already.</summary>
  internal static string MediaPath(string uri) {
    Uri u;
    return (System.Uri.TryCreate(uri, UriKind.Absolute, out u) && u.IsFile) ? u.LocalPath : uri;
  }

  static bool Has(string[] extensions, string ext) { return Array.IndexOf(extensions, ext) >= 0; }

  /// <summary>Opens the media file at path; null when it is missing or no media this core knows.</summary>
  internal static Media OpenMedia(string path) {
    if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
    string ext = System.IO.Path.GetExtension(path).ToLowerInvariant();
    var m = new Media { Path = path };
    if (Has(stillExtensions, ext)) m.Kind = MediaKind.Still;
    else if (Has(movieExtensions, ext) || Has(videoExtensions, ext)) m.Kind = MediaKind.Video;
    else if (Has(audioExtensions, ext)) m.Kind = MediaKind.Audio;
    else return null;
    var fi = new System.IO.FileInfo(path);
    m.Size = fi.Length;
    m.Created = fi.CreationTime;
    m.Modified = fi.LastWriteTime;
    try {
      if (m.Kind == MediaKind.Still) {
        ReadStill(m);
      } else if (Has(movieExtensions, ext)) {
        ReadMovie(m);
      } else if (ext == ".wav") {
        ReadWave(m);
      }
    } catch (Exception) {
      // A header that can't be read leaves the sizes unknown, as for formats read by no one here.
    }
    return m;
  }

  static long BE(byte[] b, int pos, int n) {
    long v = 0;
    for (int i = 0; i < n; i++) v = (v << 8) | b[pos + i];
    return v;
  }

  static int LE(byte[] b, int pos, int n) { int v = 0; for (int i = n - 1; i >= 0; i--) v = (v << 8) | b[pos + i]; return v; }

  static void ReadStill(Media m) {
    m.TotalFrames = 1;
    using (var s = File.OpenRead(m.Path)) {
      var b = new byte[26];
      if (s.Read(b, 0, b.Length) < b.Length) return;
      if (b[0] == 0x89 && b[1] == 'P') { m.Width = (int)BE(b, 16, 4); m.Height = (int)BE(b, 20, 4); }
      else if (b[0] == 'G' && b[1] == 'I') { m.Width = LE(b, 6, 2); m.Height = LE(b, 8, 2); }
      else if (b[0] == 'B' && b[1] == 'M') { m.Width = LE(b, 18, 4); m.Height = Math.Abs(LE(b, 22, 4)); }
      else if (b[0] == 0xFF && b[1] == 0xD8) ReadJpeg(m, s);
      else if ((b[0] == 'I' && b[1] == 'I') || (b[0] == 'M' && b[1] == 'M')) ReadTiff(m, s, b[0] == 'I');
    }
  }

  static void ReadJpeg(Media m, Stream s) {
    var b = new byte[9];
    s.Position = 2;
    while (s.Read(b, 0, 4) == 4 && b[0] == 0xFF) {
      int marker = b[1], length = (int)BE(b, 2, 2);
      // Start of frame (C0-CF but C4, C8, CC): precision, then height and width.
      if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
        if (s.Read(b, 0, 5) < 5) return;
        m.Height = (int)BE(b, 1, 2);
        m.Width = (int)BE(b, 3, 2);
        return;
      }
      s.Position += length - 2;
    }
  }

  static void ReadTiff(Media m, Stream s, bool little) {
    Func<byte[], int, int, long> read = (x, pos, n) => little ? LE(x, pos, n) : BE(x, pos, n);
    var b = new byte[12];
    s.Position = 4;
    s.Read(b, 0, 4);
    s.Position = read(b, 0, 4);
    s.Read(b, 0, 2);
    for (long count = read(b, 0, 2); count > 0 && s.Read(b, 0, 12) == 12; count--) {
      int tag = (int)read(b, 0, 2);
      long value = (read(b, 2, 2) == 3) ? read(b, 8, 2) : read(b, 8, 4); // SHORT or LONG
      if (tag == 256) m.Width = (int)value;
      else if (tag == 257) m.Height = (int)value;
    }
  }

  static void ReadMovie(Media m) {
    using (var s = File.OpenRead(m.Path)) {
      var head = new byte[16];
      while (s.Position + 8 <= s.Length) {
        long start = s.Position;
        s.Read(head, 0, 8);
        long size = BE(head, 0, 4);
        string type = Encoding.ASCII.GetString(head, 4, 4);
        if (size == 1) { s.Read(head, 8, 8); size = BE(head, 8, 8); }
        else if (size == 0) size = s.Length - start;
        if (size < 8) return;
        if (type == "moov") {
          var box = new byte[size - (s.Position - start)];
          s.Read(box, 0, box.Length);
          ReadBoxes(m, box, 0, box.Length);
          return;
        }
        s.Position = start + size;
      }
    }
  }

  static void ReadBoxes(Media m, byte[] b, int pos, int end) {
    while (pos + 8 <= end) {
      int size = (int)BE(b, pos, 4);
      string type = Encoding.ASCII.GetString(b, pos + 4, 4);
      if (size < 8 || pos + size > end) return;
      if (type == "trak") {
        ReadBoxes(m, b, pos + 8, pos + size);
      } else if (type == "mvhd") {
        bool v1 = b[pos + 8] == 1;
        int o = pos + 12 + (v1 ? 16 : 8);
        long scale = BE(b, o, 4), duration = BE(b, o + 4, v1 ? 8 : 4);
        if (scale > 0) m.TotalFrames = (int)(duration * Media.FrameRate / scale);
      } else if (type == "tkhd" && m.Width == 0) {
        // The track's width and height are the last two 16.16 fixed-point numbers of the box.
        m.Width = (int)(BE(b, pos + size - 8, 4) >> 16);
        m.Height = (int)(BE(b, pos + size - 4, 4) >> 16);
      }
      pos += size;
    }
  }

  static void ReadWave(Media m) {
    byte[] b = File.ReadAllBytes(m.Path);
    int blockAlign = 0;
    for (int pos = 12; pos + 8 <= b.Length; ) {
      string id = Encoding.ASCII.GetString(b, pos, 4);
      int size = BitConverter.ToInt32(b, pos + 4);
      if (id == "fmt ") {
        m.Channels = BitConverter.ToUInt16(b, pos + 10);
        m.SamplesPerSec = BitConverter.ToUInt32(b, pos + 12);
        blockAlign = BitConverter.ToUInt16(b, pos + 20);
      } else if (id == "data" && blockAlign > 0) {
        m.TotalSamples = size / blockAlign;
      }
      pos += 8 + size + (size & 1);
    }
  }

  /// <summary>A blank picture fitting width x height with the media's aspect (all of it when the size is unknown).</summary>
  static IntPtr NewPix(Media m, int width, int height) {
    if (m != null && m.Kind == MediaKind.Audio) return IntPtr.Zero;
    if (m != null && m.Width > 0 && m.Height > 0) {
      double scale = Math.Min((double)width / m.Width, (double)height / m.Height);
      width = Math.Max(1, (int)(m.Width * scale));
      height = Math.Max(1, (int)(m.Height * scale));
    }
    if (width <= 0 || height <= 0) return IntPtr.Zero;
    var p = new Pix { Width = width, Height = height, Data = new byte[width * height * 4] };
    p.Pin = GCHandle.Alloc(p.Data, GCHandleType.Pinned);
    return Put(p);
  }

  static IntPtr NewFraction(int numerator, int denominator) { return Put(new Fraction { num = numerator, den = denominator }); }
  static IntPtr NewSize(int cx, int cy) { return Put(new Size { cx = cx, cy = cy }); }

  static Media M(HandleRef h) { return Get<Media>(h); }
  static IntPtr Video(Media m) { return (m.Kind != MediaKind.Audio) ? Put(m) : IntPtr.Zero; } // a still is a picture without a rate
  static IntPtr Audio(Media m) { return (m.Channels > 0) ? Put(m) : IntPtr.Zero; }

  // DaysCore.CreateMedia: the media of an asset's file, as the asset has changed it. A still turned a quarter
  // (RotateLeft) is a picture of swapped sides, so its thumbnail and preview come out turned; the asset's location
  // is the latitude array the property pane reads its latitude and longitude from; a still sequence plays as a
  // movie of its stills, one frame each, at the rate set on the sequence.
  static IntPtr CreateMediaOfAsset(HandleRef asset) {
    return Call(() => {
      Asset a = Get<Asset>(asset);
      Media m = OpenMedia(MediaPath(a.GetURI()));
      if (m != null) {
        if (a.rotation % 180 != 0) { int w = m.Width; m.Width = m.Height; m.Height = w; }
        if (a.gps) m.Gps = new double[] { a.latitude, a.longitude, 0 };
        if (a.clip == LrdClipType.ClipType_Still_Sequence) { m.Kind = MediaKind.Video; m.TotalFrames = a.stills.Count; m.Rate = a.GetFrameRate(); }
      }
      return Put(m);
    });
  }
  internal static IntPtr CreateMedia__SWIG_0(HandleRef asset, HandleRef tm, HandleRef settings) { return CreateMediaOfAsset(asset); }
  internal static IntPtr CreateMedia__SWIG_1(HandleRef asset, HandleRef tm) { return CreateMediaOfAsset(asset); }
  internal static IntPtr CreateMedia__SWIG_2(HandleRef asset) { return CreateMediaOfAsset(asset); }

  // LrdMediaSourceResolver. Every source here is one media file, so bSingleFile changes nothing.
  internal static IntPtr LrdMediaSourceResolver_CreateSource__SWIG_0(string uri, bool bSingleFile) { return LrdMediaSourceResolver_CreateSource__SWIG_1(uri); }
  internal static IntPtr LrdMediaSourceResolver_CreateSource__SWIG_1(string uri) { return Call(() => Put(OpenMedia(MediaPath(uri)))); }
  internal static IntPtr LrdMediaSourceResolver_CreateSource__SWIG_2(HandleRef uris) {
    var media = new List<Media>();
    foreach (string uri in Get<Vec>(uris)) {
      Media m = OpenMedia(MediaPath(uri));
      if (m != null) media.Add(m);
    }
    return Put(new Vec(media));
  }
  internal static IntPtr LrdMediaSourceResolver_CreateSources(string uri) {
    var media = new List<Media>();
    foreach (string file in MediaFiles(MediaPath(uri), false)) {
      Media m = OpenMedia(file);
      if (m != null) media.Add(m);
    }
    return Put(new Vec(media));
  }

  // ILrdMediaAssetVector and CtsMetaDataIdVector: vectors as in ContentDB.PINVOKE.cs
  internal static void delete_ILrdMediaAssetVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdMediaAssetVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdMediaAssetVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdMediaAssetVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdMediaAssetVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdMediaAssetVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdMediaAssetVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdMediaAssetVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdMediaAssetVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdMediaAssetVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  // ILrdMediaVector: the media a copy executer copies.
  internal static IntPtr new_ILrdMediaVector() { return Put(new Vec()); }
  internal static void delete_ILrdMediaVector(HandleRef h) { Delete(h); }
  internal static void ILrdMediaVector_Add(HandleRef self, HandleRef x) { Call(() => Get<Vec>(self).Add(Get<object>(x))); }
  internal static uint ILrdMediaVector_size(HandleRef self) { return (uint)Get<Vec>(self).Count; }
  internal static IntPtr ILrdMediaVector_getitem(HandleRef self, int index) { return Call(() => Put(Get<Vec>(self)[index])); }

  internal static void delete_CtsMetaDataIdVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void CtsMetaDataIdVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void CtsMetaDataIdVector_Add(HandleRef self, int x) {
    Call(() => Get<Vec>(self).Add((CtsMetaDataId)x));
  }

  internal static uint CtsMetaDataIdVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_CtsMetaDataIdVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_CtsMetaDataIdVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_CtsMetaDataIdVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static int CtsMetaDataIdVector_getitem(HandleRef self, int index) {
    return Call(() => (int)(CtsMetaDataId)Get<Vec>(self)[index]);
  }

  internal static void CtsMetaDataIdVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void CtsMetaDataIdVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  // ILrdMedia, ILrdMediaAsset, ILrdMediaSource
  internal static void delete_ILrdMedia(HandleRef h) { Delete(h); }
  internal static void delete_ILrdMediaAsset(HandleRef h) { Delete(h); }
  internal static void delete_ILrdMediaSource(HandleRef h) { Delete(h); }
  internal static IntPtr ILrdMedia_GetVideoInfo(HandleRef h) { return Video(M(h)); }
  internal static IntPtr ILrdMedia_GetAudioInfo(HandleRef h) { return Audio(M(h)); }
  internal static IntPtr ILrdMedia_GetMediaSource(HandleRef h) { return Put(M(h)); }
  internal static string ILrdMedia_GetMeidaIDURI(HandleRef h) { return M(h).Uri; }
  internal static IntPtr ILrdMedia_GetContentAccessor(HandleRef h) { return Put(new ContentAccess { Media = M(h) }); }
  internal static IntPtr ILrdMedia_GetPix(HandleRef h, int frame, int width, int height, uint flags) { return NewPix(M(h), width, height); }
  internal static IntPtr ILrdMedia_GetThumbnailPix(HandleRef h, int frame, int width, int height, bool quick) { return NewPix(M(h), width, height); }
  internal static IntPtr ILrdMedia_GetMetadata(HandleRef h, int id) {
    Media m = M(h);
    if (id == (int)CtsMetaDataId.CtsMetaDataId_LatitudeArray && m.Gps != null)
      return Put(new MetaItem { Id = id, Type = (int)CtsMetaDataType.CtsMetaDataType_ArrayDouble, Value = m.Gps });
    if (id != (int)CtsMetaDataId.CtsMetaDataId_FrameSize || m.Width == 0) return IntPtr.Zero;
    return Put(new MetaItem { Id = id, Type = (int)CtsMetaDataType.CtsMetaDataType_SIZE, Value = new int[] { m.Width, m.Height } });
  }
  internal static IntPtr ILrdMedia_GetMetadataIdList(HandleRef h) {
    var v = new Vec();
    if (M(h).Width > 0) v.Add(CtsMetaDataId.CtsMetaDataId_FrameSize);
    return Put(v);
  }
  internal static IntPtr ILrdMediaAsset_Open(HandleRef h) { return Put(M(h)); }
  internal static IntPtr ILrdMediaSource_GetAssetFileInfo(HandleRef h) { return Put(new Vec { new FileInfo { path = M(h).Path } }); }
  internal static IntPtr ILrdMediaSource_GetVideoInfo(HandleRef h) { return Video(M(h)); }
  internal static IntPtr ILrdMediaSource_GetAudioInfo(HandleRef h) { return Audio(M(h)); }
  internal static bool ILrdMediaSource_IsSingleFile(HandleRef h) { return true; }
  internal static IntPtr ILrdMediaSource_GetPix(HandleRef h, int frame, int width, int height, uint flags) { return NewPix(M(h), width, height); }
  internal static string ILrdMediaSource_GetSourceName(HandleRef h) { return Path.GetFileName(M(h).Path); }
  internal static string ILrdMediaSource_GetURI(HandleRef h) { return M(h).Uri; }
  internal static void delete_ILrdMarshalContentAccessA(HandleRef h) { Delete(h); }
  internal static IntPtr ILrdMarshalContentAccessA_GetMedia(HandleRef h) { return Put(Get<ContentAccess>(h).Media); }

  // ICtsVideoInfo, ICtsAudioInfo
  internal static void delete_ICtsVideoInfo(HandleRef h) { Delete(h); }
  internal static string ICtsVideoInfo_GetVideoFormat(HandleRef h) { return Path.GetExtension(M(h).Path).TrimStart('.').ToUpperInvariant(); }
  internal static int ICtsVideoInfo_GetFieldOrder(HandleRef h) { return 2; } // progressive
  internal static IntPtr ICtsVideoInfo_GetFrameRate(HandleRef h) { return M(h).Rate != null ? NewFraction(M(h).Rate.num, M(h).Rate.den) : NewFraction((M(h).Kind == MediaKind.Still) ? 0 : Media.FrameRate, 1); }
  internal static int ICtsVideoInfo_GetTotalFrames(HandleRef h) { return M(h).TotalFrames; }
  internal static IntPtr ICtsVideoInfo_GetFrameSize(HandleRef h) { return NewSize(M(h).Width, M(h).Height); }
  internal static void delete_ICtsAudioInfo(HandleRef h) { Delete(h); }
  internal static uint ICtsAudioInfo_GetSamplesPerSec(HandleRef h) { return M(h).SamplesPerSec; }
  internal static uint ICtsAudioInfo_GetChannels(HandleRef h) { return M(h).Channels; }
  internal static long ICtsAudioInfo_GetTotalSamples(HandleRef h) { return M(h).TotalSamples; }
  internal static string ICtsAudioInfo_GetAudioFormat(HandleRef h) { return "PCM"; } // only WAV files are read

  // ICtsPix
  internal static void delete_ICtsPix(HandleRef h) {
    Pix p = Get<Pix>(h);
    if (p != null) p.Pin.Free();
    Delete(h);
  }
  internal static uint ICtsPix_GetWidth(HandleRef h) { return (uint)Get<Pix>(h).Width; }
  internal static uint ICtsPix_GetHeight(HandleRef h) { return (uint)Get<Pix>(h).Height; }
  internal static uint ICtsPix_GetCompression(HandleRef h) { return 0x58524742; } // 'XRGB'
  internal static IntPtr ICtsPix_GetImageBuffer(HandleRef h) { return Get<Pix>(h).Pin.AddrOfPinnedObject(); }
  internal static uint ICtsPix_GetImageBufferSize(HandleRef h) { return (uint)Get<Pix>(h).Data.Length; }
  internal static int ICtsPix_GetImageStride(HandleRef h) { return Get<Pix>(h).Width * 4; }

  // CtsMetaData: a frame size and an asset's latitude array (its stored location) are the items read here.
  static MetaItem Meta(HandleRef h) { return Get<MetaItem>(h); }
  internal static void delete_CtsMetaData(HandleRef h) { Delete(h); }
  internal static int CtsMetaData_id_get(HandleRef h) { return Meta(h).Id; }
  internal static int CtsMetaData_type_get(HandleRef h) { return Meta(h).Type; }
  internal static string CtsMetaData_pszName_get(HandleRef h) { return Meta(h).Name; }
  internal static string CtsMetaData_GetString(HandleRef h) { return Convert.ToString(Meta(h).Value); }
  internal static short CtsMetaData_GetInt16(HandleRef h) { return Convert.ToInt16(Meta(h).Value); }
  internal static ushort CtsMetaData_GetUInt16(HandleRef h) { return Convert.ToUInt16(Meta(h).Value); }
  internal static int CtsMetaData_GetInt32(HandleRef h) { return Convert.ToInt32(Meta(h).Value); }
  internal static uint CtsMetaData_GetUInt32(HandleRef h) { return Convert.ToUInt32(Meta(h).Value); }
  internal static uint CtsMetaData_GetTimeCode(HandleRef h) { return Convert.ToUInt32(Meta(h).Value); }
  internal static IntPtr CtsMetaData_GetFraction(HandleRef h) { var v = (int[])Meta(h).Value; return NewFraction(v[0], v[1]); }
  internal static IntPtr CtsMetaData_GetSIZE(HandleRef h) { var v = (int[])Meta(h).Value; return NewSize(v[0], v[1]); }
  internal static double[] CtsMetaData_GetArrayDouble(HandleRef h) { return (double[])Meta(h).Value; }

  // CtsProcessTargetField: field i of the n fields a frame is processed in.
  internal static void delete_CtsProcessTargetField(HandleRef h) { Delete(h); }
  internal static IntPtr MakeProcessTargetField(uint i, uint n) { return Put(new ProcessTargetField { Index = i, Count = n }); }
  internal static int GetField(HandleRef field) {
    ProcessTargetField f = Get<ProcessTargetField>(field);
    return (f.Count < 2) ? 2 : (int)(f.Index % 2); // progressive; else upper (0), lower (1)
  }

  // LrdAssetRegistrarMetadata
  internal static IntPtr new_LrdAssetRegistrarMetadata() { return Put(new RegistrarMetadata()); }
  internal static void delete_LrdAssetRegistrarMetadata(HandleRef h) { Delete(h); }
  internal static void LrdAssetRegistrarMetadata_rating_set(HandleRef h, int rating) { Get<RegistrarMetadata>(h).Rating = rating; }
  internal static void LrdAssetRegistrarMetadata_tags_set(HandleRef h, HandleRef tags) {
    Vec t = Get<Vec>(tags);
    Get<RegistrarMetadata>(h).Tags = (t == null) ? null : new Vec(t);
  }
}
