/*
 * Timecode formats: NonDropFrame is 0 and so is the default, while Unspecified is -1.
 */
namespace LrdCoreDotNet
{
  public enum CtsTimeCodeFormatConst
  {
    CtsTimeCodeFormatConstUnspecified = -1,
    CtsTimeCodeFormatConstNonDropFrame = 0,
    CtsTimeCodeFormatConstDropFrame    = 1,
  }
}
