/// <summary>
/// How an asset is made up: one file, a sequence of still images, or a clip spread over several
/// files (a reel).
/// </summary>
public enum LrdClipType {
  NORMAL = 0,
  ClipType_Still_Sequence = 1,
  kLrdClip_Reel = 2
}
