/// <summary>
/// The kind of an asset; goes to native code as int.
/// </summary>
public enum LrdAssetType {
  Video = 1,
  Image = 2,
  AUDIO = 3
}
