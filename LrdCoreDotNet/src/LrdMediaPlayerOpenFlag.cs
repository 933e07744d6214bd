/// <summary>
/// Flags of ILrdMediaPlayer.Open, passed as uint.
/// </summary>
public enum LrdMediaPlayerOpenFlag {
  LrdMediaPlayerOpenFlagNull = 0,
  LrdMediaPlayerOpenFlagForceStart = 1
}
