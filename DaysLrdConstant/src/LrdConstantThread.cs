namespace Days.LrdConstant
{
  /// <summary>
  /// Names given to the program's own threads.
  /// </summary>
  public static class LrdConstantThread
  {
    public const string LrdThreadNameIdleMakeThread = "IdleMakeThread";
  }
}
