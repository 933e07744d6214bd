/*
 * Names upper, lower and progressive field layouts; Invalid is -1, so the default is Upper.
 */
namespace LrdCoreDotNet
{
  public enum CtsField
  {
    CtsFieldInvalid      = -1,
    CtsFieldUpper        = 0,
    CtsFieldLower        = 1,
    CtsFieldProgressive  = 2,
  }
}
