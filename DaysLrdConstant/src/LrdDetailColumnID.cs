namespace Days.LrdConstant
{
  /// <summary>
  /// Null is 0, so an unset column id reads as Null. The rest number upward from ThumbNail = 1, so
  /// reordering changes any stored column ids.
  /// </summary>
  public enum LrdDetailColumnID
  {
     Null = 0,
     ThumbNail,           //!< サムネイル
     FileName,             //!< ファイル名
     FileType,             //!< ファイルタイプ
     TakenDate,             //!< 撮影日
     Duration,             //!< 尺
     Comment,              //!< コメント
     Favorite,             //!< お気に入り
     FilePath,             //!< ファイルパス
     RegsisterDate,             //!< 登録日
     FileSize,             //!< ファイルサイズ
     FrameSize,             //!< 解像度
     Tags,             //!< Tag
     Creator,             //!< Copyright Owner
     Maker,             //!< メーカー
     Model,             //!< モデル名
     Extension,
     RemovedDate,             //!< ゴミ箱
     gps,             //!< gps
     FrameRate,             //!< fps
     CheckBox,             //!< CheckBox
     /// <summary>
     /// Up to ImportID, these columns serve the bulk import list.
     /// </summary>
     AlreadyImported,      //!< Bulk Import:取り込み済み
     ImportedDate,         //!< Bulk　Import: 取り込み日
     ImportedName,         //!< Bulk Import:取り込みファイル名
     ImportCount,          //!< Bulk Import:取り込み回数
     ImportID,             //!< Bulk Import:ImportID
     DeletedDate,          //!< Bulk Import:DeletedDate
     SamplingRate,         //!< Sampling Rate,
     Channel,
     MediaType,
     ImportType,           //!< Bulk Import 
     ImportedPath,         //!< Path imported
     StartTimecode,	   //!< StartTimecode
     DupGroupID,	   //!< Duplicate Group ID
     HiddenClip,
     DETAIL_COL_INHOUSE_ORDER
  }
}
