/*
 * Names four color spaces from 0; Invalid is -1, so the default is 601S.
 */
namespace LrdCoreDotNet
{
  public enum CtsColorSpace
  {
    CtsColorSpaceInvalid  = -1,
    CtsColorSpace601S     = 0,
    CtsColorSpace601E     = 1,
    CtsColorSpace709S     = 2,
    CtsColorSpace709E     = 3,
  }
}
