/*
 * Names matte types; Premultiply and BlackMatte share the value 1, so they compare equal.
 */
namespace LrdCoreDotNet
{
  public enum CtsMatteType
  {
    CtsMatteTypeInvalid     = -1,
    CtsMatteTypeStraight    = 0,
    CtsMatteTypePremultiply = 1,
    CtsMatteTypeBlackMatte  = 1,
    CtsMatteTypeWhiteMatte  = 2,
  }
}
