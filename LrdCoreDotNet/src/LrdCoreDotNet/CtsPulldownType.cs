/*
 * Pulldown patterns: 22i is 0, so it, not None (1), is the default, and no member holds 5.
 */
namespace LrdCoreDotNet
{
  public enum CtsPulldownType
  {
    CtsPulldownTypeInvalid = -1,
    CtsPulldownType22i        = 0,
    CtsPulldownTypeNone       = 1,
    CtsPulldownType23i        = 2,
    CtsPulldownType2332i      = 3,
    CtsPulldownType23p        = 4,
    CtsPulldownType22p        = 6,
  }
}
