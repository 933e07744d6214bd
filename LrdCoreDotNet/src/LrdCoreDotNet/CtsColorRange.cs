/*
 * Names color ranges; Invalid is -1, so default(CtsColorRange) is Video, not Invalid.
 */
namespace LrdCoreDotNet
{
  public enum CtsColorRange
  {
    CtsColorRangeInvalid  = -1,
    CtsColorRangeVideo    = 0,
    CtsColorRangeFull     = 1,
  }
}
