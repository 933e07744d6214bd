namespace Days.LrdConstant
{
  /// <summary>
  /// Values run in order from 0: None, Motion, All.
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
