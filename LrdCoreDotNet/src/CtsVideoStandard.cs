/// <summary>
/// Video standard selector: unspecified (0), NTSC (1) or PAL (2).
/// </summary>
public enum CtsVideoStandard {
  CtsVideoStandardUnspecified,
  CtsVideoStandardNtsc,
  CtsVideoStandardPal
}
