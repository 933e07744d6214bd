namespace Days.LrdConstant
{
  /// <summary>
  /// A whole frame, or just the even or odd field; then the capture sources.
  /// </summary>
  public enum CaptureField
  {
    CaptureFieldFrame,
    CaptureFieldEven,
    CaptureFieldOdd,
    Proxy,
    Sensor,
    SensorAndProxy
  }
}
