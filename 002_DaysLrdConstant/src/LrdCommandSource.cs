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
    Other,
    Blank_Space,
    Dragged_View,
    EXECUTE_KEYBOARD_YOM,
    GridView,
    LeftMouseClick,
    SearchClip
  }
}
