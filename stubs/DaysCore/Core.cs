// Stand-in for the native core's module functions (DaysCore): start and shut-down, the data folder and
// the database names, file URIs, time codes, the core's constants, and the licence, which always
// refuses.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  /// <summary>Set by LrdCoreDisableCallbacks and the shut-down: no listener is called back (Listener.Call).</summary>
  static volatile bool callbacksDisabled;

  static readonly string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Days");
  static string language;

  public static void LrdCoreInitialize__SWIG_0(string pszLanguageName) {
    Call(() => {
      language = pszLanguageName;
      callbacksDisabled = false;
      Directory.CreateDirectory(dataFolder);
    });
  }

  public static void LrdCoreInitialize__SWIG_1() {
    LrdCoreInitialize__SWIG_0(null);
  }

  public static void LrdCorePreUninitialize() {
    callbacksDisabled = true;
  }

  public static void LrdCoreUninitialize() {
    callbacksDisabled = true;
  }

  public static void LrdCoreDisableCallbacks() {
    callbacksDisabled = true;
  }

  /// <summary>The licence check: no licence is found here, ever.</summary>
  public static void LrdCoreInitializeLc() {
    SWIGPendingException.Set(Error(E_LRD_LC_NOT_FOUND_get(), "No licence was found."));
  }

  public static void LrdCoreChangeLanguage(string LanguageName) {
    language = LanguageName;
  }

  /// <summary>Notes the crash in the data folder; a dump of native memory has nothing to hold here.</summary>
  public static void LrdCoreGenerateCrashDump(HandleRef pException) {
    try {
      Directory.CreateDirectory(dataFolder);
      File.AppendAllText(Path.Combine(dataFolder, "CrashDump.log"), DateTime.Now.ToString("s") + " exception record 0x" + pException.Handle.ToString("X") + Environment.NewLine);
    } catch (IOException) {
    }
  }

  public static string LrdDataFolder() { return dataFolder; }
  public static string LrdContentDBName() { return "Days.db"; }
  public static string LrdThumbnailFolderName() { return "Thumbnail"; }
  public static string LrdThumbnailDBName() { return "Thumbnail.db"; }
  public static ulong LrdSecondConstInvalid_get() { return ulong.MaxValue; }

  /// <summary>The licence error text: the format filled with the error code.</summary>
  public static string LrdLcGetErrorString(string format) {
    return Call(() => string.Format(format ?? string.Empty, E_LRD_LC_NOT_FOUND_get().ToString("X8")));
  }

  /// <summary>There is no editor to start.</summary>
  public static bool LaunchEdius() { return false; }

  // URIs: a file is known by its file:// URI.
  public static string ConvertURIToFilePath__SWIG_0(string uri, bool exception) {
    return Call(() => {
      Uri u;
      if (uri != null && Uri.TryCreate(uri, UriKind.Absolute, out u) && u.IsFile) return u.LocalPath;
      if (exception) throw Error(E_LRD_CANTCONVERTURI_get(), "Can't convert the URI to a file path: " + uri);
      return string.Empty;
    });
  }

  public static string ConvertURIToFilePath__SWIG_1(string uri) {
    return ConvertURIToFilePath__SWIG_0(uri, true);
  }

  public static string ConvertFilePathToURI(string filepath) {
    return Call(() => {
      try {
        return new Uri(Path.GetFullPath(filepath)).AbsoluteUri;
      } catch (Exception e) when (e is ArgumentException || e is UriFormatException || e is NotSupportedException || e is IOException) {
        throw Error(E_LRD_CANTCONVERTURI_get(), "Can't convert the file path to a URI: " + filepath);
      }
    });
  }

  public static string ConvertURIToURIBaseName(string uri) {
    return Call(() => {
      string s = (uri ?? string.Empty).TrimEnd('/');
      return s.Substring(s.LastIndexOf('/') + 1);
    });
  }

  public static string GetSchema__SWIG_0(string uri, bool exception) {
    return Call(() => {
      Uri u;
      if (uri != null && Uri.TryCreate(uri, UriKind.Absolute, out u)) return u.Scheme;
      if (exception) throw Error(E_LRD_CANTCONVERTURI_get(), "Not a URI: " + uri);
      return string.Empty;
    });
  }

  public static string GetSchema__SWIG_1(string uri) {
    return GetSchema__SWIG_0(uri, true);
  }

  public static bool URIPriorityLess(string lhs, string rhs) {
    return string.CompareOrdinal(lhs, rhs) < 0;
  }

  public static string PercentEncode(string str) {
    return Call(() => Uri.EscapeDataString(str ?? string.Empty));
  }

  public static string PercentDecode(string str) {
    return Call(() => Uri.UnescapeDataString(str ?? string.Empty));
  }

  public static string GetAbsoluteURI(string relativePath, string baseURI) {
    return Call(() => {
      try {
        return new Uri(new Uri(baseURI), relativePath).AbsoluteUri;
      } catch (Exception e) when (e is ArgumentException || e is UriFormatException) {
        throw Error(E_LRD_CANTCONVERTURI_get(), "Can't resolve " + relativePath + " against " + baseURI);
      }
    });
  }

  /// <summary>A packed BCD time code as hh:mm:ss:ff (';' before the frames when drop-frame).</summary>
  public static string ConvertTimeCodeToString(uint tc) {
    if ((int)tc == CtsTimeCodeConstNoInfo_get()) return "--:--:--:--";
    Func<int, int, int> bcd = (tens, units) => (int)((tc & (uint)tens) >> Bits(tens)) * 10 + (int)((tc & (uint)units) >> Bits(units));
    bool df = (tc & (uint)CtsTimeCodeConstDropFrameMask_get()) == (uint)CtsTimeCodeConstDropFrame_get();
    return string.Format("{0:00}:{1:00}:{2:00}{4}{3:00}",
      bcd(CtsTimeCodeConstHTensMask_get(), CtsTimeCodeConstHUnitsMask_get()), bcd(CtsTimeCodeConstMTensMask_get(), CtsTimeCodeConstMUnitsMask_get()),
      bcd(CtsTimeCodeConstSTensMask_get(), CtsTimeCodeConstSUnitsMask_get()), bcd(CtsTimeCodeConstFTensMask_get(), CtsTimeCodeConstFUnitsMask_get()), df ? ";" : ":");
  }

  static int Bits(int mask) {
    int n = 0;
    while (mask != 0 && (mask & 1) == 0) { mask >>= 1; n++; }
    return n;
  }

  // The core's constants. Samples and frames: the ends of the int range. Time codes: packed BCD,
  // frames in the low byte, then seconds, minutes, hours. Recording dates: BCD day, month, week
  // day, year, time zone.
  public static int CtsSampleConstInfinite_get() { return int.MaxValue; }
  public static int CtsSampleConstMinusInfinite_get() { return int.MinValue + 1; }
  public static int CtsSampleConstInvalid_get() { return int.MinValue; }
  public static int CtsFrameFixedConstInfinite_get() { return int.MaxValue; }
  public static int CtsFrameFixedConstMinusInfinite_get() { return int.MinValue + 1; }
  public static int CtsFrameFixedConstInvalid_get() { return int.MinValue; }
  public static int CtsSampleFixedConstInfinite_get() { return int.MaxValue; }
  public static int CtsSampleFixedConstInvalid_get() { return int.MinValue; }
  public static int CtsTimeCodeConstNoInfo_get() { return -1; }
  public static int CtsTimeCodeConstHoursMask_get() { return 0x3F000000; }
  public static int CtsTimeCodeConstHoursBits_get() { return 24; }
  public static int CtsTimeCodeConstHTensMask_get() { return 0x30000000; }
  public static int CtsTimeCodeConstHTensBits_get() { return 28; }
  public static int CtsTimeCodeConstHUnitsMask_get() { return 0x0F000000; }
  public static int CtsTimeCodeConstHUnitsBits_get() { return 24; }
  public static int CtsTimeCodeConstMinutesMask_get() { return 0x007F0000; }
  public static int CtsTimeCodeConstMinutesBits_get() { return 16; }
  public static int CtsTimeCodeConstMTensMask_get() { return 0x00700000; }
  public static int CtsTimeCodeConstMTensBits_get() { return 20; }
  public static int CtsTimeCodeConstMUnitsMask_get() { return 0x000F0000; }
  public static int CtsTimeCodeConstMUnitsBits_get() { return 16; }
  public static int CtsTimeCodeConstSecondsMask_get() { return 0x00007F00; }
  public static int CtsTimeCodeConstSecondsBits_get() { return 8; }
  public static int CtsTimeCodeConstSTensMask_get() { return 0x00007000; }
  public static int CtsTimeCodeConstSTensBits_get() { return 12; }
  public static int CtsTimeCodeConstSUnitsMask_get() { return 0x00000F00; }
  public static int CtsTimeCodeConstSUnitsBits_get() { return 8; }
  public static int CtsTimeCodeConstFramesMask_get() { return 0x0000003F; }
  public static int CtsTimeCodeConstFramesBits_get() { return 0; }
  public static int CtsTimeCodeConstFTensMask_get() { return 0x00000030; }
  public static int CtsTimeCodeConstFTensBits_get() { return 4; }
  public static int CtsTimeCodeConstFUnitsMask_get() { return 0x0000000F; }
  public static int CtsTimeCodeConstFUnitsBits_get() { return 0; }
  public static int CtsTimeCodeConstField30Mask_get() { return 0x00000080; }
  public static int CtsTimeCodeConstField30Bits_get() { return 7; }
  public static int CtsTimeCodeConstField25Mask_get() { return 0x00008000; }
  public static int CtsTimeCodeConstField25Bits_get() { return 15; }
  public static int CtsTimeCodeConstDropFrameMask_get() { return 0x00000040; }
  public static int CtsTimeCodeConstDropFrame_get() { return 0x00000040; }
  public static int CtsTimeCodeConstNonDropFrame_get() { return 0; }
  public static int CtsRecDateConstNoInfo_get() { return -1; }
  public static int CtsRecDateConstYearMask_get() { return 0x00FF0000; }
  public static int CtsRecDateConstYearBits_get() { return 16; }
  public static int CtsRecDateConstWeekMask_get() { return 0x0000E000; }
  public static int CtsRecDateConstWeekBits_get() { return 13; }
  public static int CtsRecDateConstMonthMask_get() { return 0x00001F00; }
  public static int CtsRecDateConstMonthBits_get() { return 8; }
  public static int CtsRecDateConstDayMask_get() { return 0x0000003F; }
  public static int CtsRecDateConstDayBits_get() { return 0; }
  public static int CtsRecDateConstTimeZoneMask_get() { return 0x3F000000; }
  public static int CtsRecDateConstTimeZoneBits_get() { return 24; }
  public static int CtsRecDateConstTimeZoneDS_get() { return 0x40000000; }
  public static int CtsRecDateConstTimeZoneTM_get() { return unchecked((int)0x80000000); }
  public static int E_LRD_CANTOPENDBFILE_get() { return unchecked((int)0x8004A001); }
  public static int E_LRD_CANTCONVERTURI_get() { return unchecked((int)0x8004A002); }
  public static int E_LRD_INVALID_CRITERIAOPTION_get() { return unchecked((int)0x8004A003); }
  public static int E_LRD_DBVERSION_TOONEW_get() { return unchecked((int)0x8004A004); }
  public static int E_LRD_LC_ERROR_get() { return unchecked((int)0x8004A005); }
  public static int E_LRD_LC_NOT_FOUND_get() { return unchecked((int)0x8004A006); }
}
