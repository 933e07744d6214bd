/*
 * Pedestal levels: 7_5IRE holds 75 and Unspecified holds -1, so the default is 0IRE.
 */
namespace LrdCoreDotNet
{
  public enum CtsPedestal
  {
    CtsPedestalUnspecified  = -1,
    CtsPedestal0IRE         = 0,
    CtsPedestal7_5IRE       = 75,
  }
}
