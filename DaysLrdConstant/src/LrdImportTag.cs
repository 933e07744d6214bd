/*
 * Three implicit values from 0, ending with CREATE_KEYWORD_DATE as 2.
 */
namespace Days.LrdConstant
{
  public enum LrdImportTag
  {
    Tags,
    Favorites,
    CREATE_KEYWORD_DATE
  }
}
