/// <summary>
/// The on-screen display text of the player's video overlay; EOSDFontSize is the size passed to
/// ILrdMediaPlayer.SetOSDParameter.
/// </summary>
public class LrdVideoOverlayOsdstring {
  public enum EOSDFontSize {
    eNone,
    eSmallSize,
    eMediumSize,
    eLargeSize
  }
}
