/*
 * Identifiers for copy-operation parameters, numbered implicitly in declaration order, so Node is
 * 0 and NodeOption is 26; adding a member anywhere but the end renumbers those after it.
 */
namespace Days.LrdConstant
{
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
    NewAssetID,
    AlbumIndex,
    AppendIn,
    CurrentTreeItem,
    DuplicateArray,
    ERROR_COPY,
    FilePath,
    FilterAllClear,
    FOLDER_ITEM,
    FolderId,
    GeneratePreview,
    kConvFromNLE,
    KEAssetIDVector,
    LRD_COPY_PARAM_TYPE_DELATE_TOTAL_INDICATOR,
    LRD_COPYPARAM_NORMALPATH,
    MediaId,
    NodeOption
  }
}
