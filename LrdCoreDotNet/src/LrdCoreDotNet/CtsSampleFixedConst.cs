/*
 * Unit is 1 << Bits, so 13 bits give a Unit of 8192.
 */
namespace LrdCoreDotNet
{
  public enum CtsSampleFixedConst
  {
    CtsSampleFixedConstBits = 13,
    CtsSampleFixedConstUnit = (1 << CtsSampleFixedConstBits),
  }
}
