/*
 * Duplicate is pinned to 4, so no member has 3, and IMPORT continues at 5.
 */
namespace Days.LrdConstant
{
  public enum LrdDetail_CurrentSideBar
  {
    unKnown,
    System,
    Library,
    Duplicate = 4,
    IMPORT,
    import_log,
    MULTI_SELECTION
  }
}
