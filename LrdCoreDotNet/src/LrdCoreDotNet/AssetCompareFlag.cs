/*
 * Names six comparison relations, 1 to 6, and keeps 0 for Invalid so a default value reads as
 * Invalid.
 */
namespace LrdCoreDotNet
{
  public enum AssetCompareFlag
  {
    AssetCompareFlag_Invalid      = 0,
    AssetCompareFlag_Equal        = 1,
    AssetCompareFlag_Greater      = 2,
    AssetCompareFlag_Less         = 3,
    AssetCompareFlag_NotGreater   = 4,
    AssetCompareFlag_NotLess      = 5,
    AssetCompareFlag_NotEqual     = 6,
  }
}
