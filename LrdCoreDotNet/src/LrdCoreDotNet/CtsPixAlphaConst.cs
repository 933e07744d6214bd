/*
 * Unit is 1 << Bits, so 12 bits give a Unit of 4096.
 */
namespace LrdCoreDotNet
{
  public enum CtsPixAlphaConst
  {
    CtsPixAlphaConstBits = 12,
    CtsPixAlphaConstUnit = (1 << CtsPixAlphaConstBits),
  }
}
