namespace Days.LrdConstant
{
  /// <summary>
  /// Implied values 0 to 3. modeThumbnail is the default.
  /// </summary>
  public enum LrdViewMode
  {
    modeThumbnail,
    modeThumbnailDetail,
    modeTimeline,
    modeCalendar,
    Image,
    KEDateView,
    KEMapView,
    KEObjectView,
    List,
    LrdMAINWINDOW,
    LvwModeNonDisplayList,
    OneYearPhotos,
    Panel,
    PhotoCutter,
    VIEW_IMPORT,
    WINDOW_ATTACH_MODE
  }
}
