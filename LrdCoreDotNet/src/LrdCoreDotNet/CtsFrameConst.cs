/*
 * Sentinel frame values: plus and minus 0x01000000 (16777216) for infinity, and int.MinValue for
 * invalid, which needs an unchecked cast because 0x80000000 is a uint literal.
 */
namespace LrdCoreDotNet
{
  public enum CtsFrameConst
  {
    CtsFrameConstInfinite       =   (0x01000000),
    CtsFrameConstMinusInfinite  =  -(0x01000000),
    CtsFrameConstInvalid        =  unchecked((int)0x80000000),
  }
}
