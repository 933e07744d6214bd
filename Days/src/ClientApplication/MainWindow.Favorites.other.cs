// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.Favorites.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // bAddRemovingFavorite: the build keeps MainWindow.xaml.cs's public field, which LrdContextMenu reads.
        bool bAddRemovingFavorite = false;
    }
}
