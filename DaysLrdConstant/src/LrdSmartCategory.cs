/*
 * Implicit values run from Favorite at 0 to Seq at 18; inserting a member renumbers the later
 * ones.
 */
namespace Days.LrdConstant
{
  public enum LrdSmartCategory
  {
    Favorite,
    Date,
    Text,
    Album,
    Comment,
    File,
    Gps,
    Dup,
    Tag,
    Maker,
    Model,
    Artist,
    Extension,
    FrameSize,
    FrameRate,
    Duration,
    DataSize,
    Type,
    Seq
}
}
