namespace Days.LrdConstant
{
  /// <summary>
  /// Features whose last use is time-stamped.
  /// </summary>
  public enum HappyUserItem
  {
    Happyuser_MyFavorites
  }
}
