/*
 * Names field modes in the top byte of an int, from 1 << 24 (16777216) up to 7 << 24, which leaves
 * the low 24 bits zero; DoNotCare is 0.
 */
namespace LrdCoreDotNet
{
  public enum CtsFieldMode
  {
    CtsFieldMode_DoNotCare        = 0,
    CtsFieldMode_Normal           = (1 << 24),
    CtsFieldMode_StdPullDown      = (2 << 24),
    CtsFieldMode_AdvPullDown      = (3 << 24),
    CtsFieldMode_StdPullDown60p   = (4 << 24),
    CtsFieldMode_AdvPullDown60p   = (5 << 24),
    CtsFieldMode_22PullDown60p    = (6 << 24),
    CtsFieldMode_22PullDown50p    = (7 << 24),
  }
}
