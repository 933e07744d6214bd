namespace Days.LrdConstant
{
  /// <summary>
  /// What a plug-in can upload, as bits of its capability mask: the same bits as
  /// LrdPlugInCapability (video 1, still 2, audio 4, several files 8, folder structure 32).
  /// </summary>
  public enum LrdPluginFileFolderType
  {
    SupportWmvMpgReady = LrdPlugInCapability.UploadVideo,
    SupportImageReady = LrdPlugInCapability.UploadStill,
    SupportAudioReady = LrdPlugInCapability.UploadAudio,
    SupportMultiContent = LrdPlugInCapability.MultiFilesUpload,
    SupportFolderStructure = LrdPlugInCapability.FolderStructureUpload
  }
}
