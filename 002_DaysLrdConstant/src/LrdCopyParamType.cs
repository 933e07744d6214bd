namespace Days.LrdConstant
{
  /// <summary>
  /// Implied values from 0. Any stored or passed number depends on this order.
  /// </summary>
  public enum LrdCopyParamType
  {
    Node,
    Files,
    Favorite,
    Catalog,
    Device,
    Taglist,
    Recursive,
    AssetID,
    ImportLogID,
    Canceled,
    NewAssetID
  }
}
