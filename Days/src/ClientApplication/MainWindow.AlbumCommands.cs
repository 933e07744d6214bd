/*
 * Runs the main window's album and sidebar commands: creating an album from a smart catalog,
 * selecting a checked thumbnail and starting a duplicate check, removing from an album, rotating,
 * showing or hiding the import-history entry, and running an offline search. Slow work runs on
 * background tasks through GD.TaskStart. When the first item of its result tuple is true, the
 * handler returns before touching the UI. Handlers that take criteria from getCurrentCriteria hand
 * them back through releaseCurrentCriteria.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Days.JalveRio;
using Days.Commnad;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;

namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        /// <summary>
        /// Adds a sidebar album entry named after the smart catalog for id and creates an empty
        /// album under that name. It then counts the album's assets, shows the album in the
        /// thumbnail view, and saves the sidebar order as the album order.
        /// </summary>
        internal async void AlbumCreateTagClicked_Local(object sender, RoutedEventArgs e, LrdSmartCatalogID id = null)
        {
            // Paired with Finish in the finally block, so the loading marker ends even when a step
            // throws.
            LoadingMarker.Begin();
            try
            {
                // ILrdCoreException is swallowed here, so a core failure ends the command without
                // a message.
                try
                {
                    LrdAlbumEditBox otb = null;
                    otb = Sidebinding.album.AddNewAlbum();
                    using (var search = GD.DB.GetSmartCatalog(id))
                        otb.AlbumName = search.GetName();
                    // Value gets the same name as AlbumName, so the edit box shows the catalog
                    // name.
                    otb.Value = otb.AlbumName;
                    ContextMenu cm = Resources["AlbumContextMenu"] as ContextMenu;

                    otb.ContextMenu = cm;
                    otb.MouseLeftDownBridge += AlbumTagClickedHook;
                    otb.SelectedChanged += ChangeSelectSidebarItem;

                    LrdAlbumID albumid = null;
                    // An empty asset vector creates the album with no assets. The returned ID goes
                    // into Tag, and the order-saving loop below casts it back.
                    using (var _assets = new ILrdAssetIDVector())
                    {
                        albumid = GD.DB.CreateAlbum(_assets, otb.AlbumName);
                        otb.Tag = albumid;
                    }
                    CurrentSideBarItem = LrdCurrentSideBar.Album;
                    // The new album becomes the active one before its assets are counted.
                    GD[LrdGlobalConst.LbName_ActiveAlbumID] = albumid;

                    var albumNumber = await
                        GD.TaskStart(
                            Task.Factory.StartNew(CalculateNumberOfAssetsInAlbum,
                                new Tuple<LrdAlbumID, ILrdAssetSmartCatalog>(albumid, GD.DB.GetSmartCatalog(id))),
                            MethodInfo.GetCurrentMethod().Name);

                    // Item1 true means the task did not finish normally, so the count and view are
                    // left as they are.
                    if (albumNumber.Item1) return;

                    otb.SetCount((uint)albumNumber.Item2);
                    ChangeCurrentSidebarItem();
                    // The new album is now the shown section, so the view is filled with it (as a click on the entry does).
                    ClearPreview(true);
                    UpdateThumbnailView(AssetCriteria);

                    if (Sidebinding != null && Sidebinding.album != null)
                    {
                        // Each sidebar entry's Tag is cast to LrdAlbumID in display order, and the
                        // database stores that sequence as the album order.
                        var albuminIr = Sidebinding.album.INItems();
                        using (var albumList = new ILrdAlbumIDVector())
                        {
                            foreach (var _j in albuminIr)
                                albumList.Add((LrdAlbumID)_j.Tag);
                            GD.DB.SetAlbumOrder(albumList);
                        }
                    }
                }
                catch (ILrdCoreException)
                {
                }
            }
            finally
            {
                LoadingMarker.Finish();
            }
        }


        /// <summary>
        /// Handles a thumbnail checkbox. It makes sure the clicked image is part of the selection,
        /// then runs CalculateDuplicateFile on importCheckTF for the whole selection.
        /// </summary>
        internal async void ImageFileCreateAlbum(object sender, RoutedEventArgs e)
        {
            try
            {
                // While bCnagingFlag is set, checkbox events are ignored.
                if (bCnagingFlag)
                    return;

                var item = sender as CheckBox;
                var image =
                    item != null ? item.DataContext as ImageFile : null;

                var listBox = GetCurrentListBox();
                var selectedItems = listBox.SelectedItems;
                // If the sender carries no ImageFile, image.Guid throws NullReferenceException,
                // which the catch below swallows, so nothing happens.
                var selected = selectedItems.OfType<ImageFile>().FirstOrDefault(p => p.Guid == image.Guid);
                // Only an image outside the current selection is made the list box's selected
                // item. An image already selected keeps the rest of the selection.
                if (selected == null)
                    listBox.SelectedItem = image;

                // The selection is read after the change above, so it includes the clicked image.
                var selection = GetCurrentSelectionItems();

                await importCheckTF.StartNew(CalculateDuplicateFile, new Tuple<IList, ImageFile>(selection, image));
            }
            catch (NullReferenceException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (InvalidCastException)
            {
            }
        }



        private async void RemoveFromAlbumClicked(object sender, RoutedEventArgs e)
        {
            var cmd = new LrdMenuCommand();
            try
            {
                // If RemoveFromAlbum throws, the exception is swallowed and the criteria are
                // released in the catch block.
                await cmd.RemoveFromAlbum(GetCurrentSelectionItems(), getCurrentCriteria());
            }
            catch
            {
                releaseCurrentCriteria();
            }
            SetNumberOfAsset(144u);
        }


        private async void RotateCommandExecuted(object sender, RoutedEventArgs e)
        {
            var executedArgs = e as ExecutedRoutedEventArgs;
            if (executedArgs != null)
            {
                var parameter = executedArgs.Parameter as Tuple<object, KeyEventArgs>;
                // Auto-repeated key presses are ignored, so holding the key rotates only once.
                if (parameter != null && parameter.Item2.IsRepeat)
                    return;
            }

            var selectedItems = await CreateSelectedItemDictironay(GetCommandTargetImageFile(sender, e));
            // No target images means there is nothing to rotate.
            if (selectedItems == null || selectedItems.Count == 0)
                return;

            var cmd = new LrdMenuCommand();
            ILrdAssetIDVector rotatedAssets = await cmd.SetRotationNewValue(selectedItems, getCurrentCriteria());
            // The criteria are released after rotation, and the returned asset IDs limit the
            // preview refresh to rotated assets.
            releaseCurrentCriteria();
            RotateUpdateFroPreview(rotatedAssets);
        }


        private async void SetImportHistoryVisible(int t)
        {
            // t == 0 hides the entry. The expander state is saved to the layout settings first, so
            // showing it again can restore it.
            if (t == 0)
            {
                if (Sidebinding.history_import == null)
                    return;
                var expander = Sidebinding.history_import.GetExpander();
                if (expander != null)
                    ((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).Sidebar_History_Expand = expander.IsExpanded;
                Sidebinding.history_import.Visibility = Visibility.Collapsed;
                return;
            }

            // Expansion when showing: a visible entry keeps its current expander state, a hidden
            // entry uses the saved setting, and a missing entry defaults to expanded.
            bool isExpanded = false;
            if (Sidebinding.history_import != null)
            {
                var expander = Sidebinding.history_import.GetExpander();
                if (Sidebinding.history_import.Visibility == Visibility.Visible)
                {
                    if (expander != null)
                        isExpanded = expander.IsExpanded;
                }
                else
                {
                    isExpanded = ((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).Sidebar_History_Expand;
                }
            }
            else
            {
                isExpanded = true;
            }

            await SetImportLogSelletedFromRect();

            // Sidebinding.history_import is read again after the await instead of reusing the
            // earlier expander.
            var historyExpander = Sidebinding.history_import.GetExpander();
            Sidebinding.history_import.Visibility = Visibility.Visible;
            if (historyExpander != null)
                historyExpander.IsExpanded = isExpanded;
            ((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).Sidebar_History_Expand = isExpanded;
        }


        /// <summary>
        /// Replaces any existing offline entry, then runs the offline search executer on a
        /// background task. The sidebar entry starts with the total number of assets to check.
        /// </summary>
        private async void OfflineSearchClicked(object sender, RoutedEventArgs e)
        {
            if (Sidebinding.offline != null)
                RemoveOffline();

            ILrdOfflineSearchExecuter exec = DaysCore.GetOfflineSearchExecuter(GD.DB);
            LrdAlbumTextBlock offlineItem = AddOfflineSearchSideBar(exec.GetCountOfTotalCheckAsset());
            GD.PL.Clear();
            ChangeThumbnailToOffLine(offlineItem, e);
            offNotify = new OfflineNotify(this, exec);
            // The progress updater is attached before Execute runs, so progress from the start is
            // reported to offNotify.
            exec.SetProgressUpdater(offNotify);

            var result = await GD.TaskStart(
                Task.Factory.StartNew(() =>
                {
                    exec.Execute();
                    // True only when every asset counted for checking was processed.
                    return exec.GetCountOfTotalCheckAsset() == exec.GetCountOfProcessedAsset();
                }),
                MethodInfo.GetCurrentMethod().Name);

            if (result.Item1)
                return;
            // An incomplete run gets no context menu, and its progress bar is not collapsed.
            if (!result.Item2)
                return;

            ContextMenu cm = Resources["OfflineContextMenu"] as ContextMenu;
            offlineItem.ContextMenu = cm;

            var offline = Sidebinding.offline;
            if (offline != null)
            {
                var offlineList = offNotify.GetOfflineList();
                // The progress bar is collapsed and the entry shows the number of assets in the
                // offline list.
                offline.CollapsedProgressBar((uint)offlineList.Count);
            }

            // The view is refreshed only if the offline section is still the current one after the
            // await.
            if (CurrentSideBarItem != LrdCurrentSideBar.Offline)
                return;

            await PrepareNewSidebarItem(Sidebinding.offline, false);
            UpdateThumbnailView(AssetCriteria);
        }
    }
}
