/*
 * Handles several main-window commands: running a duplicate search, showing the import history,
 * removing the active album, changing the favorite state of images, and restoring items. Each
 * handler is an async void event handler that does its UI-side setup on the calling thread and
 * hands longer work to a task, passing the handler's name to this.GD.TaskStart along with it. The
 * handlers share window state such as CurrentSideBarItem, DupSearchWindow, bReEntrDeny and the
 * slots read and written through the GD indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Days.ClientApplication
{
    public partial class MainWindow : System.Windows.Window, System.IDisposable
    {
        /// <summary>
        /// Shows the duplicate search dialog modally, replaces any earlier duplicate sidebar entry
        /// with a new one, and then runs DupulicateCheck in the background; the sidebar block's
        /// progress bar is collapsed when the search ends.
        /// </summary>
        private async void DuplicateSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DupSearchWindow = new LrdDuplicateClipsWindow();
            this.DupSearchWindow.Owner = this;
            bool? dialogResult = this.DupSearchWindow.ShowDialog();
            // A null result and a false result both end the command, so nothing changes unless the
            // dialog was accepted.
            if (dialogResult != true)
            {
                return;
            }
            // An earlier duplicate entry is removed first; if the user is viewing it, the view
            // switches to All and is refreshed so it does not keep showing the removed entry.
            if (this.Sidebinding.duplicate != null)
            {
                this.RemoveDuplicate();
                if (this.CurrentSideBarItem == Days.LrdConstant.LrdCurrentSideBar.Duplicate)
                {
                    this.CurrentSideBarItem = Days.LrdConstant.LrdCurrentSideBar.All;
                    this.CheckOrderParameter();
                    UpdateThumbnail.Update();
                }
            }
            // The executor comes from the dialog; without one there is no search to run and no
            // sidebar entry is added.
            ILrdDuplicateSearchExecutor executor = this.DupSearchWindow.Executor;
            if (executor == null)
            {
                return;
            }
            ILrdDuplicateSearchProgress progress = executor.GetProgress();
            // The sidebar block is created with the progress total before the search starts, and
            // the thumbnails are switched to it straight away.
            Days.JalveRio.LrdAlbumTextBlock textBlock = this.AddDuplicateSearchSideBar(progress.GetTotal());
            this.ChangeThumbnailToDuplicateClips(textBlock, e);
            // DupulicateCheck takes a single object argument, so the executor and the text block
            // travel together in one tuple and the nested tuple result carries the block back.
            Tuple<bool, Tuple<bool, Days.JalveRio.LrdAlbumTextBlock>> searchResult = await this.GD.TaskStart(
                this.DupTaskFactory.StartNew(
                    new Func<object, Tuple<bool, Days.JalveRio.LrdAlbumTextBlock>>(this.DupulicateCheck),
                    new Tuple<ILrdDuplicateSearchExecutor, Days.JalveRio.LrdAlbumTextBlock>(executor, textBlock)),
                MethodBase.GetCurrentMethod().Name);
            // When Item1 of the awaited result is true, the method returns and leaves the block's
            // progress bar as it is.
            if (searchResult.Item1)
            {
                return;
            }
            // On success, the progress bar is collapsed with the number of IDs in the dialog's
            // DuplicateList; for example, 12 IDs give 12u. On failure it is collapsed with 0u.
            if (searchResult.Item2.Item1)
            {
                try
                {
                    Days.JalveRio.LrdAlbumTextBlock resultBlock = searchResult.Item2.Item2;
                    if (resultBlock != null)
                    {
                        Dupsearch_Notify notify = this.DupSearchWindow.Notify;
                        resultBlock.CollapsedProgressBar((uint)((IEnumerable<LrdAssetID>)notify.DuplicateList).Count());
                    }
                    // The thumbnails and the detail header are reloaded only when the duplicate
                    // entry is the current sidebar item.
                    if (this.CurrentSideBarItem == Days.LrdConstant.LrdCurrentSideBar.Duplicate)
                    {
                        await this.PrepareNewSidebarItem(this.Sidebinding.duplicate, false);
                        this.UpdateThumbnailView(this.AssetCriteria, true);
                        LrdThumbnailDetailView detailView = this.pageViewMode.CurrentPage as LrdThumbnailDetailView;
                        if (detailView != null)
                        {
                            detailView.UpdateColumHeader(Days.LrdConstant.LrdDetail_CurrentSideBar.Duplicate);
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                Days.JalveRio.LrdAlbumTextBlock resultBlock = searchResult.Item2.Item2;
                if (resultBlock != null)
                {
                    resultBlock.CollapsedProgressBar(0u);
                }
            }
        }

        /// <summary>
        /// Closes each open bar (smart search, duplicate, import), empties the current photo list
        /// and preview, and then switches the sidebar to the import log view.
        /// </summary>
        private async void ImportHistory_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.CheckOpenedSmartSearchBar(Days.LrdConstant.LrdViewRowDefine.SmartSearchBar))
            {
                this.CloseSearchBar(true);
            }
            if (this.CheckOpenedSmartSearchBar(Days.LrdConstant.LrdViewRowDefine.DuplicateBar))
            {
                this.OpenCloseDuplicateSearchBar(false);
            }
            if (this.CheckOpenedSmartSearchBar(Days.LrdConstant.LrdViewRowDefine.ImportBar))
            {
                this.RegisteredCheckBox.Visibility = System.Windows.Visibility.Collapsed;
                this.UnChecked_ImportBar(sender, null);
            }
            Days.LrdImageItem.PhotoList photoList = this.GetCurrentPhotoList();
            if (photoList != null)
            {
                photoList.Clear();
            }
            this.ClearPreview(true);
            this.ClearAndSetCurretSideBarItem(null);
            this.CurrentSideBarItem = Days.LrdConstant.LrdCurrentSideBar.ImportLog;
            // A stored value is disposed only if it is an LrdImportLogID; the slot is set to null
            // in every case.
            if (this.GD[Days.LrdConstant.LrdGlobalConst.ImportLogID] != null)
            {
                LrdImportLogID importLog = this.GD[Days.LrdConstant.LrdGlobalConst.ImportLogID] as LrdImportLogID;
                if (importLog != null)
                {
                    importLog.Dispose();
                }
            }
            this.GD[Days.LrdConstant.LrdGlobalConst.ImportLogID] = null;
            // The sidebar is prepared with no item before the import history bar is opened and the
            // data grid columns are built; the detail header is updated only when the current page
            // is a detail view.
            await this.PrepareNewSidebarItem(null, false);
            this.OpenCloseImportHistorySearchBar(false);
            this.CreateDataGridColumn();
            LrdThumbnailDetailView detailView = this.pageViewMode.CurrentPage as LrdThumbnailDetailView;
            if (detailView != null)
            {
                detailView.UpdateColumHeader(Days.LrdConstant.LrdDetail_CurrentSideBar.import_log);
            }
        }

        /// <summary>
        /// Removes the active album only when an album ID is stored and the user answers the
        /// confirmation with true; a null or false answer ends the command.
        /// </summary>
        private async void RemoveContainer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.GD[Days.LrdConstant.LrdGlobalConst.LbName_ActiveAlbumID] == null)
            {
                return;
            }
            bool? answer = LrdCreateMessagebox.createMessagebox(Days.LrdConstant.LrdCreateMessage.RemoveAlbumConfirm, null);
            if (answer != true)
            {
                return;
            }
            Days.Commnad.LrdMenuCommand command = new Days.Commnad.LrdMenuCommand();
            await command.RemoveAlbumCommand(this.GD[Days.LrdConstant.LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID);
            this.GD.PL.Clear();
            // Guards the case where no current Application exists before its main window is read.
            if (System.Windows.Application.Current == null)
            {
                return;
            }
            // The preview is cleared on the application's main window, and only when that window
            // is a MainWindow.
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.ClearPreview(false);
            }
        }

        /// <summary>
        /// Changes the favorite state of the command target or the selection on a background task
        /// while a loading marker is shown.
        /// </summary>
        private async void Favorite_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true;
            // bReEntrDeny rejects a second click while one is being processed; the finally block
            // resets it and finishes the loading marker.
            if (this.bReEntrDeny)
            {
                return;
            }
            this.bReEntrDeny = true;
            List<Days.LrdImageItem.ImageFile> selection = this.GetValidGuidImageFiles(this.GetCurrentSelectionItems());
            List<Days.LrdImageItem.ImageFile> vlist = this.GetViewdImageFile();
            Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile> target = this.GetCommandTargetImageFile(sender, e);
            try
            {
                try
                {
                    // When the target is not among the selected files, the list box selects the
                    // target item.
                    if (target.Item2 != null)
                    {
                        Days.LrdImageItem.ImageFile selected = selection.OfType<Days.LrdImageItem.ImageFile>().FirstOrDefault(p => p.Guid == target.Item2.Guid);
                        if (selected == null)
                        {
                            System.Windows.Controls.ListBox listBox = this.GetCurrentListBox();
                            if (listBox != null)
                            {
                                listBox.SelectedItem = target.Item2;
                            }
                        }
                    }
                    this.LoadingMarker.Begin();
                    Tuple<Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile>, List<Days.LrdImageItem.ImageFile>> parameter =
                        new Tuple<Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile>, List<Days.LrdImageItem.ImageFile>>(target, selection);
                    // The target and the selection are passed as the task's state object and
                    // unpacked inside it; a failed cast or a null list ends the task.
                    await this.GD.TaskStart(Task.Factory.StartNew(new Action<object>(arg =>
                    {
                        Tuple<Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile>, List<Days.LrdImageItem.ImageFile>> args =
                            arg as Tuple<Tuple<Days.LrdConstant.LrdCommandSource, Days.LrdImageItem.ImageFile>, List<Days.LrdImageItem.ImageFile>>;
                        if (args == null)
                        {
                            return;
                        }
                        List<Days.LrdImageItem.ImageFile> items = args.Item2;
                        if (items == null)
                        {
                            return;
                        }
                        // For a drag from the view, only the dragged item is processed, not the
                        // selection.
                        if (args.Item1.Item1 == Days.LrdConstant.LrdCommandSource.Dragged_View)
                        {
                            items = new List<Days.LrdImageItem.ImageFile>();
                            items.Add(args.Item1.Item2);
                        }
                        bool isFavorite;
                        Days.LrdImageItem.ImageFile targetFile = args.Item1.Item2;
                        // Without a target, isFavorite is true only when every item has a nonzero
                        // MyFavoriteCount. For example, counts {2,0,1} give false, and an empty
                        // list gives true. With a target, its own count decides.
                        if (targetFile == null)
                        {
                            Days.LrdImageItem.ImageFile notFavorite = items.FirstOrDefault(p => p.MyFavoriteCount == 0);
                            isFavorite = notFavorite == null;
                        }
                        else
                        {
                            isFavorite = targetFile.MyFavoriteCount != 0;
                        }
                        List<LrdAssetID> guids = new List<LrdAssetID>();
                        // A target outside the item list is cleared and sent alone; otherwise
                        // every item is cleared and its Guid is collected.
                        if (targetFile != null && !items.Contains(targetFile))
                        {
                            targetFile.ClearFavorite();
                            guids.Add(targetFile.Guid);
                        }
                        else
                        {
                            foreach (Days.LrdImageItem.ImageFile item in items)
                            {
                                item.ClearFavorite();
                                guids.Add(item.Guid);
                            }
                        }
                        Days.Commnad.LrdMenuCommand command = new Days.Commnad.LrdMenuCommand();
                        using (ILrdAssetIDVector vector = new ILrdAssetIDVector(guids))
                        {
                            // Wait blocks the worker until the command and the
                            // releaseCurrentCriteria continuation have both finished, so the
                            // criteria taken by getCurrentCriteria is released before the views
                            // are notified.
                            Task task = command.ChangeFavoriteCondition(new Tuple<bool, List<LrdAssetID>>(isFavorite, guids), this.getCurrentCriteria());
                            task.ContinueWith(t => this.releaseCurrentCriteria()).Wait();
                            ((IEnumerable<Days.LrdImageItem.ImageFile>)Days.LrdImageItem.PhotoList.FindItem(vlist, ((IEnumerable<LrdAssetID>)vector).ToArray()))
                                .AsParallel()
                                .ForAll(p =>
                                {
                                    // Each viewed file found for the changed IDs has its
                                    // MyFavoriteCount read and then NotifyFavorite called, in
                                    // parallel across the matches; vlist was captured before the
                                    // task started.
                                    _ = p.MyFavoriteCount;
                                    p.NotifyFavorite();
                                });
                        }
                    }), parameter), MethodBase.GetCurrentMethod().Name);
                }
                catch (InvalidOperationException)
                {
                }
                catch (NullReferenceException)
                {
                }
            }
            finally
            {
                this.bReEntrDeny = false;
                this.LoadingMarker.Finish();
            }
        }

        /// <summary>
        /// Builds the ID dictionary from the command target and returns when it is null or empty;
        /// otherwise it restores the items and releases the criteria it obtained once the restore
        /// completes.
        /// </summary>
        private async void Restore_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Dictionary<string, LrdAssetID> items = await this.CreateSelectedItemDictironay(this.GetCommandTargetImageFile(sender, e));
            if (items == null || items.Count == 0)
            {
                return;
            }
            Days.Commnad.LrdMenuCommand command = new Days.Commnad.LrdMenuCommand();
            await command.RestoreContents(items, this.getCurrentCriteria());
            this.releaseCurrentCriteria();
        }
    }
}
