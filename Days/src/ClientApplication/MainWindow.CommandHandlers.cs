/*
 * Handlers for the main window's routed commands. Executed handlers register folders, copy files,
 * restore offline items, open a clip in its default application, switch view modes, zoom and drive
 * the media player. CanExecute handlers enable commands from the current selection, sidebar, view
 * mode and full-screen state, which they read through the GD indexer. WPF starts CanExecute at
 * false, so handlers that only ever set true, or that return early, leave a command disabled in
 * every other case. Several player handlers end by calling ActiveWindow so that focus returns to
 * whichever window is showing content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using System.Threading.Tasks;

using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Taskbar;
using System.IO;

using Days.LrdConstant;
using Days.Properties;
using Days.LrdGlobalDataName;

using Days.JalveRio;
using Days.LrdImageItem;
using Days.Commnad;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;


namespace Days.ClientApplication
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Shows a multi-select folder picker and resolves each chosen folder to a device node
        /// through the device manager. Each node is queued on oTask as a register command with
        /// progress callbacks. An ILrdCoreException thrown for one folder ends the loop and is
        /// swallowed, so folders after it are not queued.
        /// </summary>
        private void RegisterFolders(object sender, RoutedEventArgs e)
        {
            // The using block disposes the dialog on every exit, including the early return on
            // cancel.
            using (CommonOpenFileDialog dlg = new CommonOpenFileDialog())
            {
                try
                {
                    dlg.EnsureReadOnly = true;
                    dlg.IsFolderPicker = true;
                    dlg.AllowNonFileSystemItems = false;
                    dlg.Multiselect = true;
                    dlg.Title = Properties.Resources.RES_v03_strAddfolderTolibrary;

                    // Any result other than Ok returns before anything is queued.
                    if (dlg.ShowDialog() != CommonFileDialogResult.Ok)
                        return; // cancel senario

                    IEnumerable<string> selected_paths = dlg.FileNames;
                    ILrdMediaDeviceManager oDevMgr = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                    foreach (string patha in selected_paths)
                    {
                        // Paths are converted to URI form before lookup, and folders without a
                        // device node are skipped.
                        ILrdMediaDeviceNode node = oDevMgr.GetDeviceNode(DaysCore.ConvertFilePathToURI(patha));
                        if (node == null)
                            continue;

                        // The register command gets an empty parameter dictionary.
                        System.Collections.Generic.Dictionary<LrdCopyParamType, object> copyParam = new System.Collections.Generic.Dictionary<LrdCopyParamType, object>();
                        Days.QueuedCommand.LrddbRegisterNode copy = new Days.QueuedCommand.LrddbRegisterNode(Properties.Resources.RES_v03_strRegister,
                                            copyParam, null);
                        // Events are wired before the command is handed to oTask, so its begin,
                        // update and end go to ProgressbarStart, UpdateLibrary2 and
                        // ProgressbarEnd.
                        copy.UIBegin += new UIBeginHandler(ProgressbarStart);
                        copy.UIUpdate += new UIUpdateHandler(UpdateLibrary2);
                        copy.UIEnd += new UIEndHander(ProgressbarEnd);
                        oTask.addOperation(copy, node);
                    }
                }
                catch (ILrdCoreException)
                {
                }
            }
        }

        /// <summary>
        /// Works out which UI element raised a command and which ImageFile it targets, returning
        /// the source kind with the file. An Image source is checked first, whatever the parameter.
        /// Without a usable parameter, a ListBoxItem maps to GridView and a Button maps to the
        /// preview pane's data context. The fallback is SearchClip with a null file, so Item2 can
        /// be null and callers must check it.
        /// </summary>
        private Tuple<LrdConstant.LrdCommandSource, ImageFile> GetCommandTargetImageFile(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is Image)
            {
                return new Tuple<LrdConstant.LrdCommandSource, ImageFile>(LrdCommandSource.Image, (e.OriginalSource as Image).DataContext as ImageFile);
            }

            ExecutedRoutedEventArgs ev = e as ExecutedRoutedEventArgs;
            // This branch is taken when the args are plain RoutedEventArgs or the command carries
            // no parameter, a string or a sidebar value.
            if (ev == null || ev.Parameter == null ||
               ev.Parameter is string || ev.Parameter is LrdCurrentSideBar) //string type parameter is constant value in grid view
            {
                if (e.OriginalSource is ListBoxItem)
                {
                    return new Tuple<LrdConstant.LrdCommandSource, ImageFile>(LrdCommandSource.GridView, (e.OriginalSource as ListBoxItem).Content as ImageFile);
                }
                else if (e.OriginalSource is Button)
                {
                    return new Tuple<LrdCommandSource, ImageFile>(LrdCommandSource.Preview, PreviewPane.DataContext as ImageFile);
                }
            }
            else
            {
                //if event is from preview window, just check Enter key,
                Tuple<object, KeyEventArgs> keyargs = ev.Parameter as Tuple<object, KeyEventArgs>;
                // A key-tuple parameter counts only for Enter outside full screen. Enter on a list
                // item in normal mode gives GridView, while the same key in full screen falls
                // through to SearchClip with null.
                if (keyargs != null && keyargs.Item2.Key == Key.Return && !IsFullScreenMode())
                {
                    if (e.OriginalSource is ListBoxItem)
                    {
                        return new Tuple<LrdConstant.LrdCommandSource, ImageFile>(LrdCommandSource.GridView, (e.OriginalSource as ListBoxItem).Content as ImageFile);
                    }
                }
            }
            return new Tuple<LrdConstant.LrdCommandSource, ImageFile>(LrdCommandSource.SearchClip, null);
        }

        /// <summary>
        /// Reads a static flag on LrdMenuCommand, so every instance shares it; CanTrashClean uses
        /// it to keep trash cleaning disabled while the flag is set.
        /// </summary>
        public bool IsTrashCleaning
        {
            get
            {
                return LrdMenuCommand.IsTrashClean;
            }
        }

        /// <summary>
        /// A fresh LrdMenuCommand is created per click; progress is shared only through that static
        /// flag.
        /// </summary>
        private void TrashCleanClick_Command(object sender, RoutedEventArgs e)
        {
            new LrdMenuCommand().TrashCleanCommand();
        }

        /// <summary>
        /// Collects the asset IDs of the selected image files and passes them to CopyFiles together
        /// with the current criteria. getCurrentCriteria is paired with releaseCurrentCriteria in
        /// the finally block, so the release runs even when CopyFiles throws. The inner catch
        /// swallows every exception from the copy.
        /// </summary>
        private void CopyFileClick_Command(object sender, RoutedEventArgs e)
        {
            try
            {
                List<LrdAssetID> toCopy = new List<LrdAssetID>();

                var checkedImages = GetValidGuidImageFiles(GetCurrentSelectionItems()).OfType<ImageFile>();
                // With no valid selection the method returns before any criteria are taken, so no
                // release is needed.
                if (checkedImages.Count() == 0)
                    return;

                // Files whose Guid is null or has id 0 are skipped, so toCopy can be shorter than
                // checkedImages.
                foreach (var file in checkedImages)
                    if (file.Guid != null && !file.Guid.id.Equals(0))
                        toCopy.Add(new LrdAssetID(file.Guid.id));

                LrdMenuCommand command = new LrdMenuCommand();
                try
                {
                    command.CopyFiles(toCopy, getCurrentCriteria());
                }
                catch
                {
                }
                finally
                {
                    releaseCurrentCriteria();
                }
            }
            catch (ILrdCoreException)
            {

            }
        }

        /// <summary>
        /// The SearchClip parameter always enables the command, and an empty or null selection
        /// disables it. Timeline view also needs at least one valid-guid image file in the
        /// selection, while other views accept any selection. CanChangeNonDisplayItem reuses this
        /// rule.
        /// </summary>
        private void IsSelectedItems(object sender, CanExecuteRoutedEventArgs e)
        {
            //search clip passes the selected items check
            if (e.Parameter as string == "SearchClip")
            {
                e.CanExecute = true;
                return;
            }

            IList appliableItems = GetCurrentSelectionItems();
            if (appliableItems == null || appliableItems.Count == 0)
            {
                e.CanExecute = false;
                return;
            }

            if ((LrdViewMode)GD[(LrdGlobalConst)LrdGlobalConst.CurrentView] == LrdViewMode.modeTimeline)
            {
                e.CanExecute = IsContainValidGuidImageFile(appliableItems);
            }
            else
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Opens the offline-restore dialog modally, owned by this window, for either the selected
        /// items or every item in GD.PL. The window size saved in the layout settings is applied
        /// first and written back after the dialog closes, so the next opening reuses it.
        /// </summary>
        private void ResoreOfflineFile(object sender, ExecutedRoutedEventArgs e)
        {
            LrdOfflineRestore offlineWindow = new LrdOfflineRestore();

            offlineWindow.Owner = this;

            LayoutSetting oLayoutSettingData = (LayoutSetting)GD[Days.LrdConstant.LrdGlobalConst.LayoutSetting];
            // Zero means no size has been saved yet; with width 800 and height 0 the dialog keeps
            // its default size.
            if (oLayoutSettingData.Offline_Height != 0 && oLayoutSettingData.Offline_Width != 0)
            {
                offlineWindow.Width = oLayoutSettingData.Offline_Width;
                offlineWindow.Height = oLayoutSettingData.Offline_Height;
            }

            // With the "thumbnail" parameter only valid-guid selected items are passed; otherwise
            // the whole GD.PL list is passed.
            if (e.Parameter as string == "thumbnail")
            {
                List<ImageFile> checkedImage = GetValidGuidImageFiles(GetCurrentSelectionItems());
                List<LrdAssetID> guids = checkedImage.Select(p => p.Guid).ToList();
                offlineWindow.SetAssetIDs(guids);
            }
            else
            {
                List<LrdAssetID> guids = GD.PL.Select(p => p.Guid).ToList();
                // An empty GD.PL returns before the dialog is shown, which also skips saving its
                // size.
                if (guids.Count == 0) return;
                offlineWindow.SetAssetIDs(guids);
            }

            offlineWindow.ShowDialog();

            // Runs after ShowDialog returns, so it stores the size the user left the dialog at.
            oLayoutSettingData.Offline_Width = offlineWindow.Width;
            oLayoutSettingData.Offline_Height = offlineWindow.Height;
        }

        /// <summary>
        /// With the "thumbnail" parameter any non-empty selection enables the command. Otherwise it
        /// is enabled only in the Offline sidebar while GD.PL has items; other sidebars leave it at
        /// the default false.
        /// </summary>
        private void IsSelectedOfflineItems(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter as string == "thumbnail")
            {
                IList appliableItems = GetCurrentSelectionItems();
                if (appliableItems == null || appliableItems.Count == 0)
                {
                    e.CanExecute = false;
                    return;
                }

                e.CanExecute = true;
                return;
            }

            if (CurrentSideBarItem == LrdCurrentSideBar.Offline)
            {
                e.CanExecute = GD.PL.Count > 0 ? true : false;
            }
        }

        /// <summary>
        /// The favorite command is disabled when nothing is selected or the sidebar is Hidden.
        /// Timeline view additionally requires a valid-guid image file, as in IsSelectedItems.
        /// </summary>
        private void IsSelectedItemsFvorite(object sender, CanExecuteRoutedEventArgs e)
        {
            IList appliableItems = GetCurrentSelectionItems();

            if (appliableItems == null || appliableItems.Count == 0 || (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Hidden)
            {
                e.CanExecute = false;
                return;
            }

            if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.modeTimeline)
            {
                e.CanExecute = IsContainValidGuidImageFile(appliableItems);
            }
            else
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// CanExecute is reset to false first. It turns true only when the sidebar is visible and
        /// at least one selected item has a nonzero asset id and is online.
        /// </summary>
        private void CanUploadVideo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            IList selectedItems = GetCurrentSelectionItems();

            if (selectedItems == null || selectedItems.Count == 0 || (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Hidden)
            {
                return;
            }

            // For example, with one offline item and one online item with id 5, the online item is
            // found and the command is enabled.
            ImageFile candidate = selectedItems.Cast<ImageFile>().FirstOrDefault(
                p => (p.Guid != null && p.Guid.id != 0) && (p.Offline == false));
            e.CanExecute = candidate != null ? true : false;
        }

        /// <summary>
        /// Needs a selection and an active album ID in GD; otherwise CanExecute stays at its
        /// default.
        /// </summary>
        private void IsSelectedItemsInAlbum(object sender, CanExecuteRoutedEventArgs e)
        {
            IList appliableItems = GetCurrentSelectionItems();

            if (appliableItems != null && appliableItems.Count != 0 && GD[LrdGlobalConst.LbName_ActiveAlbumID] != null)
            {
                e.CanExecute = true;
            }
        }

        private void IsSelectedAlbum(object sender, CanExecuteRoutedEventArgs e)
        {
            // Returning here leaves the command disabled while the full-screen window lies above
            // the browser; the handlers below use the same guard.
            if (IsFullScreenAndIntersect)
                return;

            if (GD[LrdGlobalConst.LbName_ActiveAlbumID] != null)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Enabled only in the Trash sidebar when the selection holds at least one valid-guid image
        /// file.
        /// </summary>
        private void IsTrashBoxSelectedItem(object sender, CanExecuteRoutedEventArgs e)
        {
            if (IsFullScreenAndIntersect)
                return;

            if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Trash)
            {
                IList appliableItems = GetCurrentSelectionItems();
                e.CanExecute = IsContainValidGuidImageFile(appliableItems);
            }
        }

        /// <summary>
        /// Enabled in the Trash or ImportLog sidebar, but only in views other than calendar and
        /// timeline.
        /// </summary>
        private void IsTrashBoxAndImportSelectedItem(object sender, CanExecuteRoutedEventArgs e)
        {
            if (IsFullScreenAndIntersect)
                return;

            LrdCurrentSideBar sidabar = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
            LrdViewMode viewMode = (LrdViewMode)GD[LrdGlobalConst.CurrentView];

            if (sidabar == LrdCurrentSideBar.Trash || sidabar == LrdCurrentSideBar.ImportLog)
            {
                if (viewMode != LrdViewMode.modeCalendar && viewMode != LrdViewMode.modeTimeline)
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// Unlike its neighbours, this reads the sidebar through CurrentSideBarItem instead of GD.
        /// </summary>
        private void IsDuplicateInSidebar(object sender, CanExecuteRoutedEventArgs e)
        {
            if (IsFullScreenAndIntersect)
                return;

            LrdViewMode viewMode = (LrdViewMode)GD[LrdGlobalConst.CurrentView];

            if (CurrentSideBarItem == LrdCurrentSideBar.Duplicate)
            {
                if (viewMode != LrdViewMode.modeCalendar && viewMode != LrdViewMode.modeTimeline)
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// Same view rule as above, restricted to the ImportLog sidebar.
        /// </summary>
        private void IsImprotHistory(object sender, CanExecuteRoutedEventArgs e)
        {
            if (IsFullScreenAndIntersect)
                return;

            LrdCurrentSideBar sidabar = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
            LrdViewMode viewMode = (LrdViewMode)GD[LrdGlobalConst.CurrentView];

            if (sidabar == LrdCurrentSideBar.ImportLog)
            {
                if (viewMode != LrdViewMode.modeCalendar && viewMode != LrdViewMode.modeTimeline)
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// Sorting is available in any view except calendar and timeline.
        /// </summary>
        private void IsExecuteSortItem(object sender, CanExecuteRoutedEventArgs e)
        {
            if (IsFullScreenAndIntersect)
                return;

            LrdViewMode viewMode = (LrdViewMode)GD[LrdGlobalConst.CurrentView];

            if (viewMode != LrdViewMode.modeCalendar && viewMode != LrdViewMode.modeTimeline)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Queries the database for the number of trashed assets on every evaluation. The command
        /// is enabled only when that number is nonzero and no clean is running.
        /// </summary>
        private void CanTrashClean(object sender, CanExecuteRoutedEventArgs e)
        {
            if (IsFullScreenAndIntersect)
                return;

            if (IsTrashCleaning)
                return;

            uint trash_cnt = GD.DB.GetCountOfAsset(null, ILrdContentDB.AssetStateFilter.TrashOnly);

            if (trash_cnt == 0)
                e.CanExecute = false;
            else
                e.CanExecute = true;
        }

        private void IsNormalScreen(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsFullScreenAndIntersect;
        }

        /// <summary>
        /// True only when full-screen mode is active and the full-screen window reports
        /// IsAboveBrowser. Many CanExecute handlers use it to disable main-window commands in that
        /// state.
        /// </summary>
        bool IsFullScreenAndIntersect
        {
            get
            {
                if (IsFullScreenMode() && FullScreenWindow.IsAboveBrowser)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Delegates to the same rules as IsSelectedItems.
        /// </summary>
        private void CanChangeNonDisplayItem(object sender, CanExecuteRoutedEventArgs e)
        {
            IsSelectedItems(sender, e);
        }

        /// <summary>
        /// Uses the file the command came from, falling back to the current selection, and returns
        /// when neither exists. In normal mode the preview image is set before switching. The
        /// overload then gets the opposite of the current full-screen state, so each call toggles
        /// the mode.
        /// </summary>
        private void ChangePreviewMode(object sender, RoutedEventArgs e)
        {
            Tuple<LrdConstant.LrdCommandSource, ImageFile> source = GetCommandTargetImageFile(sender, e);
            ImageFile file = null;
            if (source.Item2 == null)
            {
                file = GetSelectedImageFile();
            }
            else
            {
                file = source.Item2;
            }

            if (file == null)
                return;

            if (IsFullScreenMode() == false)
            {
                SetPreviewImage(file);
            }

            ChangePreviewMode(!IsFullScreenMode());
        }

        /// <summary>
        /// Returns disabled unless some UIElement has keyboard focus. Outside full screen, a
        /// focused TextBox also disables the command. Otherwise it needs a valid-guid image file in
        /// the selection.
        /// </summary>
        private void CanChangePreviewMode(object sender, CanExecuteRoutedEventArgs e)
        {
            UIElement focused = Keyboard.FocusedElement as UIElement;
            if (focused == null)
                return;

            if (IsFullScreenMode() || !(focused is TextBox))
            {
                IList appliableItems = GetCurrentSelectionItems();
                if (IsContainValidGuidImageFile(appliableItems))
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// Opens the original file of the first selected item with a nonzero asset id through
        /// Process.Start, which lets the shell pick the associated application. Offline items do
        /// nothing. Missing files, shell failures and disposed objects are caught and ignored.
        /// </summary>
        private void OpenWithApplication(object sender, RoutedEventArgs e)
        {
            IList checkedImages = GetCurrentSelectionItems();

            if (checkedImages == null || checkedImages.Count == 0)
                return;

            // Only the first matching item is opened; the rest of the selection is ignored.
            ImageFile image = checkedImages.Cast<ImageFile>().FirstOrDefault(
                p => (p.Guid != null && p.Guid.id != 0));
            if (image == null)
                return;

            if (image.Offline == false)
            {
                try
                {
                    ILrdAsset asset = image.GetAsset();
                    if (asset != null)
                    {
                        string filePath = asset.GetPath(ILrdAsset.PathType.kTypeOriginal);
                        if (!(string.IsNullOrEmpty(filePath)))
                        {
                            System.Diagnostics.Process.Start(filePath);
                        }
                    }
                }
                catch (System.ComponentModel.Win32Exception)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (FileNotFoundException)
                {
                }
            }
        }

        /// <summary>
        /// Uses the same online test as CanUploadVideo but ignores the sidebar; an empty selection
        /// leaves the default false.
        /// </summary>
        private void IsContainOnlineClip(object sender, CanExecuteRoutedEventArgs e)
        {
            IList appliableItems = GetCurrentSelectionItems();

            if (appliableItems != null && appliableItems.Count > 0)
            {
                ImageFile candidate = appliableItems.Cast<ImageFile>().FirstOrDefault(p => (p.Guid != null && p.Guid.id != 0) && (p.Offline == false));
                e.CanExecute = candidate != null ? true : false;
            }
        }

        private void OpenThumbnailContextMenu(object sender, RoutedEventArgs e)
        {
            SpecifiedContextEvent(null, GetPreviewImage(), false);
        }

        /// <summary>
        /// Reacts to the view-mode combo box, ignoring events with no added item and any change
        /// while bViewModeCheck is set. The item's Tag is parsed to LrdViewMode ignoring case, so
        /// "modecalendar" gives modeCalendar. Modes outside the four cases are ignored.
        /// </summary>
        private void ViewModeChanged(object seder, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;

            if (bViewModeCheck)
                return;

            ComboBoxItem viewModeItem = e.AddedItems[0] as ComboBoxItem;

            LrdViewMode changedLVM = (LrdViewMode)Enum.Parse(typeof(LrdViewMode),
                                                             viewModeItem.Tag as string,
                                                             true);

            switch (changedLVM)
            {
                case LrdViewMode.modeTimeline:
                    UpdateViewMode(LrdViewMode.modeTimeline);
                    break;

                case LrdViewMode.modeCalendar:
                    UpdateViewMode(LrdViewMode.modeCalendar);
                    break;

                case LrdViewMode.modeThumbnailDetail:
                    UpdateViewMode(LrdViewMode.modeThumbnailDetail);
                    break;

                case LrdViewMode.modeThumbnail:
                    UpdateViewMode(LrdViewMode.modeThumbnail);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// This handler and the three after it call UpdateViewMode directly, without going through
        /// the combo box.
        /// </summary>
        private void ShowTimelineView(object sender, RoutedEventArgs e)
        {
            UpdateViewMode(LrdViewMode.modeTimeline);
        }

        private void ShowCalendarView(object sender, RoutedEventArgs e)
        {
            UpdateViewMode(LrdViewMode.modeCalendar);
        }

        private void ShowThumbnailView(object sender, RoutedEventArgs e)
        {
            UpdateViewMode(LrdViewMode.modeThumbnail);
        }

        private void ShowDetailView(object sender, RoutedEventArgs e)
        {
            UpdateViewMode(LrdViewMode.modeThumbnailDetail);
        }

        private void ZoomUp(object sender, RoutedEventArgs e)
        {
            Zoom(true);
        }

        private void ZoomDown(object sender, RoutedEventArgs e)
        {
            Zoom(false);
        }

        /// <summary>
        /// Moves whichever slider is visible, the zoom slider first and otherwise the calendar
        /// slider. The step is the larger of SmallChange and a tenth of the range. With Minimum 0,
        /// Maximum 100 and SmallChange 1 the step is 10, so 50 becomes 60. The WPF slider coerces
        /// values into its range, so 95 plus 10 ends at 100.
        /// </summary>
        private void Zoom(bool up)
        {
            Slider slider = zoomSlider.IsVisible ? zoomSlider : calendarSlider;

            if (slider != null)
            {
                double step = Math.Max(slider.SmallChange,
                                       (slider.Maximum - slider.Minimum) / 10.0);
                if (up)
                {
                    slider.Value = slider.Value + step;
                }
                else
                {
                    slider.Value = slider.Value - step;
                }
            }
        }

        /// <summary>
        /// Enabled only when the preview holds a movie and either full screen is active or
        /// ToolbarPreview.IsChecked equals "true", compared ignoring case.
        /// </summary>
        private void CanPlayerControl(object sender, CanExecuteRoutedEventArgs e)
        {
            ImageFile file = GetPreviewImage();
            if (file == null || 
                file.mediaType != MediaType.Movie)
                return;

            if (IsFullScreenMode() || string.Compare(ToolbarPreview.IsChecked, "true", true, CultureInfo.CurrentCulture) == 0)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Toggles playback, ignoring auto-repeated key presses so that holding the key does not
        /// flip the state over and over. Any state other than Play starts playback. A pause from a
        /// button also brings up the video controls on the visible pane, plus the popup when full
        /// screen lies above the browser.
        /// </summary>
        private void PlayPause(object sender, RoutedEventArgs e)
        {
            Tuple<object, KeyEventArgs> arg = (e as ExecutedRoutedEventArgs).Parameter as Tuple<object, KeyEventArgs>;
            if (arg != null && arg.Item2.IsRepeat)
                return;

            ILrdMediaPlayer player = GetPlayerInstance();
            if (player == null)
                return;

            if (player.GetState() != LrdMediaPlayerState.Play)
            {
                player.Play();
            }
            else
            {
                player.Pause();

                if (e.OriginalSource is Button)
                {
                    if (IsFullScreenAndIntersect == true)
                    {
                        FullScreenWindow.ShowPopup();
                    }

                    // Picks the video pane of whichever window is in front: the full-screen frame
                    // or the main preview pane.
                    LrdPreviewForVideo videoPane = IsFullScreenAndIntersect ? FullScreenWindow.FullScreenPreviewFrame.Content as LrdPreviewForVideo : PreviewPane.Content as LrdPreviewForVideo;
                    if (videoPane != null)
                    {
                        videoPane.ShowControl();
                    }
                }
            }

            ActiveWindow();
        }

        /// <summary>
        /// Activates the full-screen window in full-screen mode and this window otherwise, so focus
        /// follows the visible player.
        /// </summary>
        private void ActiveWindow()
        {
            if (IsFullScreenMode())
            {
                FullScreenWindow.Activate();
            }
            else
            {
                Activate();
            }
        }

        /// <summary>
        /// Seeks relative to the current frame and clamps the result to the range 0 to duration. A
        /// duration of int.MinValue skips the upper clamp. From frame 5, a step of -10 gives -5,
        /// clamped to 0. From 98, a step of +10 with duration 100 ends at 100.
        /// </summary>
        private void MoveFrame(int frame)
        {
            ILrdMediaPlayer player = GetPlayerInstance();
            if (player == null)
                return;

            int targetFrame = player.GetCurrentFrame() + frame;
            if (targetFrame < 0)
            {
                targetFrame = 0;
            }
            else
            {
                int duration = player.GetDuration();
                if (duration != int.MinValue && targetFrame > duration)
                    targetFrame = duration;
            }

            player.Seek(targetFrame, false);
            ActiveWindow();
        }

        /// <summary>
        /// This handler and the next three step by 1 or 10 frames in either direction through
        /// MoveFrame.
        /// </summary>
        private void NextFramet(object sender, RoutedEventArgs e)
        {
            MoveFrame(1);
        }

        private void PrevFrame(object sender, RoutedEventArgs e)
        {
            MoveFrame(-1);
        }

        private void Next10Framet(object sender, RoutedEventArgs e)
        {
            MoveFrame(10);
        }

        private void Prev10Frame(object sender, RoutedEventArgs e)
        {
            MoveFrame(-10);
        }

        /// <summary>
        /// Seeks to frame 0 but, unlike the other player handlers, does not call ActiveWindow.
        /// </summary>
        private void ResetPlayPosition(object sender, RoutedEventArgs e)
        {
            ILrdMediaPlayer player = GetPlayerInstance();
            if (player != null)
                player.Seek(0, true);
        }

        /// <summary>
        /// Flips mute from the player's current state; ActiveWindow runs even when there is no
        /// player.
        /// </summary>
        private void Mute(object sender, RoutedEventArgs e)
        {
            ILrdMediaPlayer player = GetPlayerInstance();
            if (player != null)
                player.SetAudioMute(!player.IsAudioMute());

            ActiveWindow();
        }

        private void VolumeUp(object sender, RoutedEventArgs e)
        {
            Volume(true);
        }

        private void VolumeDown(object sender, RoutedEventArgs e)
        {
            Volume(false);
        }
    }
}
