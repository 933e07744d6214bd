/// <summary>
/// Quality at which a player renders video: full, 8 bit, or a reduced scale.
/// </summary>
public enum LrdMediaPlayerVideoQuality {
  Full,
  EightBit,
  OneSecondScale,
  OneFourthScale,
  OneEighthScale,
  SixteenthScale
}
