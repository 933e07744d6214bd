// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.CommandHandlers.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // AddMyfavoriteClick: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
        internal async void AddMyfavoriteClick(object sender, RoutedEventArgs e)
        {
            LrdLogUtil.doInfolog(LrdLogUtil.LKEY_LOG_MA4, ImageFile.GetInfoLogParameters(this.m_main_Days_.oListViewControl.SelectedItems.OfType<ImageFile>()));

            //User action using happy.
            DaysHappyUserCount.Instance.UpdateHappyUserTimestamp(LrdConstant.HappyUserItem.Happyuser_MyFavorites, LrdConstant.HappyUserItemValue.Favorite);

            IList checkedImages = GetCurrentSelectionItems();
            for (int i = 0; i < checkedImages.Count; i++)
            {
                ImageFile file = checkedImages[i] as ImageFile;
                // The same id rule as the hide command applies. Items failing it are passed over
                // silently. Each database update is awaited in turn, so the grid refresh below
                // runs only after all of them.
                if (!(file.Guid == null || file.Guid.id.Equals(0) || file.Guid.id.Equals(ulong.MaxValue)))
                    await file.GetAsset().DBAssetApi.SetRightClickFav();
            }

            RefreshGridView(0);
        }

        // ChangeNonDisplayItem_Command: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
        private async void ChangeNonDisplayItem_Command(object sender, RoutedEventArgs e)
        {
            IList checkedImages = GetCurrentSelectionItems();
            ImageFile item = null;

            for (int i = 0; i < checkedImages.Count; i++)
            {
                item = checkedImages[i] as ImageFile;
                // Items with no Guid, or with an id of 0 or ulong.MaxValue, are skipped and have
                // no asset to update.
                if (null != item && item.Guid != (LrdAssetID)null && !item.Guid.id.Equals(0) && !item.Guid.id.Equals(ulong.MaxValue))
                {
                    ILrdAsset asset = item.GetAsset();
                    if (null != asset)
                    {
                        // Offline items are never toggled. The user is warned once per offline
                        // item, and the loop then continues with the rest.
                        if (item.Offline == true)
                        {
                            LrdMessageBoxResult i_rslt = LrdRadiantMessageBox.Show(GetActiveWindow(),
                                string.Empty,
                                string.Format(Properties.Resources.RES_v03_strDontChangeOfflineFile, item.fileName),
                                Properties.Resources.MB_SUCCESS_MESSAGE,
                                LrdMessageBoxButton.OK,
                                LrdMessageBoxImage.Warning);
                        }
                        else
                        {
                            // The hidden flag is toggled per item, so a mixed selection swaps each
                            // item's state rather than setting one state for all.
                            item.Hidden = !item.Hidden;

                            if (item.Hidden == true)
                                asset.DBAssetApi.SetHiddenSelectedForMoment();
                            else
                                asset.DBAssetApi.SetHiddenUnselectedForMoment();
                        }
                    }
                }
            }

            // The list is cleared before either branch repopulates it.
            m_main_Days_.oListViewControl.Clear();

            // Only the last item processed decides the view afterwards. If it ended up hidden, the
            // view switches to the non-display list built from the whole selection. Otherwise the
            // grid is refreshed in place.
            if (item != null && item.Hidden == true)
            {
                m_main_Days_.oListViewControl.CopyItemsTo_NonDisplayItem(checkedImages);
                m_main_Days_.oListViewControl.Refresh(1);

                GD["MAIN_CLIENT_DISPLAY_MODE"] = (int)LrdViewMode.LvwModeNonDisplayList;
                m_main_Days_.CalendarCanvas.Visibility = System.Windows.Visibility.Collapsed;

                m_main_Days_.calendarSlider.Visibility = System.Windows.Visibility.Collapsed;
                m_main_Days_.oListViewControl.gridViewSlider.Visibility = System.Windows.Visibility.Visible;

                // The combo box index is taken from the enum value. This relies on the toolbar
                // items being in LrdViewMode order.
                this.ToolbarViewCombo.SelectedItem = this.ToolbarViewCombo.Items[(int)LrdViewMode.LvwModeNonDisplayList];

                UpdateFileCountStatus();
            }
            else
            {
                RefreshGridView(1);
                UpdateFileCountStatus();
            }
        }

        // TrashRestoreClick_Commnad: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
        private async void TrashRestoreClick_Commnad(object sender, RoutedEventArgs e)
        {
            LogUtil.doInfo(LrdLogUtil.LKEY_LOG_RR3, "gggggggggg");

            IList checkedImages = GetCurrentSelectionItems();

            for (int i = 0; i < checkedImages.Count; i++)
            {
                ImageFile file = checkedImages[i] as ImageFile;
                // The id rule matches the other commands. Each restore is awaited before the
                // sidebar selection is reset.
                if (!(file.Guid == null || file.Guid.id.Equals(0) || file.Guid.id.Equals(ulong.MaxValue)))
                {
                    ILrdAsset asset = file.GetAsset();
                    await asset.DBAssetApi.SetRemovedUnselectedForMoment();
                }
            }

            //must change Library menu selection state when trashcan is in privious state after trash restored.
            (GD[(LrdGlobalConst)LrdGlobalConst.LKEY_CURRENT_SELECTED_LIB_TREE_ITEM] as ILrdUIControl).InvokeUIControl(LrdLibraryTreeViewInterface.Interface_SelectTreeItem, oGD.PreviousSelectedLibrarySideItem);
            StatusBarChange();
        }

        // RemoveFromLibrary_Command: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
        private async void RemoveFromLibrary_Command(object sender, RoutedEventArgs e)
        {
            // Only an explicit Cancel aborts. Any other result proceeds with the removal.
            LrdMessageBoxResult result = LrdRadiantMessageBox.Show(Properties.Resources.RES_v03_strDelFromLib,
                                                       Properties.Resources.SC_RADIANT_DAYS,
                                                       LrdMessageBoxButton.OKCancel,
                                                       LrdMessageBoxImage.Warning);
            if (result == LrdMessageBoxResult.Cancel)
                return;

            //get all selected items
            IList checkedImages = GetCurrentSelectionItems();

            //mark as Removed 
            for (int i = 0; i < checkedImages.Count; i++)
            {
                ImageFile file = checkedImages[i] as ImageFile;
                if (!(file.Guid == null || file.Guid.id.Equals(0) || file.Guid.id.Equals(ulong.MaxValue)))
                {
                    ILrdAsset asset = file.GetAsset();
                    // Removal marks the asset as removed rather than deleting the file.
                    await asset.DBAssetApi.SetRemovedSelectedForMoment();
                }
            }

            RefreshGridView(1);
            //StatusBar show how many files are selected now.
            UpdateFileCountStatus();
        }

        // OpenFolderClick: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
        /// <summary>
        /// The folder of the first valid selected item is opened. If there is none, or opening it
        /// fails, the preview's current item is tried instead.
        /// </summary>
        private async void OpenFolderClick(object sender, RoutedEventArgs e)
        {
            List<ImageFile> selectedFiles = GetValidGuidImageFiles(GetCurrentSelectionItems());

            if (selectedFiles.Count > 0)
            {
                ImageFile file = selectedFiles[0];

                if (LrdMenuCommand.ExplorerFolder(file))
                    return;
            }

            // A text preview or an empty preview has no player to release, so the method stops
            // here.
            if (PreviewPane.Content == null || PreviewPane.Content is LrdPreviewForText)
                return;

            // The player element is detached from the shared host and re-registered, and the
            // player instance is released, before Explorer opens the file's folder.
            MediaElement mediaElement = (PreviewPane.Content as LrdPreviewForVideo).oImagePane;
            Workspace.Instance.PlayerHost.RemoveElement(mediaElement);
            Workspace.Instance.SetPlayerInstance(mediaElement);

            //not processes audio-only item.
            if (PreviewPane.DataContext is ClipItem)
                return;

            await ReleasePlayerInstance(true);

            ImageFile selectedFile = PreviewPane.DataContext as ImageFile;
            if (selectedFile == null)
                return;
            // Offline files have no local folder to show.
            if (selectedFile.Offline == true)
                return;

            LrdMenuCommand.ExplorerFolder(selectedFile);
        }

        // NeedUpdateUpload: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
        private static async Task<bool> NeedUpdateUpload(object _main)
        {
            LrdMenuNode loadAssetTree = new LrdMenuNode(null, LrdMenuNode.LrdMenuNodeType.LOAD_ASSET_TREE, null);
            return await loadAssetTree.AsynShowDialog();
        }

        // UploadFileClick_Command and UploadFileClick_Command2: another version's upload (Flickr, an empty body); Ctrl+U runs UploadCurrentSelection (MainWindow.Upload.cs).
        private async void UploadFileClick_Command(object sender, RoutedEventArgs e)
        {
            (GD["FLICKR_LOGOUT"] as LrdNetwork.LrdFlickrUploader).Logout();
            UploadFileClick_Command2();
        }

        // (see above)
        private static async void UploadFileClick_Command2(object sender = null)
        {
        }
    }
}
