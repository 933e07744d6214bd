// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.ImportProgress.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // ImportClick: another version's import wizard (GD.UIDot, LrdCommonUIObjects exist nowhere); the detail view's import check box and the duplicate notifier open the import bar with Checked_ImportBar (MainWindow.Panes.cs).
		internal async void ImportClick(object sender, RoutedEventArgs e) {
			TransferGrid.Visibility = Visibility.Hidden;
			TransferProgressGrid.Visibility = Visibility.Visible;
			LoadingMarker.Begin();

			var result = await GD.UIDot.CallAsync(new LrdCommonUIObjects.TupleObject(LrdCommonUIObjects.UIState.STATE_IMPORT_WIZARD, sender as UIElement, null));

			// A null or false result means the wizard did not start an import, so the progress
			// display is reset.
			if(result == null || (result is bool == true && (bool)result == false)) {
				ProgressbarImport(null, null);
			}
			return;
		}
    }
}
