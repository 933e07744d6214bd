namespace Days.LrdConstant
{
  /// <summary>
  /// What was done with a HappyUserItem.
  /// </summary>
  public enum HappyUserItemValue
  {
    Favorite
  }
}
