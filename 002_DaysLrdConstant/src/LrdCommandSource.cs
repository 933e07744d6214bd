namespace Days.LrdConstant
{
  /// <summary>
  /// Where a command came from. Other is the catch-all last value.
  /// </summary>
  public enum LrdCommandSource
  {
    Image,
    Menu,
    Preview,
    Other
  }
}
