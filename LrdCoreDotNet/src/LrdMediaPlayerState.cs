/// <summary>
/// State of a media player.
/// </summary>
public enum LrdMediaPlayerState {
  Stop,
  Pause,
  Play
}
