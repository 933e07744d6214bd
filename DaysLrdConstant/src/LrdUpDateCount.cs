/*
 * Single-bit update flags, plus two preset combinations.
 */
namespace Days.LrdConstant
{
  public enum LrdUpdateCount
  {
    UpdateAllFiles = 1,
    UpdateFavorite = 2,
    UpdateTrash = 4,
    UpdateDevice = 8,
    UpdateAlbum = 16,
    UpdateSNS = 32,
    UpdateOffline = 64,
    UpdateSmartAlbum = 128,
    UpdateImportHistory = 256,		//!< ブラウザから取り込み
    UpdateDuplicate = 512,
    /// <summary>
    /// 223 is the sum of 1, 2, 4, 8, 16, 64 and 128, so SNS, import history and duplicate are left
    /// out.
    /// </summary>
    UpdateAllItem = 223,
    /// <summary>
    /// 147 is the sum of 1, 2, 16 and 128.
    /// </summary>
    UpdateImport = 147
  }
}
