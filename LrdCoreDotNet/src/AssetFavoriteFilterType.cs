/// <summary>
/// Holds the favourite filters that asset criteria take (ILrdAssetCriteriaCreator.Favorite).
/// </summary>
public class AssetFavoriteFilterType {
  public enum FavoriteFilterList {
    ALL,
    FAVORITE
  }
}
