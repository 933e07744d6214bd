/// <summary>
/// What changed on the assets that an ILrdMediaControllerChangeListener is told about.
/// </summary>
public enum AssetChangeType {
  kLrsdMACTAssetCreated = 0,
  kLrsdMACTAssetImported,
  kLrsdMACTAssetDuplicated,
  kLrsdMACTAssetDeleted,
  kLrsdMACTAssetDuration,
  kLrsdMACTAssetFrameRate,
  kLrsdMACTAssetRotation,
  kLrsdMACTAssetFoundStateChanged,
  kLrsdMACTAssetUpdated
}
