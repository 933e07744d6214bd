// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.AlbumCommands.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // SwitchItemsVisible: no caller; its worker SwitchItemsVisibleWork exists nowhere (Ctrl+H runs ChangeNonDisplayCondition).
        private async void SwitchItemsVisible(bool bVisible)
        {
            if (bCheckBypass)
                return;

            await switchItemVisibleTaskFactory.StartNew(SwitchItemsVisibleWork, bVisible);
        }
    }
}
