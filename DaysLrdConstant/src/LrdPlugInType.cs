/*
 * Uploader is 1 and downloader is 2; no member has zero.
 */
namespace Days.LrdConstant
{
  public enum LrdPlugInType
  {
    UpLoader = 1,
    DownLoader = 2
  }
}
