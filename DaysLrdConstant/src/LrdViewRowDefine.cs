/*
 * Rows are numbered 1 to 8; DuplicateBar's explicit 4 equals what implicit numbering would give.
 */
namespace Days.LrdConstant
{
  public enum LrdViewRowDefine
  {
    ImportBar = 1,
    SmartSearchBar,
    ImportSearchBar,
    DuplicateBar = 4,
    config_registered_keyword,
    DETAIL,
    RESULT,
    STATUS
  }
}
