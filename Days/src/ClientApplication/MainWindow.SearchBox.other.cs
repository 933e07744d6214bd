// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.SearchBox.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // Button_Click_SearchMenu: another version's smart search bar (SmartSearchField, LrdSearchCriteria, ToggleView exist nowhere); the bar is opened and closed by SetSmartView (MainWindow.SmartSearch.cs).
        private async void Button_Click_SearchMenu(object sender, System.Windows.RoutedEventArgs e)
        {
            // The element named "SmartSearch" is cast with `as`, so a match of any other type
            // gives null. Its IsVisible value decides whether the toggle below runs.
            var f = this.FindName("SmartSearch") as ListBox;
            // The toggle runs only when the list box is not visible and the "RecentResult"
            // resource is a Storyboard. FindResource throws when the key is absent instead of
            // returning null.
            if (!((bool)f.IsVisible) && (this.FindResource("RecentResult") as System.Windows.Media.Animation.Storyboard) != null)
            {
                // The toggle delegate runs on a thread-pool thread and is awaited, so the rest of
                // the handler continues only after it ends. Any exception it throws is swallowed,
                // so a failed toggle never stops the bar from opening.
                await Task.Run(() => { 
                    try
                    {
                        ToggleView[1].Invoke(this, null);
                    }
                    catch { }
                });
            }

            // This check runs before the criteria are touched, and it is given the smart search
            // bar's row value.
            CheckOpenedSmartSearchBar(LrdViewRowDefine.SmartSearchBar);

            {
                // ThumbnailView の下に SmartSerach Bar を開く
                LrdSearchCriteria sci =  ((LrdSearchCriteria)((SmartSearchField)System.Windows.Application.Current.MainWindow).GetCommonData(LrdSearchCommonDataType.LrdSearchCommonData_Criteria));
                // The global entry for the smart album being edited chooses the branch. With an
                // ID, that catalog is loaded into the shared criteria and the result control
                // refreshes its date selections. Without one, the criteria are cleared.
                LrdSmartCatalogID id = (LrdSmartCatalogID)GD[LrdConstant.LrdGlobalConst.LRD_G_SMARTALBUM_EDIT];

                if (id != null)
                {
                    ((LrdSearchCriteria)((SmartSearchField)System.Windows.Application.Current.MainWindow).GetCommonData(LrdSearchCommonDataType.LrdSearchCommonData_Criteria)).LoadCatalog(id);
                    ((SmartSearchField)GD[LrdConstant.LrdGlobalConst.LRD_G_SMARTRESULT]).UpdateDateSelections();
                }
                else if((bool)((TextBox)((SmartSearchField)GD[LrdConstant.LrdGlobalConst.LRD_G_SMARTRESULT]).FindName("PresetText")).IsFocused)
                {
                    // If the result control's PresetText box has focus, the criteria are still
                    // cleared.
                    sci.Clear();
                    // This early return skips DisableChangeType, the list refill and the row
                    // resize, so the bar's layout stays as it was.
                    return;
                }else
                {
                    // With no album being edited and no focus in the preset box, the bar opens
                    // with empty criteria.
                    sci.Clear();
                }

                // The change-type controls are hidden before the bar's content is put in place.
                DisableChangeType(System.Windows.Visibility.Hidden);
                
                // The list is emptied first so that it ends up holding exactly one item: the
                // shared result control from global data.
                SmartSearch.Items.Clear();
                // The `as` cast adds null if the global entry is not a ContentControl.
                SmartSearch.Items.Add(GD[LrdConstant.LrdGlobalConst.LRD_G_SMARTRESULT] as ContentControl);
                // Items[0] is the control added just above.
                OpenSideCare(this.SmartSearch.Items[0] as ContentControl);
                // Row 2's rendered ActualHeight is passed together with 260d and the row index 2.
                ApplyGridLength(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[2].ActualHeight, 260d, 2);
            }
        }

        // MakeDeviceImportLogList: another version's import history (drives with serial numbers, LrdDailyID, LrdImportLogControl, history_device exist nowhere); the sidebar's import history is built by SetImportLogSelletedFromRect (MainWindow.ImportLogList.cs).
        public async Task MakeDeviceImportLogList()
        {
            // The drive list is read off the UI thread. InitItem also runs on the thread pool,
            // after the list is available.
            ILrdDriveIDVector driveVec = await Task.Run(() => { return GD.DB.DriveList(); });
            // A direct cast, so it throws InvalidCastException if the main window is not a
            // DBContainerInfo.
            DBContainerInfo content = (DBContainerInfo)Application.Current.MainWindow;
            await Task.Run(() => { content.InitItem(driveVec); });

            // Dispatcher.Invoke blocks until both lists are rebuilt, so the import log ID check
            // below sees the finished lists.
            App.Current.Dispatcher.Invoke(
                new Action(() =>
                {
                    // Delete events are switched on for both lists before items are added. Only
                    // history_device is set back to false below.
                    history_import.SetDeleteEvent(true);
                    history_device.SetDeleteEvent(true);
                    foreach (var drive in driveVec)
                    {
                        LrdAlbumEditBox importlog_item = new LrdAlbumEditBox();
                        importlog_item.MouseLeftDownBridge += ImportLogClickedHook;
                        // The icon path is drive path + serial + file name. For path "D:\" and
                        // serial "X" it is "D:\X\add.white.png". If that file is missing, NoChrome
                        // is set instead.
                        if(File.Exists(drive.path + LrdSerialNumber+@"\add.white.png"))
                            importlog_item.ImagePath = drive.path + LrdSerialNumber+ @"\add.white.png";
                        else
                            importlog_item.NoChrome = true;

                        // An empty label falls back to the bare name. Label "Photos" with name
                        // "E:" gives "Photos(E:)".
                        importlog_item.AlbumName = (string.IsNullOrEmpty(drive.label)) ? drive.name : String.Format("{0}({1})", drive.label, drive.name);
                        importlog_item.FinishItemProcess(drive, LrdSerialNumber);

                        history_device.AddItem(importlog_item);
                        // Each drive item is added unselected.
                        importlog_item.IsSelected = false;
                    }
                    history_device.SetDeleteEvent(false);

                    {
                        // Unlike the drive list, the import logs are read synchronously, inside
                        // the UI-thread delegate.
                        LrdImportLogVector importVector = GD.DB.ImportLogList();
                        foreach (var log in importVector)
                        {
                            LrdAlbumEditBox importlog_item = new LrdAlbumEditBox();
                            importlog_item.MouseLeftDownBridge += ImportLogClickedHook;
                            importlog_item.Value = LrdImportLogControl.GetImportLogName(log);
                            importlog_item.Tag = log;
                            // The name starts as the resource string. It is replaced only when the
                            // log belongs to a day and has a non-empty category.
                            importlog_item.AlbumName = LrdStringResources.GetString(LrdStringResource.LRDSTR_NO_CATEGORY_GUID);
                            ContextMenu menu = (ContextMenu)this.Resources["ImportLogContextMenu"];
                            importlog_item.ContextMenu = menu;

                            LrdDailyID id = LrdImportLogControl.SearchDayBelongings(log);

                            if (id != null)
                            {
                                string category = log.category();
                                if (category != string.Empty)
                                {
                                    importlog_item.AlbumName = id.ToLocalDayString(category);
                                }
                            }

                            // AddFirst puts each later log in front of the earlier ones, so logs
                            // A, B, C end up as C, B, A.
                            history_import.AddFirst(importlog_item);
                        }
                    }
                }));

            // The blank check runs only when global data holds a current import log ID.
            LrdImportLogID id2 = (LrdImportLogID)GD[LrdGlobalConst.ImportLogID];
            if (id2 == null)
            {
                return;
            }
            CheckHasBlank();
        }

        // CheckHasBlank and CheckHasBlankTagItem: no caller; CategoryOf, LrdCategoryID, AddThumbnailListView exist nowhere.
        internal void CheckHasBlank()
        {
            LrdImportLogID id = (LrdImportLogID)GD[LrdConstant.LrdGlobalConst.ImportLogID];
            // It returns early only when history_import exists and no ID is stored. In every other
            // case the lookup is queued.
            if (Sidebinding.history_import != null && id == null)
                return;
            // BeginInvoke queues the lookup on the UI thread without waiting, so CheckHasBlank
            // returns before the box is looked up.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LrdAlbumEditBox box = Sidebinding.history_import.GetItem(id);
                CheckHasBlankTagItem(id, box);
            }));
        }

        // (see above)
        private async void CheckHasBlankTagItem(LrdImportLogID id, LrdAlbumEditBox box)
        {
            // A new ID is built from the numeric id for the background query, and it is disposed
            // when the using block ends.
            using (LrdImportLogID _temp = new LrdImportLogID(id.id))
            {
                // The category query runs on the thread pool, and only its .first value is kept.
                LrdCategoryID _cat = (await Task.Run(() => { return this.GD.DB.CategoryOf(_temp); })).first;
                if (_cat == null)
                {
                    LrdImportLogID target = (LrdImportLogID)GD[LrdConstant.LrdGlobalConst.CurrentSideBar];
                    // Only when no category is found and this log is the sidebar's current item
                    // are its assets added to the thumbnail view as a one-element array.
                    if (_temp == target)
                    {
                        LrdAssetID[] assets = new LrdAssetID[] { target.ToLrdAssetID() };
                        AddThumbnailListView(AssetCriteria, assets);
                    }
                }
                else
                {
                    // When a category is found, the box is renamed to that category's local day
                    // string.
                    box.AlbumName = ((LrdCategoryID)_cat).ToLocalDayString();
                }
            }
        }
    }
}
