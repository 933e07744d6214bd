/*
 * Each value is a distinct power of two, so they can be OR'd; video plus still gives 3.
 */
namespace Days.LrdConstant
{
  public enum LrdPlugInCapability
  {
    UploadVideo = 1,
    UploadStill = 2,
    UploadAudio = 4,
    MultiFilesUpload = 8,
    SingleFileUpload = 16,
    FolderStructureUpload = 32
  }
}
