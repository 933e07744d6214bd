/*
 * Still image formats numbered 0 to 4: bitmap, JPEG, GIF, PNG, TIFF.
 */
namespace Days.LrdConstant
{
  public enum StillType
  {
    StillTypeBitmap,
    StillTypeJpeg,
    StillTypeGif,
    StillTypePng,
    StillTypeTiff
  }
}
