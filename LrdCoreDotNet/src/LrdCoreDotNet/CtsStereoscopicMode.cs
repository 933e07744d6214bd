/*
 * Names stereoscopic modes 1 to 10 in an int's low byte, with Invalid at 0.
 */
namespace LrdCoreDotNet
{
  public enum CtsStereoscopicMode
  {
    /// <summary>
    /// ANDing a value with Mask keeps only bits 0 to 7, where every mode from 0 to 0x0A lies.
    /// </summary>
    CtsStereoscopicModeMask             = 0x000000ff,
    CtsStereoscopicModeInvalid          = 0x00000000,
    CtsStereoscopicModeDualStream       = 0x00000001,
    CtsStereoscopicModeLOnly            = 0x00000002,
    CtsStereoscopicModeROnly            = 0x00000003,
    CtsStereoscopicModeSideBySide       = 0x00000004,
    CtsStereoscopicModeTopAndBottom     = 0x00000005,
    CtsStereoscopicModeLineInterleave   = 0x00000006,
    CtsStereoscopicModeBlend            = 0x00000007,
    CtsStereoscopicModeAnaglyph         = 0x00000008,
    CtsStereoscopicModeDifference       = 0x00000009,
    CtsStereoscopicModeSplitGrid        = 0x0000000A,
  }
}
