namespace Days.LrdConstant
{
  /// <summary>
  /// Null is the last value (9), not 0, so default(LrdCurrentSideBar) is All.
  /// </summary>
  public enum LrdCurrentSideBar
  {
    All,
    Favorite,
    Trash,
    Album,
    Smart,
    ImportLog,
    Offline,
    FileSystem,
    Duplicate,
    Null
  }
}
