/*
 * Names timecode rates 1 to 8; Unknown is 0 and Invalid is -1, so an unset value reads as Unknown,
 * not Invalid.
 */
namespace LrdCoreDotNet
{
  public enum CtsTimeCodeSystem
  {
    CtsTimeCodeSystemInvalid  = -1,
    CtsTimeCodeSystemUnknown  = 0,
    CtsTimeCodeSystem_23_976  = 1,
    CtsTimeCodeSystem_24      = 2,
    CtsTimeCodeSystem_25      = 3,
    CtsTimeCodeSystem_29_97   = 4,
    CtsTimeCodeSystem_30      = 5,
    CtsTimeCodeSystem_50      = 6,
    CtsTimeCodeSystem_59_94   = 7,
    CtsTimeCodeSystem_60      = 8,
  }
}
