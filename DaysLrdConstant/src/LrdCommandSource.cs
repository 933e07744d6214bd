namespace Days.LrdConstant
{
  /// <summary>
  /// Where a command came from. Other (3) is the catch-all.
  /// </summary>
  public enum LrdCommandSource
  {
    Image,
    Menu,
    Preview,
    Other,
    Blank_Space,
    Dragged_View,
    EXECUTE_KEYBOARD_YOM,
    GridView,
    LeftMouseClick,
    SearchClip
  }
}
