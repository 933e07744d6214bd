/*
 * Runs the main window's context-menu and upload actions on selected image items. Remove and
 * open-in-explorer build an id dictionary from the command target and hand it to LrdMenuCommand.
 * The upload paths filter the current selection to non-folder ImageFile items on a background
 * task, key their LrdAssetID objects by index strings, and pass them to UploadClicked.
 * CanStartUpload and IsSelectionChangedFromUpload share the static UploadList: the first stores
 * the selection's non-zero ids and the second compares the current selection against it, so
 * CanStartUpload must run first for that comparison to mean anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Management;
using System.Runtime;
using System.Runtime.InteropServices;
using System.ServiceModel;

using Days.Commnad;
using Days.GetFunction;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.LrdGlobalDataName;


namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        /// <summary>
        /// Any exception from building the dictionary, the removal or the disposal is caught and
        /// ignored, so the click handler ends quietly.
        /// </summary>
        private async void ContextMenu_Remove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Dictionary<string, LrdAssetID> item = await CreateSelectedItemDictironay(GetCommandTargetImageFile(sender, e));
                if (item == null || item.Count == 0)
                    return;

                LrdMenuCommand menuCommand = new LrdMenuCommand();
                await menuCommand.RemoveContents(item, getCurrentCriteria());
                // The criteria are released only after the awaited removal has finished with them.
                releaseCurrentCriteria();

                // The asset ids are disposed only after RemoveContents has completed, because the
                // removal still uses them until then.
                foreach (LrdAssetID assetId in item.Values)
                    assetId.Dispose();
            }
            catch
            {
            }
        }

        private async void Upload_Click(object sender, RoutedEventArgs e)
        {
            IList selection = GetCurrentSelectionItems();
            if (selection.Count == 0)
                return;

            LrdMenuCommand menuCommand = new LrdMenuCommand();
            // The selection is passed to the task as its state, and GD.TaskStart wraps the task in
            // a tuple; nothing is uploaded when Item1 is true or no assets were collected.
            Tuple<bool, Dictionary<string, LrdAssetID>> result = await GD.TaskStart(Task.Factory.StartNew<Dictionary<string, LrdAssetID>>(state =>
            {
                IList list = state as IList;
                Dictionary<string, LrdAssetID> assets = new Dictionary<string, LrdAssetID>();
                // OfType drops entries that are not ImageFile and the Where drops folders; for a
                // selection of one folder and images A and B, A gets key "0" and B gets key "1".
                ImageFile[] files = list.OfType<ImageFile>().Where(p => p.mediaType != MediaType.Folder).ToArray();

                long index = 0;
                List<LrdAssetID> ids = files.Select(p => new LrdAssetID(p.Guid.id)).ToList();
                foreach (LrdAssetID id in ids)
                    assets.Add((index++).ToString(), id);
                return assets;
            }, selection), "");

            if (result.Item1 || result.Item2.Count == 0)
                return;

            menuCommand.UploadClicked(sender, result.Item2);
        }

        /// <summary>
        /// Static form of Upload_Click for callers without a window reference; it does nothing
        /// unless Application.Current.MainWindow is a MainWindow, and it passes that window as the
        /// sender.
        /// </summary>
        public static async void UploadCurrentSelection()
        {
            LrdGlobalData globalData = LrdGlobalData.GetInstance();
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow == null)
                return;

            IList selection = mainWindow.GetCurrentSelectionItems();
            if (selection.Count == 0)
                return;

            LrdMenuCommand menuCommand = new LrdMenuCommand();
            Tuple<bool, Dictionary<string, LrdAssetID>> result = await globalData.TaskStart(Task.Factory.StartNew<Dictionary<string, LrdAssetID>>(state =>
            {
                IList list = state as IList;
                Dictionary<string, LrdAssetID> assets = new Dictionary<string, LrdAssetID>();
                ImageFile[] files = list.OfType<ImageFile>().Where(p => p.mediaType != MediaType.Folder).ToArray();

                long index = 0;
                List<LrdAssetID> ids = files.Select(p => new LrdAssetID(p.Guid.id)).ToList();
                foreach (LrdAssetID id in ids)
                    assets.Add((index++).ToString(), id);
                return assets;
            }, selection), "");

            if (result.Item1 || result.Item2.Count == 0)
                return;

            menuCommand.UploadClicked(mainWindow, result.Item2);
        }

        private async void ContextMenu_OpenWExplorer_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, LrdAssetID> item = await CreateSelectedItemDictironay(GetCommandTargetImageFile(sender, e));
            if (item == null || item.Count == 0)
                return;

            LrdMenuCommand menuCommand = new LrdMenuCommand();
            // The current database is used when current_db is set; otherwise GD.DB is used.
            menuCommand.OpenWExplorerClicked(item, current_db == null ? GD.DB : current_db.get);
        }

        // Remembers the current selection for upload; fails when nothing is selected,
        // the section side bar is shown or an item is offline-synced.
        public static async Task<bool> CanStartUpload(CancellationToken ct)
        {
            try
            {
                LrdGlobalData globalData = LrdGlobalData.GetInstance();
                MainWindow mainWindow = await GetFuction.getMainWindow();
                IEnumerable<ImageFile> selection = await GetFuction.GetCurrentSelectionItems(mainWindow, ui_task);

                if (ct.IsCancellationRequested)
                    return false;

                // UploadList is replaced before the emptiness and side-bar checks, so it holds
                // this selection's non-zero ids even when the method then returns false.
                UploadList = selection.Select(p => p.Guid.id).Where(id => id != 0).ToList();

                if (selection == null || selection.Count() == 0 || (LrdCurrentSideBar)globalData[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.SECTION)
                    return false;

                // Cancellation seen inside the predicate clears UploadList and makes the current
                // item count as blocking, so the method returns false.
                ImageFile blocking = selection.ToArray().OfType<ImageFile>().FirstOrDefault(p =>
                {
                    if (ct.IsCancellationRequested)
                    {
                        UploadList.Clear();
                        return true;
                    }
                    // Only items with a non-zero id are checked, and only an Offline value
                    // equal to true blocks the upload.
                    if (p.Guid != null && p.Guid.id != 0)
                        return p.Offline == true;
                    return false;
                });

                if (blocking != null)
                    return false;

                return true;
            }
            catch
            {
            }
            // Reached when an exception was caught; every failed check above also yields false.
            return false;
        }

        // True when the current selection differs from the remembered upload list.
        public static async Task<bool> IsSelectionChangedFromUpload()
        {
            try
            {
                MainWindow mainWindow = await GetFuction.getMainWindow();
                IEnumerable<ImageFile> selection = await GetFuction.GetCurrentSelectionItems(mainWindow, ui_task);

                IEnumerable<ulong> ids = selection.ToList().Select(p => p.Guid.id).Where(id => id != 0);
                // Equal counts plus a full intersection mean the same ids; for example, selection
                // ids 5 and 7 against UploadList 5 and 7 give counts 2 and 2, so there is no
                // change.
                if (ids.Count() == UploadList.Count() && ids.Intersect(UploadList).Count() == UploadList.Count())
                    return false;
            }
            catch
            {
            }
            // A caught exception is treated as a changed selection.
            return true;
        }

    }
}
