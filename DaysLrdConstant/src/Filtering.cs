namespace Days.LrdConstant
{
  /// <summary>
  /// Values run in order from 0: None, Motion, All, then the image filters.
  /// </summary>
  public enum Filtering
  {
    FilteringNone,
    FilteringMotion,
    FilteringAll,
    HighImage,
    LowImage
  }
}
