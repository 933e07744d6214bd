// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.SectionCommands.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // DuplicateTargetCommand_Click: no menu names it; IsDuplicateCommandCandidate/Target and ExecuteTargetCommand exist nowhere.
        private async void DuplicateTargetCommand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Handled is set before any early return, so the click stops bubbling on every path.
            e.Handled = true;
            Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile> target = null;
            List<Days.LrdImageItem.ImageFile> items = null;
            // The targets come from the GD.PL candidates only on the duplicate sidebar with a
            // Button as the source. Otherwise they come from the current selection.
            if (this.CurrentSideBarItem == Days.LrdConstant.LrdCurrentSideBar.Duplicate && e.OriginalSource is System.Windows.Controls.Button)
            {
                items = ((IEnumerable<Days.LrdImageItem.ImageFile>)this.GD.PL).Where(MainWindow.IsDuplicateCommandCandidate).ToList();
                // With no candidates, the handler returns before the loading marker starts.
                if (items.Count == 0)
                {
                    return;
                }
                Days.LrdImageItem.ImageFile first = null;
                try
                {
                    // First throws InvalidOperationException when no item matches, and each catch
                    // ends the handler silently.
                    first = items.First(MainWindow.IsDuplicateCommandTarget);
                }
                catch (ArgumentNullException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                // The first matching item is wrapped with Blank_Space as its command source.
                target = new Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile>(Days.LrdConstant.LrdCommandSource.Blank_Space, first);
            }
            else
            {
                items = this.GetValidGuidImageFiles(this.GetCurrentSelectionItems());
                target = this.GetCommandTargetImageFile(sender, e);
            }
            // The return value of this call is not used.
            this.GetViewdImageFile();
            try
            {
                this.LoadingMarker.Begin();
                Tuple<Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile>, List<Days.LrdImageItem.ImageFile>> parameter =
                    new Tuple<Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile>, List<Days.LrdImageItem.ImageFile>>(target, items);
                // Target and items travel as one tuple because StartNew's Action<object> takes a
                // single state argument. InvalidOperationException and NullReferenceException from
                // the run are swallowed.
                await this.GD.TaskStart(Task.Factory.StartNew(new Action<object>(this.ExecuteTargetCommand), parameter), MethodBase.GetCurrentMethod().Name);
            }
            catch (InvalidOperationException)
            {
            }
            catch (NullReferenceException)
            {
            }
        }
    }
}
