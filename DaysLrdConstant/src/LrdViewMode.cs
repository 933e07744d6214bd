namespace Days.LrdConstant
{
  /// <summary>
  /// Implied values from 0. modeThumbnail is the default.
  /// </summary>
  public enum LrdViewMode
  {
    modeThumbnail,
    modeThumbnailDetail,
    modeTimeline,
    modeCalendar,
    KEDateView,
    KEMapView,
    KEObjectView,
    LrdMAINWINDOW,
    LvwModeNonDisplayList,
    OneYearPhotos,
    PhotoCutter,
    VIEW_IMPORT,
    WINDOW_ATTACH_MODE
  }
}
