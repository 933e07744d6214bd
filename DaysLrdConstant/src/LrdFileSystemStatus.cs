namespace Days.LrdConstant
{
  /// <summary>
  /// State of the watched file systems. MountedIsZero: no volume is mounted.
  /// </summary>
  public enum LrdFileSystemStatus
  {
    MountedIsZero
  }
}
