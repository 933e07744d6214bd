// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.SidebarSwitch.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // DisplayAssetFromDatabaseFunc: no caller; reads a property pane with LeftSideMenu/RightSideMenu/rowcount, which LrdPropertiesMain does not have.
        /// <summary>
        /// Exceptions thrown during the async work are caught here, since an async void method has
        /// no caller to observe them.
        /// </summary>
        private async void DisplayAssetFromDatabaseFunc(CancellationToken ct, bool flg = false)
        {
            try
            {
                // flgForComicCell stays true unless the main view mode is WINDOW_ATTACH_MODE. In
                // that mode the size calculation and the import button update are skipped, and
                // only the side menus are stretched.
                bool flgForComicCell = true;
                if ((LrdViewMode)GD[LrdGlobalConst.MAINVIEWMODE] == LrdViewMode.WINDOW_ATTACH_MODE)
                {
                    // The row spans are queued through BeginInvokeMethod rather than set in place,
                    // and both side menus span pmain.rowcount rows.
                    BeginInvokeMethod(() => {
                        pmain.LeftSideMenu.SetValue(Grid.RowSpanProperty, pmain.rowcount);
                        pmain.RightSideMenu.SetValue(Grid.RowSpanProperty, pmain.rowcount);
                    });
                    flgForComicCell = false;
                }
                EndCircle();
                if (flgForComicCell)
                {
                    importInfoParam.ClearSelectedItemSize();
                    // Begin(true) is paired with the Finish(true) that runs after the task's
                    // result has been applied to the buttons.
                    SizeLoadingMarker.Begin(true);
                    // The check box is disabled only while it is visible, and it is enabled again
                    // at the end under the same visibility test.
                    if (RegisteredCheckBox.Visibility == Visibility.Visible)
                        RegisteredCheckBox.IsEnabled = false;
                    // This runs on a pool thread under ct. The first item of the result comes from
                    // GetTotalAssetSize, and the second is whether any checked asset was found.
                    var task = Task.Factory.StartNew(() =>
                    {
                        var cancelResult = new Tuple<bool, bool>(false, false);
                        if (ct.IsCancellationRequested) return cancelResult; //Cancel時falseを返す
                        if (GD.PL == null) return cancelResult; //Asserまで削除されるとnullやけど
                        foreach (var one in GD.PL.getArray())
                        {
                            // With flg set, each item's bCheckItem is copied from checkItem, and a
                            // null checkItem counts as unchecked; cancellation is tested after
                            // every item.
                            if (flg)
                            {
                                bool alreadyImport = one.AlreadyImport;
                                one.bCheckItem = one.checkItem ?? false;
                            }
                            if (ct.IsCancellationRequested) return cancelResult; //Cancel時falseを返す
                        }
                        lock (GD.PL.addlock)//Sortとかで衝突しないように。
                        {
                            if (ct.IsCancellationRequested) return cancelResult; //Cancel時falseを返す
                            // GD.PL is tested again inside the lock because the loop above ran
                            // without holding it.
                            if (GD.PL == null) return cancelResult; //Asserまで削除されるとnullやけど
                            // An item is kept only when checkItem is exactly true and its Guid is
                            // not null. For example, three checked items, one of them with a null
                            // Guid, give an array of two.
                            LrdAssetID[] array = GD.PL.Where(p =>
                            {
                                var r = (true == p.checkItem) && (p.Guid != null);
                                return r;
                            }).Select(p =>
                            {
                                return p.Guid;
                            }).ToArray();
                            // The vector is disposed when the block exits, after GetTotalAssetSize
                            // has returned. When there is no current database, null is passed.
                            using (var set = new ILrdAssetIDVector(array))
                            {
                                return new Tuple<bool, bool>(importInfoParam.GetTotalAssetSize(GetCurrentDB() == null ? null : GetCurrentDB().get, set), array.Count() > 0);
                            }
                        }
                    }, ct);
                    var res = await GD.TaskStart(task,MethodBase.GetCurrentMethod().Name);
                    // A true first item returns at once, so nothing below runs.
                    if (res.Item1 == true)
                        return;
                    // The view mode is read again after the await. In attach mode both buttons are
                    // disabled whatever the task returned.
                    if ((LrdViewMode)GD[LrdGlobalConst.MAINVIEWMODE] == LrdViewMode.WINDOW_ATTACH_MODE)
                    {
                        RegisterFilesButton.IsEnable = false;
                        Import.IsEnable = false;
                    }
                    else
                    {
                        if (res.Item2 != null)
                        {
                            Import.IsEnable = res.Item2.Item1;
                            RegisterFilesButton.IsEnable = res.Item2.Item2;
                        }
                    }
                    SizeLoadingMarker.Finish(true);
                }
                if (RegisteredCheckBox.Visibility == Visibility.Visible)
                    RegisteredCheckBox.IsEnabled = true;
                // The three media filters are enabled on every path that reaches here, attach mode
                // included.
                this.ShowMovies.IsEnabled = true;
                this.ShowPhotos.IsEnabled = true;
                this.ShowAudios.IsEnabled = true;
            }
            catch (System.NullReferenceException)
            {
            }
            catch (System.InvalidOperationException)
            {
            }
            catch (System.OperationCanceledException)
            {

            }
        }
    }
}
