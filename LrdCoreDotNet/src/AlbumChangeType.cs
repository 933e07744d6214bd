/// <summary>
/// What changed on the albums that an ILrdMediaControllerChangeListener is told about.
/// </summary>
public enum AlbumChangeType {
  kLrsdMALTAlbumCreated = 0,
  kLrsdMALTAlbumDeleted,
  kLrsdMALTAlbumUpdated
}
