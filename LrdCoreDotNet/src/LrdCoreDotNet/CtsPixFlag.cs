namespace LrdCoreDotNet
{
  // pix buffer flags
  public enum CtsPixFlag
  {
    /// <summary>
    /// Bits combine with |. CopyAllBuffer is 0x0C and ClearAllBuffer is 0x30. Without [Flags],
    /// ToString on an unnamed mix such as 3 prints the number.
    /// </summary>
    CtsPixFlagNoneBuffer        = 0,

    CtsPixFlagCreateImageBuffer = 1 << 0,   // create image buffer if it does not exist
    CtsPixFlagCreateAlphaBuffer = 1 << 1,   // create alpha buffer if it does not exist

    CtsPixFlagCopyImageBuffer   = 1 << 2,   // copy image buffer only
    CtsPixFlagCopyAlphaBuffer   = 1 << 3,   // copy alpha buffer only
    CtsPixFlagCopyAllBuffer     = (CtsPixFlagCopyImageBuffer | CtsPixFlagCopyAlphaBuffer),

    CtsPixFlagClearImageBuffer  = 1 << 4,   // clear image buffer only
    CtsPixFlagClearAlphaBuffer  = 1 << 5,   // clear alpha buffer only
    CtsPixFlagClearAllBuffer    = (CtsPixFlagClearImageBuffer | CtsPixFlagClearAlphaBuffer),

    CtsPixFlagCopyRTMetadata    = 1 << 6,   // copy render text meta data
  }
}
