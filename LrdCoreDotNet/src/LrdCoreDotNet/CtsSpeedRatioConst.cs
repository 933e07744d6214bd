/*
 * Unit is 1 << Bits, so 10 bits give a Unit of 1024.
 */
namespace LrdCoreDotNet
{
  public enum CtsSpeedRatioConst
  {
    CtsSpeedRatioConstBits = 10,
    CtsSpeedRatioConstUnit = (1 << CtsSpeedRatioConstBits)
  }
}
