/*
 * Wires the main window's routed commands to their execute and can-execute handlers, and holds the
 * handlers for sorting, closing, rotation eligibility and shoot-date editing.
 * InitializeCommandBinding has to run before any of these commands can route to this window. The
 * sort commands all go through SortClick, which turns the command parameter into a column ID,
 * passes it to CheckOrderParameter and then redraws the header sort icon from the shared Order
 * field. Shoot-date editing reads the first selected asset's dates, shows a dialog, and applies
 * the chosen offset both to the database and to the in-memory image items.
 */
namespace Days.ClientApplication {
    public partial class MainWindow : System.Windows.Window, System.IDisposable {
        /// <summary>
        /// Registers one CommandBinding per command on this window, so only commands raised inside
        /// this window's element tree reach these handlers. A binding pairs an Executed handler
        /// with an optional CanExecute handler, and several commands share one handler. The four
        /// sort commands share SortClick and differ only in the predicate that enables them. The
        /// eight audio-monitor commands share both their handlers, so anything that tells them
        /// apart must come from the routed event args.
        /// </summary>
        private void InitializeCommandBinding() {
            // Delete is the only command here routed to a handler named as asynchronous; CanDelete
            // decides whether the menu and shortcut are enabled.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdDelete, new System.Windows.Input.ExecutedRoutedEventHandler(OnClickedEventHandlerAsync), new System.Windows.Input.CanExecuteRoutedEventHandler(CanDelete)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdRemoveAsset, new System.Windows.Input.ExecutedRoutedEventHandler(ContextMenu_Remove_Click), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedItems)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdRegisterFile, new System.Windows.Input.ExecutedRoutedEventHandler(RegisterFiles), new System.Windows.Input.CanExecuteRoutedEventHandler(CanRegisterFiles)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdRegisterFolder, new System.Windows.Input.ExecutedRoutedEventHandler(RegisterFolders), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            // Copy-to-folder is enabled by IsContainOnlineClip rather than the plain selection
            // check used by most item commands.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)CopytoFolderCommandif, new System.Windows.Input.ExecutedRoutedEventHandler(CopyFileClick_Command), new System.Windows.Input.CanExecuteRoutedEventHandler(IsContainOnlineClip)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)OpenCommandif, new System.Windows.Input.ExecutedRoutedEventHandler(ContextMenu_OpenWExplorer_Click), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedItems)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)TrashCleanif, new System.Windows.Input.ExecutedRoutedEventHandler(TrashCleanClick_Command), new System.Windows.Input.CanExecuteRoutedEventHandler(CanTrashClean)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)UndoCommand, new System.Windows.Input.ExecutedRoutedEventHandler(UndoCommnad), new System.Windows.Input.CanExecuteRoutedEventHandler(IsUndo)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)RedoCommand, new System.Windows.Input.ExecutedRoutedEventHandler(RedoCommnad), new System.Windows.Input.CanExecuteRoutedEventHandler(IsRedo)));
            // The standard Close command has no CanExecute handler, so WPF treats it as always
            // executable once it reaches this binding; CloseApplication_Command then does its own
            // guarding.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)System.Windows.Input.ApplicationCommands.Close, new System.Windows.Input.ExecutedRoutedEventHandler(CloseApplication_Command)));
            // These four sort bindings run the same SortClick handler; the column to sort by comes
            // from each command's parameter, and each predicate limits sorting to the view where
            // that list is shown (normal list, trash box, duplicates, import history).
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)SortCommanif, new System.Windows.Input.ExecutedRoutedEventHandler(SortClick), new System.Windows.Input.CanExecuteRoutedEventHandler(IsExecuteSortItem)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)SortTrashCommandif, new System.Windows.Input.ExecutedRoutedEventHandler(SortClick), new System.Windows.Input.CanExecuteRoutedEventHandler(IsTrashBoxAndImportSelectedItem)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)SortDupCommandif, new System.Windows.Input.ExecutedRoutedEventHandler(SortClick), new System.Windows.Input.CanExecuteRoutedEventHandler(IsDuplicateInSidebar)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)SortDeletedDateif, new System.Windows.Input.ExecutedRoutedEventHandler(SortClick), new System.Windows.Input.CanExecuteRoutedEventHandler(IsImprotHistory)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSwitchSidebar, new System.Windows.Input.ExecutedRoutedEventHandler(MenuSidebarClick), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSwitchPreview, new System.Windows.Input.ExecutedRoutedEventHandler(MenuPreviewClick), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSwitchProperty, new System.Windows.Input.ExecutedRoutedEventHandler(MenuPropertyClick), new System.Windows.Input.CanExecuteRoutedEventHandler(CanShowProperty)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)AddFavoriteCommanif, new System.Windows.Input.ExecutedRoutedEventHandler(Favorite_Click), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedItemsFvorite)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)RemovefileFromalbumCommandif, new System.Windows.Input.ExecutedRoutedEventHandler(RemoveFromAlbumClicked), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedItemsInAlbum)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSwitchNonDisplayItem, new System.Windows.Input.ExecutedRoutedEventHandler(SwitchNonDisplayItem), new System.Windows.Input.CanExecuteRoutedEventHandler(CanChangeNonDisplayItem)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)RoatateCommandif, new System.Windows.Input.ExecutedRoutedEventHandler(RotateCommandExecuted), new System.Windows.Input.CanExecuteRoutedEventHandler(CanRotation)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdGPXReadif, new System.Windows.Input.ExecutedRoutedEventHandler(GPX_reader_Command), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedItems)));
            // The lambda ignores the sender and the event args and calls setGPS with no arguments,
            // so nothing about the invoking element or its parameter reaches it.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdGPXDeleteif, new System.Windows.Input.ExecutedRoutedEventHandler((s, a) => setGPS()), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedItems)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdEditShootDate, new System.Windows.Input.ExecutedRoutedEventHandler(EditShootDate), new System.Windows.Input.CanExecuteRoutedEventHandler(CanEditShootDate)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdCreateAlbum, new System.Windows.Input.ExecutedRoutedEventHandler(MenuNewAblum), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)RemoveAlbumif, new System.Windows.Input.ExecutedRoutedEventHandler(RemoveContainer_Click), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedAlbum)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)RestoreFromTrashboxif, new System.Windows.Input.ExecutedRoutedEventHandler(Restore_Click), new System.Windows.Input.CanExecuteRoutedEventHandler(IsTrashBoxSelectedItem)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSearch, new System.Windows.Input.ExecutedRoutedEventHandler(MenuNewSearch), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSearchOffline, new System.Windows.Input.ExecutedRoutedEventHandler(OfflineSearchClicked), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSearchImportHistory, new System.Windows.Input.ExecutedRoutedEventHandler(ImportHistory_Click), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdRestoreOffline, new System.Windows.Input.ExecutedRoutedEventHandler(ResoreOfflineFile), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedOfflineItems)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSearchDuplicate, new System.Windows.Input.ExecutedRoutedEventHandler(DuplicateSearch_Click), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdHelp, new System.Windows.Input.ExecutedRoutedEventHandler(OpenHelpPage), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdChangePreviewMode, new System.Windows.Input.ExecutedRoutedEventHandler(ChangePreviewMode), new System.Windows.Input.CanExecuteRoutedEventHandler(CanChangePreviewMode)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdOpenWithApplication, new System.Windows.Input.ExecutedRoutedEventHandler(OpenWithApplication), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedItems)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdThumbnailContextMenu, new System.Windows.Input.ExecutedRoutedEventHandler(OpenThumbnailContextMenu), new System.Windows.Input.CanExecuteRoutedEventHandler(IsSelectedItems)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowSettingDialog, new System.Windows.Input.ExecutedRoutedEventHandler(ShowSettingDialog), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowTimelineView, new System.Windows.Input.ExecutedRoutedEventHandler(ShowTimelineView), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowCalendarView, new System.Windows.Input.ExecutedRoutedEventHandler(ShowCalendarView), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowThumbnailView, new System.Windows.Input.ExecutedRoutedEventHandler(ShowThumbnailView), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowDetailView, new System.Windows.Input.ExecutedRoutedEventHandler(ShowDetailView), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowAllItem, new System.Windows.Input.ExecutedRoutedEventHandler(ShowMoviePhoto_Command), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowStillItem, new System.Windows.Input.ExecutedRoutedEventHandler(ShowPhotosOnly_Command), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowMovieItem, new System.Windows.Input.ExecutedRoutedEventHandler(ShowMovieOnly_Command), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowAudioItem, new System.Windows.Input.ExecutedRoutedEventHandler(ShowAudioOnly_Command), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdZoomUp, new System.Windows.Input.ExecutedRoutedEventHandler(ZoomUp), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdZoomDown, new System.Windows.Input.ExecutedRoutedEventHandler(ZoomDown), new System.Windows.Input.CanExecuteRoutedEventHandler(IsNormalScreen)));
            // Playback controls (play/pause, frame stepping by 1 or 10, mute, volume, reset
            // position) all share CanPlayerControl, so they are enabled or disabled together.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdPlayPause, new System.Windows.Input.ExecutedRoutedEventHandler(PlayPause), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdNextFrame, new System.Windows.Input.ExecutedRoutedEventHandler(NextFramet), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdPrevFrame, new System.Windows.Input.ExecutedRoutedEventHandler(PrevFrame), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdNext10Frame, new System.Windows.Input.ExecutedRoutedEventHandler(Next10Framet), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdPrev10Frame, new System.Windows.Input.ExecutedRoutedEventHandler(Prev10Frame), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdMute, new System.Windows.Input.ExecutedRoutedEventHandler(Mute), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdVolumeUp, new System.Windows.Input.ExecutedRoutedEventHandler(VolumeUp), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdVolumeDown, new System.Windows.Input.ExecutedRoutedEventHandler(VolumeDown), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdResetPlayPosition, new System.Windows.Input.ExecutedRoutedEventHandler(ResetPlayPosition), new System.Windows.Input.CanExecuteRoutedEventHandler(CanPlayerControl)));
            // From here, bindings without a CanExecute handler are always enabled as far as this
            // window is concerned; any check has to happen inside the Executed handler itself.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdShowAudioPanel, new System.Windows.Input.ExecutedRoutedEventHandler(ShowAudioPanel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdChangeColorSpace, new System.Windows.Input.ExecutedRoutedEventHandler(ChangeColorSpace_Command)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdChangeSlateClamshell, new System.Windows.Input.ExecutedRoutedEventHandler(ChangeSlateClamshell)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)AddFavoriteFolderif, new System.Windows.Input.ExecutedRoutedEventHandler(AddRemoveFavoriteNode)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)FolderRegisterif, new System.Windows.Input.ExecutedRoutedEventHandler(RegisterFolders2)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)CopyAndRegisterif, new System.Windows.Input.ExecutedRoutedEventHandler(CopyToRegisterFoleder)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)CopyAndRegister2if, new System.Windows.Input.ExecutedRoutedEventHandler(RegisterSelectedFilesWithTags)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)CreateCatalogif, new System.Windows.Input.ExecutedRoutedEventHandler(CreateCatalog)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)OpenCommand2if, new System.Windows.Input.ExecutedRoutedEventHandler(OpenFolderClick2)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdRegisterCancel, new System.Windows.Input.ExecutedRoutedEventHandler(RegisterCancel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)AddFavoriteif, new System.Windows.Input.ExecutedRoutedEventHandler(AddfavoriteForNode)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)CopyAndRegisterAndAddFavorteif, new System.Windows.Input.ExecutedRoutedEventHandler(CopyToRegisterFolederAndAddfavorte)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)CopyAndRegisterAndCreateCatalogif, new System.Windows.Input.ExecutedRoutedEventHandler(CopyAndRegisterAndCreateCatalog)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)Ejectif, new System.Windows.Input.ExecutedRoutedEventHandler(EjectSelectedDevice)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdOSDDisplay, new System.Windows.Input.ExecutedRoutedEventHandler(OsdOnOffUpdate)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdZebraDisplay, new System.Windows.Input.ExecutedRoutedEventHandler(OnZebraDisplay)));
            // Snapshot is the one media-display command in this group that has its own enable
            // check.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSnapShot, new System.Windows.Input.ExecutedRoutedEventHandler(OnSnapShot), new System.Windows.Input.CanExecuteRoutedEventHandler(CanSnapShot)));
            // All eight channel-monitor commands share OnAudioMonitorChannel and
            // CanAudioMonitorChannel; adding a channel means another command plus another
            // identical binding here.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitorAll, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitor1ch, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitor2ch, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitor3ch, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitor4ch, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitor5ch, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitor6ch, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitor7ch, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdAudioMonitor8ch, new System.Windows.Input.ExecutedRoutedEventHandler(OnAudioMonitorChannel), new System.Windows.Input.CanExecuteRoutedEventHandler(CanAudioMonitorChannel)));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding((System.Windows.Input.ICommand)cmdSequecne, new System.Windows.Input.ExecutedRoutedEventHandler(SetSequence_Command)));
            // The upload menu item is not bound here; instead the command object becomes its
            // DataContext, so its XAML bindings resolve against that object.
            UploadMenuItem.DataContext = (object)UpLoadCommandif;
        }

        /// <summary>
        /// Hands out the Order field as it stands, the same value ChangeSortButton passes to the
        /// detail-view header when drawing the sort icon.
        /// </summary>
        internal Days.LrdConstant.LrdAssetOrderSetting GetCurrentOrder() {
            return Order;
        }

        /// <summary>
        /// Handles every sort command. The parameter must be a string, since the cast throws
        /// InvalidCastException for any other type; a null parameter goes on to CheckIDFromNumber
        /// unchanged.
        /// </summary>
        private void SortClick(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            string str = (string)e.Parameter;
            Days.LrdConstant.LrdDetailColumnID id = Days.LrdConstant.LrdDetailColumnID.ThumbNail;
            // Only the first element of the tuple from CheckIDFromNumber is used, as the column to
            // sort on.
            id = CheckIDFromNumber(str).Item1;
            // Runs before ChangeSortButton, because ChangeSortButton reads Order when it redraws
            // the header, so the icon reflects whatever this call leaves behind.
            CheckOrderParameter(id, true, false);
            ChangeSortButton(id);
        }

        /// <summary>
        /// Redraws the column sort icon, but only when the global current view is
        /// modeThumbnailDetail and the page in pageViewMode is an LrdThumbnailDetailView; in every
        /// other view it does nothing.
        /// </summary>
        internal void ChangeSortButton(Days.LrdConstant.LrdDetailColumnID id) {
            // GD returns an object that is cast to LrdViewMode, so the value stored under
            // CurrentView must be of that enum type or the cast throws; Equals then compares the
            // two enum values.
            if (((Days.LrdConstant.LrdViewMode)GD[Days.LrdConstant.LrdGlobalConst.CurrentView]).Equals((object) Days.LrdConstant.LrdViewMode.modeThumbnailDetail)) {
                LrdThumbnailDetailView currentPage = pageViewMode.CurrentPage as LrdThumbnailDetailView;
                if (currentPage != null) {
                    // All existing icons are cleared first, so at most one header shows a sort
                    // icon afterwards.
                    currentPage.ColumnSortIconClear();
                    Days.LrdImageItem.LrdHeaderString headerStrgin = currentPage.GetHeaderStrgin(id);
                    // If the page has no header for this column, the icons stay cleared and
                    // nothing is added.
                    if (headerStrgin != null) {
                        currentPage.ColumSortIconAdd(Order, headerStrgin);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the sort menu radio-style checks: the item passed in becomes checked and every
        /// other item is unchecked. Passing null or an item not in the menu unchecks them all.
        /// Every entry in SortHeader.Items must be a MenuItem, because the foreach casts each one.
        /// </summary>
        private void SetCheckMark(System.Windows.Controls.MenuItem in_item) {
            foreach (System.Windows.Controls.MenuItem item in (System.Collections.IEnumerable) SortHeader.Items) {
                if (item == in_item) {
                    item.IsChecked = true;
                } else {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Closes the full-screen window when full-screen mode is active and the main window
        /// otherwise.
        /// </summary>
        private void CloseApplication_Command(object sender, System.Windows.RoutedEventArgs e) {
            try {
                // While bClosing is set, repeated close requests (for example a second shortcut
                // press during shutdown) return at once instead of starting another close.
                if (bClosing) {
                    return;
                }
                if (IsFullScreenMode()) {
                    this.FullScreenWindow.Close();
                } else {
                    Close();
                }
            } catch {
            }
        }

        /// <summary>
        /// e.CanExecute starts false and is only ever set to true, so every early return leaves
        /// rotation disabled.
        /// </summary>
        private void CanRotation(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
            // With the trash box shown in the sidebar, rotation stays disabled whatever is
            // selected.
            if ((Days.LrdConstant.LrdCurrentSideBar)GD[Days.LrdConstant.LrdGlobalConst.CurrentSideBar] == Days.LrdConstant.LrdCurrentSideBar.Trash) {
                return;
            }

            var currentSelectionItems = GetCurrentSelectionItems();
            // Needs both conditions: no audio items in the selection, and at least one image file
            // with a valid GUID. A photo plus an audio clip gives false, and a single valid photo
            // gives true.
            if (!IsContainMediaType(currentSelectionItems, Days.LrdImageItem.MediaType.Audio) && IsContainValidGuidImageFile(currentSelectionItems)) {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Edits the shoot date of every asset in assetIDs by one offset. The dialog is seeded from
        /// the first asset only, and the offset the user sets is then applied to all of them. A
        /// null or empty vector returns before anything is read.
        /// </summary>
        public void EditShootDate(ILrdAssetIDVector assetIDs) {
            if (assetIDs == null || assetIDs.Count <= 0) {
                return;
            }
            // Only the first ID is used to read dates; the others are affected only through the
            // offset written further down.
            LrdAssetID first = System.Linq.Enumerable.First<LrdAssetID>(assetIDs);
            ILrdAsset asset = GD.DB.GetAsset(first);
            if (asset == null) {
                return;
            }
            // With no shoot date on the first asset the dialog is never shown and nothing changes
            // for any asset.
            ILrdAssetTime shootDate = ((ILrdAssetReader)asset).GetShootDate();
            if (shootDate == null) {
                return;
            }
            // Rebuilt from its component fields without a DateTimeKind; components outside
            // DateTime's valid ranges make the constructor throw ArgumentOutOfRangeException.
            var date = new System.DateTime(shootDate.GetYear(), shootDate.GetMonth(), shootDate.GetDay(), shootDate.GetHour(), shootDate.GetMinute(), shootDate.GetSecond());
            // If the alternate date read with GetShootDate(true) is missing, the dialog receives
            // default(DateTime), which is 0001-01-01 00:00:00.
            System.DateTime dateTime2 = default(System.DateTime);
            ILrdAssetTime shootDate2 = ((ILrdAssetReader)asset).GetShootDate(true);
            if (shootDate2 != null) {
                dateTime2 = new System.DateTime(shootDate2.GetYear(), shootDate2.GetMonth(), shootDate2.GetDay(), shootDate2.GetHour(), shootDate2.GetMinute(), shootDate2.GetSecond());
            }
            Days.JalveRio.LrdEditShootDialog lrdEditShootDialog = new Days.JalveRio.LrdEditShootDialog(date, dateTime2);
            // Checked after the dialog is built: with no current Application, the method returns
            // without showing it.
            if (System.Windows.Application.Current == null) {
                return;
            }
            // Owning it to the application's main window centres it over that window and keeps it
            // in front while it is modal.
            lrdEditShootDialog.Owner = System.Windows.Application.Current.MainWindow;
            lrdEditShootDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            System.Nullable<bool> result = lrdEditShootDialog.ShowDialog();
            // Continues only if the user confirmed (ShowDialog returned true) and chose a non-zero
            // offset; a cancel, a closed dialog or a zero difference leaves everything untouched.
            if (!(result == true) || !(lrdEditShootDialog.TimeDifference != System.TimeSpan.Zero)) {
                return;
            }
            // The offset goes to the database as whole seconds: TotalSeconds is truncated toward
            // zero by the int cast, so 90.7 seconds becomes 90 and -90.7 becomes -90, and the
            // value must fit in an int (about ±68 years).
            GD.DB.SetShootDateDifference(assetIDs, (long)(int)lrdEditShootDialog.TimeDifference.TotalSeconds);
            // Only a single-asset edit refreshes the shoot date shown by pmain, using the asset
            // object read before the update; multi-asset edits skip that refresh.
            if (assetIDs.Count == 1) {
                if (System.Windows.Application.Current == null) {
                    return;
                }
                // Uses the application's main window rather than this instance, so the refresh
                // goes to whichever MainWindow the Application holds.
                MainWindow mainWindow = System.Windows.Application.Current.MainWindow as Days.ClientApplication.MainWindow;
                if (mainWindow != null) {
                    mainWindow.pmain.UpdateShootDateTime(asset);
                }
            }
            // FindItem returns the in-memory image items for these IDs, so shifting their DTime
            // keeps the displayed lists in line with the database without reloading them.
            System.Collections.Generic.List<Days.LrdImageItem.ImageFile> imageFileList = GD.PL.FindItem(assetIDs);
            foreach (Days.LrdImageItem.ImageFile item in imageFileList) {
                // These items receive the full TimeSpan, not the whole-second value sent to the
                // database.
                item.DTime += lrdEditShootDialog.TimeDifference;
            }
        }

        /// <summary>
        /// Single-asset entry point: wraps the ID in a one-element vector, delegates to the vector
        /// overload, and disposes the vector in the finally block even if that overload throws.
        /// </summary>
        public void EditShootDate(LrdAssetID assetId) {
            // Compares against a null cast to LrdAssetID, so the type's own equality operator, if
            // it defines one, decides this check.
            if (assetId == (LrdAssetID)null) {
                return;
            }
            ILrdAssetIDVector iLrdAssetIDVector = new ILrdAssetIDVector();
            try {
                iLrdAssetIDVector.Add(assetId);
                EditShootDate(iLrdAssetIDVector);
            } finally {
                if (iLrdAssetIDVector != null) {
                    ((System.IDisposable)iLrdAssetIDVector).Dispose();
                }
            }
        }
    }
}
