namespace Days.LrdConstant
{
  /// <summary>
  /// Implied values from 0 in declared order. Add new members at the end to keep existing numbers.
  /// </summary>
  public enum LrdCreateMessage
  {
    RemoveAlbumConfirm,
    RemoveSmartcatalogConfirm,
    RemoveAssetConfirm,
    RemoveAssetConfirm_ImportedandFavorite,
    RemoveAssetConfirm_Imported,
    RemoveAssetConfirm_Duplicate,
    TrashCleanCommandConfirm,
    CancelBulkImport,
    BulkImportExistImage,
    ConfirmEndBrowser,
    ImportNoSelectWarning,
    SaveSmartSearchNoNameWarning,
    SameAccountWarning,
    OfflineRestoreWarning,
    UsingEXIFGEOData,
    Warning,
    CopyRegInformation,
    CreateAccountIsNoSupportFileInforamtion,
    BulkImpotExistCheck,
    BulkImport,
    BulkImportVerify,
    BulkImportDelete,
    GPXDataDelete,
    EjectError,
    RegisterError,
    FcpxmlSaveError,
    WindowInitError,
    ErrorBulkImport,
    ErrorBulkImportDelete,
    ErrorDeleteFiles,
    ErrorCreateSequenceNotSameSize,
    ErrorCreateSequenceIncludeVideo,
    ErrorNotSupportVideoUpload,
    ErrorSameTag,
    Error
  }
}
