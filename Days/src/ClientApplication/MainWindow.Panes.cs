/*
 * Manages the main window's panes and the asset-type filter. The side bar, properties pane,
 * preview pane and import bar open and close by changing grid column and row lengths, mostly
 * through 200 ms animations. Before a pane is hidden its pixel width is saved in distWidthOrig (0
 * side bar, 1 preview, 2 properties, 3 thumbnails), and that width is the target when the pane is
 * shown again. ApplyGridLength and ApplyGridLengthh share the fields target, rowtarget, distWidth
 * and distHegiht with their Completed handlers, so each handler writes the values left by the
 * latest call. The rest pushes property edits, metadata changes and rotation updates into items
 * found in GD.PL, and keeps the type bit mask in GD in step with its menu checkboxes.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Days.ClientApplication;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdPageTransitions;
using Days.LrdUtility;
using Days.Properties;
using Days.Tools;
using Microsoft.Win32;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {

        #region FullScreen Mode
        /// <summary>
        /// Queues the loading marker's Finish on the application dispatcher, so this returns before
        /// the marker has stopped.
        /// </summary>
        internal void EndCircle()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadingMarker.Finish();
            }));
        }
        /// <summary>
        /// Frame rate information Display subroutine
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="_currentText"></param>
        private async void UpdateFrameRate(ulong _id, string _currentText)
        {
            // The id and text are packed into one Tuple because StartNew hands a single state
            // object to ApplyFrameRateForStillSequence. The task goes to GD.TaskStart with this
            // method's name and is awaited. Being async void, callers get nothing to wait on.
            await GD.TaskStart(System.Threading.Tasks.Task.Factory.StartNew(ApplyFrameRateForStillSequence, new Tuple<ulong, string>(_id, _currentText)), System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Extract GPS information from library
        /// </summary>
        /// <param name="id"></param>
        private void HasGpsForDetailView(ulong id)
        {
            // Only clears the item's GPS flag through ResetHaveGPS. An id not found in the library
            // returns quietly, and null-reference and application exceptions are swallowed, so
            // neither of those failures reaches the caller.
            try
            {
                // Find File
                LrdImageItem.ImageFile file = GD.PL.FindItem(id);
                if (file == null)
                {
                    return;
                }

                //Reset
                file.ResetHaveGPS();
            }
            catch (System.NullReferenceException)
            {
            }
            catch (System.ApplicationException)
            {
            }
        }
        #endregion

        #region LoadProperites
        /// <summary>
        /// Set Star number data from property UI to select image
        /// </summary>
        /// <param name="star"></param>
        /// <param name="ids"></param>
        private void SetFavoriteFromProperties(int star, List<LrdAssetID> ids)
        {
            // Queued on the dispatcher. Every item found for the ids gets the same star count, and
            // SetNumberOfAsset(2u) then runs once after the loop.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var files = GD.PL.FindItem(ids);
                foreach (var file in files)
                {
                    file.MyFavoriteCount = star;
                }
                SetNumberOfAsset(2u);
            }));
        }
        /// <summary>
        /// SEt File data from property UI
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        private void SetClipNameFromProperties(string name, LrdAssetID id)
        {
            // Queued on the dispatcher. Setting the reader and FileName to null drops the values
            // the item currently holds. EndMetaTag does the same for clip-name changes and then
            // reads FileName back. A null library or an id that is not found changes nothing.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (GD.PL != null)
                {
                    LrdImageItem.ImageFile file = GD.PL.FindItem(id);
                    if (file != null)
                    {
                        file.SetReader(null);
                        file.FileName = null;
                    }
                }
            }));
        }
        #endregion

        #region Thumbnail

        /// <summary>
        /// Execute when hilight the item of thunbnail view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickedThumbnailProp(object sender, SelectionChangedEventArgs e)
        {
            // Selection-changed handler for a thumbnail list. It builds ids for the selected
            // items, keeps them in PropertiesPane.Tag and shows their properties. A sender that is
            // not a ListBox is ignored.
            ListBox listbox = sender as ListBox;
            if (listbox == null)
            {
                return;
            }
            pmain.CheckForcusControl();

            // With no current page the method stops here, before the Tag is touched.
            UserControl pgMgr = pageViewMode.CurrentPage;
            if (pgMgr == null)
            {
                return;
            }


            List<LrdAssetID> idvector = new List<LrdAssetID>();


            var slections = listbox.SelectedItems;
            if (slections != null && slections.Count > 0)
            {
                lock (listbox.SelectedItems)
                {
                    // Only ImageFile entries whose Guid is non-null with a non-zero id are kept.
                    // Each becomes a new LrdAssetID, so the list owns its own objects. For
                    // example, three selected items where one has id 0 give two ids.
                    idvector = slections.OfType<ImageFile>()
                        .Where(p => p.Guid != null && p.Guid.id != 0)
                        .Select(p => { return new LrdAssetID(p.Guid.id); }).ToList();
                }
            }

            // An empty result leaves PropertiesPane.Tag as it was, so the previous selection's ids
            // stay there.
            if (idvector.Count == 0)
            {
                return;
            }

            #region
            // The ids stored by the previous call are disposed before they are replaced. They were
            // created here rather than taken from the items, so disposing them leaves each item's
            // Guid intact.
            if (PropertiesPane.Tag != null)
            {
                List<LrdAssetID> slist = PropertiesPane.Tag as List<LrdAssetID>;
                foreach (var i in slist)
                {
                    i.Dispose();
                }
            }
            PropertiesPane.Tag = idvector;
            #endregion

            // The Tag is updated first. A change that only removed items while the left mouse
            // button is up skips the properties display update.
            if (e != null && e.AddedItems.Count == 0 && e.RemovedItems.Count > 0 && Mouse.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            AssetSelectedPropDisplay(idvector);
        }
        #endregion



        #region EditorProcess

        /// <summary>
        /// Update when the meta-tags are updated.
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="mid"></param>
        internal void EndMetaTag(List<LrdAssetID> ids, CtsMetaDataId mid)
        {
            // Only the thumbnail view is refreshed. Each branch sets one field to null, reads it
            // back through its getter and assigns the result again, so the setter runs once more
            // with whatever the getter returns after clearing. Metadata ids other than the four
            // handled here change nothing. A null-reference exception, for example from a missing
            // library, is swallowed.
            try
            {
                if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.modeThumbnail)
                {
                    var file = GD.PL.FindItem(ids);

                    if (mid == CtsMetaDataId.CtsMetaDataId_DeviceModelName)
                    {
                        foreach (var f in file)
                        {
                            f.Model = null;
                            string s = f.Model;
                            f.Model = s;
                        }
                    }
                    else if (mid == CtsMetaDataId.CtsMetaDataId_Creator)
                    {
                        foreach (var f in file)
                        {
                            f.Creator = null;
                            string s = f.Creator;
                            f.Creator = s;
                        }
                    }
                    else if (mid == CtsMetaDataId.CtsMetaDataId_DeviceMakerName)
                    {
                        foreach (var f in file)
                        {
                            f.Maker = null;
                            string s = f.Maker;
                            f.Maker = s;
                        }

                    }
                    else if (mid == CtsMetaDataId.CtsMetaDataId_ClipName)
                    {
                        foreach (var f in file)
                        {
                            // For clip names the reader is cleared before FileName, in the same
                            // order as SetClipNameFromProperties.
                            f.SetReader(null);
                            f.FileName = null;
                            string s = f.FileName;
                            f.FileName = s;
                        }
                    }
                }
            }
            catch (System.NullReferenceException)
            {
            }
        }
        #endregion

        #region Menu

        /// <summary>
        /// menu command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Checked_Prop(object sender, RoutedEventArgs e)
        {
            // Menu check handler. The property pane is column 2 of DisplayGrid.
            ShoPropertyPane(true);
        }

        private void UnChecked_Prop(object sender, RoutedEventArgs e)
        {
            ShoPropertyPane(false);
        }

        /// <summary>
        /// The splitter, menu check and minimum width follow bShow at once, even while initPane is
        /// set. The width change runs only after initialisation.
        /// </summary>
        private void ShoPropertyPane(bool bShow)
        {
            PPaneSplit.IsEnabled = bShow;
            MenuProperty.IsChecked = bShow;
            // The 150-pixel minimum is dropped before hiding, since a MinWidth above 0 would stop
            // the column from shrinking to 0.
            DisplayGrid.ColumnDefinitions[2].MinWidth = bShow ? 150 : 0;

            if (initPane) return;

            // distWidth is the shared target that AnimiationCompleted writes as the final pixel
            // width. When showing, it is the width saved at the last hide.
            distWidth = bShow ? distWidthOrig[2] : 0;
            // The current width is saved before hiding so the next show returns to it. For
            // example, a 300-pixel pane animates to 0 and later from 0 back to 300.
            if (!bShow)
                distWidthOrig[2] = DisplayGrid.ColumnDefinitions[2].ActualWidth;

            ApplyGridLength(DisplayGrid, DisplayGrid.ColumnDefinitions[2].ActualWidth, distWidth, 2);
        }

        /// <summary>
        /// Same steps as ShoPropertyPane, for column 0 with its width saved in distWidthOrig[0].
        /// </summary>
        private void ShowSideBar(bool bShow)
        {
            MenuSidebar.IsChecked = bShow;
            SideSplit.IsEnabled = bShow;
            DisplayGrid.ColumnDefinitions[0].MinWidth = bShow ? 150 : 0;

            if (initPane) return;

            distWidth = bShow ? distWidthOrig[0] : 0;

            if (!bShow)
                distWidthOrig[0] = DisplayGrid.ColumnDefinitions[0].ActualWidth;

            ApplyGridLength(DisplayGrid, DisplayGrid.ColumnDefinitions[0].ActualWidth, distWidth, 0);

        }

        private void Checked_Smart(object sender, RoutedEventArgs e)
        {
            ShowSideBar(true);
        }

        private void UnChecked_Smart(object sender, RoutedEventArgs e)
        {
            ShowSideBar(false);
        }

        /// <summary>
        /// Shows the preview column of PreviewGrid. Unlike the side panes it sets star weights
        /// instead of animating: column 0 (thumbnails) gets distWidthOrig[3] and column 1 (preview)
        /// gets distWidth, so saved pixel widths become a ratio.
        /// </summary>
        private void Checked_Preview(object sender, RoutedEventArgs e)
        {
            PreviewPane.Visibility = Visibility.Visible;
            MenuPreview.IsChecked = true;
            PrePaneSplig.IsEnabled = true;
            PrePaneSplig.Width = 20;
            if (initPane) return;

            // With no saved preview width, the preview weight is two thirds of the current
            // thumbnail width and the thumbnails keep their full width. For example, 900 pixels
            // gives weights 900 and 600, that is 60% and 40% of the space.
            if (distWidthOrig[1] == 0) //Isn't there pre-display data recorded?
            {
                //If there are not data, perform 2:1 
                distWidth = PreviewGrid.ColumnDefinitions[0].ActualWidth * 2 / 3;
                // The thumbnails keep their width as the other weight (none was recorded either: a 0 weight would leave them no room).
                distWidthOrig[3] = PreviewGrid.ColumnDefinitions[0].ActualWidth;
            }
            else
            {
                distWidth = distWidthOrig[1];
            }
            PreviewGrid.ColumnDefinitions[0].Width = new GridLength(distWidthOrig[3], GridUnitType.Star);
            PreviewGrid.ColumnDefinitions[1].Width = new GridLength(distWidth, GridUnitType.Star);
            // The 240-pixel minimum holds only while the preview is shown. UnChecked_Preview sets
            // it back to 0 so the column can reach 0 width.
            PreviewGrid.ColumnDefinitions[1].MinWidth = 240;
        }

        /// <summary>
        /// Hides the preview. Both columns' pixel widths go into distWidthOrig[1] and [3], which
        /// Checked_Preview turns back into star weights to restore the same split.
        /// </summary>
        private void UnChecked_Preview(object sender, RoutedEventArgs e)
        {
            PreviewPane.Visibility = Visibility.Collapsed;
            MenuPreview.IsChecked = false;
            PrePaneSplig.IsEnabled = false;
            PrePaneSplig.Width = 0;
            PreviewGrid.ColumnDefinitions[1].MinWidth = 0;
            if (initPane) return;

            distWidth = 0;
            distWidthOrig[1] = PreviewGrid.ColumnDefinitions[1].ActualWidth;	//storage preview monitor size
            distWidthOrig[3] = PreviewGrid.ColumnDefinitions[0].ActualWidth;	//storage thumbnail screen size

            // Column 1 becomes a fixed 0 pixels while column 0 keeps its star weight and takes all
            // the space.
            PreviewGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
            // The player is closed only when a sender is given. A call with a null sender hides
            // the pane but leaves the player as it is.
            if (sender != null)
            {
                ILrdMediaPlayer player = GetPlayerInstance();
                if (player != null)
                {
                    player.Close();	//Close player
                }
            }
        }


        private void PrePaneSplig_LayoutUpdated(object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// The criteria value is a bit mask: 1 photos, 2 movies, 4 audio, as the single-type
        /// handlers below use it. So 7 means all three types are shown.
        /// </summary>
        private void ShowMoviePhoto_Command(object sender, RoutedEventArgs e)
        {
            int bvalue = 7;

            // With all types on, the command turns everything off; any other value turns
            // everything on. The combined checkbox is set through the helpers, which hold
            // bTypeUpdate false so the check handlers return at once.
            if ((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] == bvalue)
            {
                // Uncheck
                ChangeUncheckAllMode();
                uncheckedShowMoviesPhotos();
            }
            else
            {
                ChageCheckAllMode();
                checkedShowMoviesPhotos();
            }
            updateThumbnailVideoPhotos();
            ResetViewScrollPosition();
        }

        /// <summary>
        /// Acts only while bTypeUpdate is true, that is, when the checkbox change did not come from
        /// checkedShowMoviesPhotos or uncheckedShowMoviesPhotos.
        /// </summary>
        private void ShowMoviePhoto_check(object sender, RoutedEventArgs e)
        {
            if (bTypeUpdate == false) return;
            ChageCheckAllMode();
            updateThumbnailVideoPhotos();
            ResetViewScrollPosition();
        }

        private void ShowMoviePhoto_uncheck(object sender, RoutedEventArgs e)
        {
            if (bTypeUpdate == false) return;
            ChangeUncheckAllMode();
            updateThumbnailVideoPhotos();
            ResetViewScrollPosition();
        }

        /// <summary>
        /// bTypeUpdate is false only while IsChecked is set, so ShowMoviePhoto_check and
        /// ShowMoviePhoto_uncheck return at once instead of changing the mode and refreshing again.
        /// </summary>
        private void uncheckedShowMoviesPhotos()
        {
            bTypeUpdate = false;
            ShowMoviesPhotos.IsChecked = false;
            bTypeUpdate = true;
        }

        private void checkedShowMoviesPhotos()
        {
            bTypeUpdate = false;
            ShowMoviesPhotos.IsChecked = true;
            bTypeUpdate = true;
        }

        /// <summary>
        /// Flips the Movies checkbox to the opposite of bit 2. The mask itself is changed in
        /// ShowMovieOnly, not here.
        /// </summary>
        private void ShowMovieOnly_Command(object sender, RoutedEventArgs e)
        {
            int bvalue = 2;
            if (((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & bvalue) == bvalue)
            {
                ShowMovies.IsChecked = false;
            }
            else
            {
                ShowMovies.IsChecked = true;
            }
        }

        /// <summary>
        /// Toggles bit 2 of the mask. Clearing it also unchecks the combined box, since not all
        /// types remain. Setting it checks the box only when the mask reaches 7. For example, mask
        /// 5 (photos and audio) with bit 2 added gives 7, so the box is checked.
        /// </summary>
        private void ShowMovieOnly(object sender, RoutedEventArgs e)
        {
            int bvalue = 2;
            if (((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & bvalue) == bvalue)
            {
                // AND with ~2 clears only bit 2 and keeps the photo and audio bits.
                GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & (~bvalue);
                if (ShowMoviesPhotos.IsChecked == true)
                {
                    uncheckedShowMoviesPhotos();
                }
            }
            else
            {
                GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] | bvalue;
                //FOR CHECK ALL_TYPE_VALUE
                int allvalue = 7;

                if ((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] == allvalue)
                {
                    checkedShowMoviesPhotos();
                }
            }
            updateThumbnailVideoPhotos();
            ResetViewScrollPosition();
        }

        /// <summary>
        /// Flips the Audio checkbox to the opposite of bit 4. The mask is changed in ShowAudioOnly.
        /// </summary>
        private void ShowAudioOnly_Command(object sender, RoutedEventArgs e)
        {
            int bvalue = 4;
            if (((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & bvalue) == bvalue)
            {
                ShowAudios.IsChecked = false;
            }
            else
            {
                ShowAudios.IsChecked = true;
            }
        }

        /// <summary>
        /// Same steps as ShowMovieOnly for bit 4. For example, mask 3 with audio turned on becomes
        /// 7 and checks the combined box. Mask 7 with audio turned off becomes 3 and unchecks it.
        /// </summary>
        private void ShowAudioOnly(object sender, RoutedEventArgs e)
        {
            int bvalue = 4;
            if (((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & bvalue) == bvalue)
            {
                GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & (~bvalue);
                if (ShowMoviesPhotos.IsChecked == true)
                {
                    uncheckedShowMoviesPhotos();
                }
            }
            else
            {
                GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] | bvalue;
                //FOR CHECK ALL_TYPE_VALUE
                int allvalue = 7;

                if ((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] == allvalue)
                {
                    checkedShowMoviesPhotos();
                }
            }
            updateThumbnailVideoPhotos();
            ResetViewScrollPosition();
        }

        /// <summary>
        /// Flips the Photos checkbox to the opposite of bit 1. The mask is changed in
        /// ShowPhotosOnly.
        /// </summary>
        private void ShowPhotosOnly_Command(object sender, RoutedEventArgs e)
        {
            int bvalue = 1;
            if (((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & bvalue) == bvalue)
            {
                ShowPhotos.IsChecked = false;
            }
            else
            {
                ShowPhotos.IsChecked = true;
            }
        }

        /// <summary>
        /// Same steps for bit 1. For example, mask 1 with photos turned off becomes 0, leaving no
        /// type bit set.
        /// </summary>
        private void ShowPhotosOnly(object sender, RoutedEventArgs e)
        {
            int bvalue = 1;
            if (((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & bvalue) == bvalue)
            {
                GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] & (~bvalue);
                if (ShowMoviesPhotos.IsChecked == true)
                {
                    uncheckedShowMoviesPhotos();
                }
            }
            else
            {
                GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] | bvalue;
                //FOR CHECK ALL_TYPE_VALUE
                int allvalue = 7;

                if ((int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] == allvalue)
                {
                    checkedShowMoviesPhotos();
                }
            }
            updateThumbnailVideoPhotos();
            ResetViewScrollPosition();
        }

        /// <summary>
        /// The first call while InitView is false only sets InitView and skips the refresh. Later
        /// calls clear the preview and rebuild the thumbnails from AssetCriteria.
        /// </summary>
        private void updateThumbnailVideoPhotos()
        {
            if (InitView == false)
            {
                InitView = true;
                return;
            }
            ClearPreview(true);
            UpdateThumbnailView(AssetCriteria);
        }

        /// <summary>
        /// Same first-call rule as updateThumbnailVideoPhotos. When AssetCriteria is set, it is
        /// passed through the And of a criteria creator from GD.DB, disposed by the using block,
        /// and the result drives the thumbnail update. Without criteria the update gets null. Core
        /// exceptions are swallowed.
        /// </summary>
        private void updateThumbnailVideoPhotosSub()
        {
            if (InitView == false)
            {
                InitView = true;
                return;
            }
            ILrdAssetCriteria assets = null;
            ILrdTagIDVector camids = null;
            try
            {
                if (AssetCriteria != null)
                {
                    ClearPreview(true);
                    using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
                    {
                        assets = creator.And(assets, AssetCriteria);
                    }
                    UpdateThumbnailView(assets);
                }
                else
                {
                    UpdateThumbnailView(assets);
                }
            }
            catch (ILrdCoreException)
            {
            }
            finally
            {
                if (camids != null)
                    camids.Dispose();

            }

        }
        #endregion

        #region ImportBar

        /// <summary>
        /// Add the upper height of import control Bar.
        /// </summary>
        /// <param name="addheight"></param>
        internal void AddHeightImportBar(double addheight)
        {
            // The row grows from its current height by addheight. The end value is a pixel length.
            ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportBar].ActualHeight,
            ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportBar].ActualHeight + addheight, (int)LrdViewRowDefine.ImportBar);
        }
        /// <summary>
        /// Change the import control bar to visible.
        /// </summary>
        internal async void Checked_ImportBar()
        {
            // Opens the import bar. The detail view's column header switches to import mode, then
            // after a 200 ms pause the row animates from 0 to the height of importInfoParam.
            LrdThumbnailDetailView scrl = pageViewMode.CurrentPage as LrdThumbnailDetailView;
            if (scrl != null)
            {
                scrl.UpdateColumHeader(LrdDetail_CurrentSideBar.IMPORT);
            }
            // Only the row animation waits for the pause. Being async void, the caller continues
            // at once.
            await Task.Delay(200);
            ApplyGridLengthh(ThumbnailViewPane, 0, importInfoParam.ActualHeight, (int)LrdViewRowDefine.ImportBar);
            // Imported-item visibility is updated on a new task only when the library has items.
            // The toggle state is passed as the task's state object.
            if (GD.PL.Count > 0)
            {
                Task.Factory.StartNew(ChangeNonDisplayToImported, importInfoParam.bCheckedToggleImortItem);
            }
            if (scrl != null)
            {
                scrl.UpdateColumHeader(LrdDetail_CurrentSideBar.IMPORT);
            }
        }

        /// <summary>
        /// Change the visibility of imported items information.
        /// </summary>
        private void ShowRegisterdItem(object sender, RoutedEventArgs e)
        {
            // Runs ChangeNonDisplayToImported on a new task with true as its state.
            // HideRegisterdItem passes false.
            Task.Factory.StartNew(ChangeNonDisplayToImported, true);
        }
        /// <summary>
        /// Change the visibility of imported items information.
        /// </summary>
        private void HideRegisterdItem(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(ChangeNonDisplayToImported, false);
        }

        /// <summary>
        /// Update the import destination label
        /// </summary>
        private void UpdateImportdestinationLabel()
        {
            // Shows the import folder from the import page stored in GD and enables each import
            // button only if its data fits. A button is disabled when total <= used + needed. For
            // example, total 500, used 450 and selected 60 give 500 <= 510, so Import is disabled.
            // With selected 40 the test fails and Import is enabled.
            ImportDestinationLabel.Text = ((ImportPageDlg)GD[LrdGlobalConst.ImportPage]).strImportFolder;
            ImportDestinationLabel.ToolTip = ImportDestinationLabel.Text;
            importInfoParam.ChangeDrive();
            if (importInfoParam.GetTotalSize() <= importInfoParam.GetUsedSize() + importInfoParam.GetSelectedItemSize())
            {
                Import.IsEnable = false;
            }
            else
            {
                Import.IsEnable = true;
                // Even when there is room, Import stays disabled while the current view is the
                // import view.
                if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.VIEW_IMPORT)
                {
                    Import.IsEnable = false;
                }
            }
            // Bulk import is checked separately against BulkItemSizeInt and ignores the current
            // view.
            if (importInfoParam.GetTotalSize() <= importInfoParam.GetUsedSize() + importInfoParam.BulkItemSizeInt)
            {
                BulkImport.IsEnable = false;
            }
            else
            {
                BulkImport.IsEnable = true;
            }
        }

        /// <summary>
        /// Change the import control bar to not be visible.
        /// </summary>
        private void UnChecked_ImportBar(object sender, RoutedEventArgs e)
        {
            // Switches the header back to library mode, then animates the import bar row down to
            // 0. If the row is already 0 high, no animation runs.
            LrdThumbnailDetailView scrl = pageViewMode.CurrentPage as LrdThumbnailDetailView;
            if (scrl != null)
            {
                scrl.UpdateColumHeader(LrdDetail_CurrentSideBar.Library);
            }
            if (ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportBar].ActualHeight == 0)
                return;
            // The end height 0 is held by the animation itself, since ApplyGridLengthh adds a
            // Completed handler only for the smart search bar row.
            distHegiht = 0;

            ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportBar].ActualHeight, distHegiht, (int)LrdViewRowDefine.ImportBar);

        }
        #endregion

        #region AnimationProcess
        /// <summary>
        /// Animation application processing(Radio)
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="origWidth"></param>
        /// <param name="_distWidth"></param>
        /// <param name="colNo"></param>
        private void ApplyGridLength(Grid grid, double origWidth, double _distWidth, int colNo)
        {
            // Animates one column width from origWidth to _distWidth over 200 ms at up to 60
            // frames per second. FillBehavior.Stop removes the animated value at the end, so
            // AnimiationCompleted has to write distWidth as the column's local Width or the column
            // would fall back to its earlier value.
            GridLengthAnimation animation = new GridLengthAnimation();
            animation.FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop;
            animation.Completed += AnimiationCompleted;
            Timeline.SetDesiredFrameRate(animation, 60);
            // Search grid animations also run AnimiationSearchCompleted, which shows SearchButton
            // again when the width target is 0 and the button is not visible.
            if (grid.Name == "SearchGrid")
            {
                animation.Completed += AnimiationSearchCompleted;
            }

            animation.From = new GridLength(origWidth, GridUnitType.Pixel);
            animation.To = new GridLength(_distWidth, GridUnitType.Pixel);
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            // target is a field because the Completed handler reads it. A second call before the
            // first finishes retargets it, and both completions then write distWidth to the latest
            // column.
            target = grid.ColumnDefinitions[colNo];
            target.BeginAnimation(ColumnDefinition.WidthProperty, animation);
        }

        /// <summary>
        /// Reads the shared fields target and distWidth. The caller must set distWidth to the value
        /// passed as _distWidth before ApplyGridLength, as ShoPropertyPane and ShowSideBar do.
        /// </summary>
        private void AnimiationCompleted(object sender, EventArgs e)
        {
            target.Width = new GridLength(distWidth, GridUnitType.Pixel);
        }

        private void AnimiationSearchCompleted(object sender, EventArgs e)
        {
            if (SearchButton.IsVisible == false && distWidth == 0)
            {
                SearchButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Animation application processing (upper and lower)
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="origHeigh"></param>
        /// <param name="_distHegiht"></param>
        /// <param name="RowNo"></param>
        private void ApplyGridLengthh(Grid grid, double origHeigh, double _distHegiht, int RowNo)
        {
            // Row version of ApplyGridLength, with the same 200 ms duration and 60 fps limit. For
            // the smart search bar, distHegiht is taken from _distHegiht here, so callers need not
            // set it. AnimiationCompletedHeigth then writes it as a pixel height once the Stop
            // fill drops the animated value.
            GridLengthAnimation animation = new GridLengthAnimation();
            // Only the smart search bar's row gets the Stop fill and the Completed handler. Other
            // rows keep the pixel-valued end of the animation, held by the animation itself.
            if (RowNo == (int)LrdViewRowDefine.SmartSearchBar)
            {
                animation.Completed += AnimiationCompletedHeigth;
                animation.FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop;
                distHegiht = _distHegiht;
            }

            animation.From = new GridLength(origHeigh, GridUnitType.Pixel);
            animation.To = new GridLength(_distHegiht, GridUnitType.Pixel);
            Timeline.SetDesiredFrameRate(animation, 60);
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            // rowtarget is shared with AnimiationCompletedHeigth in the same way target is shared
            // with AnimiationCompleted.
            rowtarget = grid.RowDefinitions[RowNo];
            rowtarget.BeginAnimation(RowDefinition.HeightProperty, animation);
        }
        private void AnimiationCompletedHeigth(object sender, EventArgs e)
        {
            rowtarget.Height = new GridLength(distHegiht, GridUnitType.Pixel);
        }
        #endregion

        #region Setting Menu
        /// <summary>
        /// Open the option window menu to operate the menu bar stored
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowSettingDialog(object sender, RoutedEventArgs e)
        {
            // Opens the settings on the import page when the current side bar is the file system.
            // Any other side bar, or none stored in GD, opens the generic page.
            var type = PageType.Generic;

            if (GD[LrdGlobalConst.CurrentSideBar] != null)
            {
                LrdCurrentSideBar cs = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                switch (cs)
                {
                    case LrdCurrentSideBar.FileSystem:
                        type = PageType.Import;
                        break;
                }
            }

            MenuSetting(type);
        }
        #endregion

        #region FullScreenNail Image
        /// <summary>
        /// The operation after the change of static image editing.
        /// </summary>
        /// <param name="ids"></param>
        internal void RotateUpdateFroPreview(ILrdAssetIDVector ids)
        {
            // After still images change, refreshes the thumbnails of the changed items in the
            // current photo list and reopens the item being shown. That item comes from the
            // full-screen window in full-screen mode, otherwise from the preview pane.
            try
            {
                var file = PreviewPane.DataContext as ImageFile;
                if(IsFullScreenMode())
                    file = FullScreenWindow.DataContext as ImageFile;
                var li = GetCurrentPhotoList();
                if (li != null)
                {
                    List<ImageFile> finds = new List<ImageFile>();
                    foreach (var id in ids)
                    {
                        // Items are matched by comparing their Guid with each id using ==. The
                        // refreshed items go to thumclass together in one AddList call.
                        var find = li.FirstOrDefault(p => p.Guid == id);
                        if (find != null)
                        {
                            find.ResetBitmapThumbanil(false);
                            find.ThumbNailpathUpdate();
                            finds.Add(find);
                        }
                    }
                    if (finds.Count > 0)
                        thumclass.AddList(finds, false);
                }

                if (file != null)
                {
                    // Assigning the Guid to itself runs its setter again with the same value.
                    file.Guid = file.Guid;
                    // If there is a video preview, its player is reopened. In full screen without
                    // one, the window's limits are updated with an empty Size.
                    var preview = IsFullScreenMode() ? FullScreenWindow.FullScreenPreviewFrame.Content as LrdPreviewForVideo : PreviewPane.Content as LrdPreviewForVideo;
                    if (preview != null)
                    {
                        preview.OpenPlayer(true);
                    }
                    else if (IsFullScreenMode())
                    {
                        FullScreenWindow.UpdateMinMaxValue(new Size());
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The vector is disposed whatever happens above, and all exceptions are swallowed,
                // so callers hand over ownership and must not use ids after the call.
                if (ids != null)
                    ids.Dispose();
            }
        }
        #endregion

        #region Operation Popup
        /// <summary>
        /// Display the content of right-click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OpenOperationPopup(object sender, InputEventArgs e)
        {
            // Only an Image sender is handled. dat is null when its DataContext is not an
            // ImageFile and is passed on unchanged. The touch flag set by
            // OpenOperationPopup_TouchDown is passed and then reset, so it applies to one opening
            // only.
            Image item = sender as Image;
            if (item == null)
            {
                return;
            }
            ImageFile dat = item.DataContext as ImageFile;
            SpecifiedContextEvent(sender, dat, bTouchDownOperationButton);
            bTouchDownOperationButton = false;
        }

        private void OpenOperationPopup_PreviewMouseDown(object sender, InputEventArgs e)
        {

        }

        private void OpenOperationPopup_TouchDown(object sender, TouchEventArgs e)
        {
            bTouchDownOperationButton = true;
        }

        /// <summary>
        /// Applies SetInputGestureText to each top-level MenuItem. Other entries are skipped, and
        /// submenus are not walked here. A null menu does nothing.
        /// </summary>
        internal void SetShortcutText(ContextMenu menu,bool bClear)
        {
            if (menu != null)
            {
                foreach (var obj in menu.Items)
                {
                    MenuItem mit = obj as MenuItem;
                    if (mit != null)
                    {
                        SetInputGestureText(mit, bClear);
                    }
                }
            }
        }
        public ContextMenu GetMenu()
        {
            return menu;
        }

        /// <summary>
        /// Returns false while no menu exists.
        /// </summary>
        internal bool PopupIsOpen()
        {
            if (menu == null)
            {
                return false;
            }
            return menu.IsOpen;
        }
        #endregion

        #region Preview and Fullscreen
        /// <summary>
        /// Call full screen preview or original display mode
        /// </summary>
        /// <param name="bPreview">True : Inside of Apps, false : Origianl</param>
        internal void ChangePreviewMode(bool bPreview = true)
        {
            // Closing full screen sets Topmost to true and then false, which brings this window to
            // the front without leaving it always on top. With no window open, the false case does
            // nothing.
            if (bPreview)
            {
                DisplayFullScreenPreview();
            }
            else
            {
                if (FullScreenWindow != null)
                {
                    FullScreenWindow.Close();
                    FullScreenWindow = null;
                    Topmost = true;
                    Topmost = false;
                }
            }
        }

        /// <summary>
        /// Execute preview process
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private async void MoveToPreviewModeAsync(LrdAssetID id)
        {
            // Runs the id check and ChangePreviewMode inside a StartNew task and awaits it. A null
            // id or an id of 0 does nothing.
            await Task.Factory.StartNew(() =>
            {
                if (id != null && id.id > 0)
                {
                    ClearMouseDownItem();
                    ChangePreviewMode(true);
                }
            });
        }

        /// <summary>
        /// Synchronous form: for an id above 0 it clears the mouse-down item and opens the in-app
        /// full-screen preview.
        /// </summary>
        private void MoveToPreviewMode(LrdAssetID id)
        {
            if (id != null && id.id > 0)
            {
                ClearMouseDownItem();
                ChangePreviewMode(true);
            }
        }
        #endregion
    }
}
