/*
 * Font sizes as enum values: 16 for property titles, 14 for property text.
 */
namespace Days.LrdConstant
{
  public enum LrdFontSize
  {
    PropertiesTitle = 16,
    PropertiesFont = 14
  }
}
