/*
 * Unit is 1 << Bits, so 14 bits give a Unit of 16384.
 */
namespace LrdCoreDotNet
{
  public enum CtsFrameFixedConst
  {
    CtsFrameFixedConstBits = 14,
    CtsFrameFixedConstUnit = (1 << CtsFrameFixedConstBits),
  }
}
