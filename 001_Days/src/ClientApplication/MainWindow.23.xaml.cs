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
        private async void ContextMenu_Remove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The target file or the selection becomes keyed asset ids; an empty result means
                // there is nothing to remove.
                Dictionary<string, LrdAssetID> item = await CreateSelectedItemDictironay(GetCommandTargetImageFile(sender, e));
                if (item == null || item.Count == 0)
                    return;

                LrdMenuCommand menuCommand = new LrdMenuCommand();
                // The criteria are released only after the removal completes. The ids are disposed
                // only on success, because any exception is swallowed and skips the disposal.
                await menuCommand.RemoveContents(item, getCurrentCriteria());
                releaseCurrentCriteria();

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
            // The selection is filtered on a worker task so the UI thread is not held. Folders are
            // skipped and the remaining ids are keyed "0", "1", and so on, in selection order. For
            // example, three selected items including one folder give the keys "0" and "1".
            Tuple<bool, Dictionary<string, LrdAssetID>> result = await GD.TaskStart(Task.Factory.StartNew<Dictionary<string, LrdAssetID>>(state =>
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

            // No upload starts when Item1 is true or when only folders were selected.
            if (result.Item1 || result.Item2.Count == 0)
                return;

            menuCommand.UploadClicked(sender, result.Item2);
        }

        public static async void UploadCurrentSelection()
        {
            LrdGlobalData globalData = LrdGlobalData.GetInstance();
            // This static entry point works only when the application's main window is a
            // MainWindow; otherwise it does nothing.
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow == null)
                return;

            IList selection = mainWindow.GetCurrentSelectionItems();
            if (selection.Count == 0)
                return;

            LrdMenuCommand menuCommand = new LrdMenuCommand();
            // The filtering matches Upload_Click, but the main window, not a menu item, is passed
            // as the sender.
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
            // Falls back to the global database when no current database is set.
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

                // UploadList is stored before the checks below, so IsSelectionChangedFromUpload
                // compares against this selection even when this method goes on to return false.
                // Items whose id is 0 are left out.
                UploadList = selection.Select(p => p.Guid.id).Where(id => id != 0).ToList();

                // Nothing selected, or the section side bar being shown, refuses the upload.
                if (selection == null || selection.Count() == 0 || (LrdCurrentSideBar)globalData[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.SECTION)
                    return false;

                // On cancellation the predicate returns true, so blocking becomes non-null and the
                // method returns false. UploadList is emptied in that case.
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
                // The selection counts as unchanged when both lists have the same count and every
                // remembered id is found in the selection. For example, UploadList {5, 7} and
                // selection {7, 5} give false. Intersect drops duplicates, so a repeated id in
                // UploadList makes the counts differ and the result is true.
                if (ids.Count() == UploadList.Count() && ids.Intersect(UploadList).Count() == UploadList.Count())
                    return false;
            }
            catch
            {
            }
            // Any exception, including one from a missing main window, also reports the selection
            // as changed.
            return true;
        }

        private async void ContextMenu_mi_Click(object sender, RoutedEventArgs e)
        {
            LrdMenuCommand sidebarctx = new LrdMenuCommand();
            LrdConstant.LrdCurrentSideBar CurrentSideBar = (LrdConstant.LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];

            Dictionary<string, LrdAssetID> item = await CreateSelectedItemDictironay(GetCommandTargetImageFile(sender, e));
            if (item == null || item.Count == 0)
                return;

            ContextMenuName.ContextMenuCommand ctx = new ContextMenuName.ContextMenuCommand();
            ContextMenu ctxm = sender as ContextMenu;

            string cmd = (string)ctxm.DataContext;
            try
            {
                switch (cmd)
                {
                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_SLIDESHOW_START.Value:
                        // When the slideshow toggle is disabled, a null item set is passed instead
                        // of the selection.
                        ctx.SlideShowClicked(ctx, new SlideShowEventArgs(!SlideShowToggle.IsEnabled ? (dynamic)null : item));
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.Tag_Command.Value:
                        ctx.RaisingFlagQuery(ctx, new ContextMenuName.ContextMenuEventArgs(item));
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_SLIDESHOW_START2.Value:
                        // The same applies to the second slideshow toggle.
                        ctx.SlideShowClicked(ctx, new SlideShowEventArgs(!SlideShowToggle2.IsEnabled ? (dynamic)null : item));
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_GOTO_NEXTASSET.Value:
                        ctx.SlideShow_GoTo(ctx, new SlideShowEventArgs(item), SideBarName.SideBarCommand.CurrentIndexClick.NEXT);
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_GOTO_PREVIOUSASSET.Value:
                        ctx.SlideShow_GoTo(ctx, new SlideShowEventArgs(item), SideBarName.SideBarCommand.CurrentIndexClick.PREVIOUS);
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_GOTO_FIRSTSELECTEDITEM.Value:
                        ctx.SlideShow_GoTo(ctx, new SlideShowEventArgs(item), SideBarName.SideBarCommand.CurrentIndexClick.LAST);
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_GOTO_LASTSELECTEDITEM.Value:
                        ctx.SlideShow_GoTo(ctx, new SlideShowEventArgs(item), SideBarName.SideBarCommand.CurrentIndexClick.FIRST);
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_IMCPROFILE_EMBEDDED.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "ICCPROFILE", "EMBEDDED");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_IMCPROFILE_ASSIGN.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "ICCPROFILE", "ASSIGN");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_IMCPROFILE_CONVERT.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "ICCPROFILE", "CONVERT");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_LUTPROFILE_EMBEDDED.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "ICCPROFILE", "EMBEDDED");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_LUTPROFILE_ASSIGN.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "HSDPROFILE", "ASSIGN");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_LUTPROFILE_CONVERT.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "HSDPROFILE", "CONVERT");
                        break;

                    case Days.LrdNameSpaceDefine.LrdConstantMenuName.View_LUTPROFILE_ICVT.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "HSDPROFILE", "ICVT");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_PLACEMENT_ASSIGN_GPS.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "GPSPROFILE", "ASSIGN");

                        // After a GPS assign, the placement control's mode is set to 2; a clear
                        // sets it back to 0. Nothing happens when no placement control is found.
                        dynamic reaspect = GetPlacementGPUControl(LrdGlobalData.GetInstance());
                        if (reaspect != null)
                            reaspect.GD.PLACEMENT_PLACEMENT = 2;
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_PLACEMENT_CONFIG_GPS.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), ".DAT");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_PLACEMENT_CLEAR.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "GPSPROFILE", "CLEAR");

                        dynamic reaspect2 = GetPlacementGPUControl(GD);
                        if (reaspect2 != null)
                            reaspect2.GD.PLACEMENT_PLACEMENT = 0;
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_UPLOAD_DIALOG.Value:
                        ctx.UploadClicked(ctx, new SlideShowEventArgs(item));
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_ELASTIC_SCROLLING.Value:
                        // The setting is flipped first, and the branches below read the new value.
                        // Elastic mode turns off item-based content scrolling so the viewers
                        // scroll by pixel, and it enables vertical-only touch panning with slow
                        // deceleration.
                        LrdGlobalData.ELASTIC_SCROLLING_TURN = !LrdGlobalData.ELASTIC_SCROLLING_TURN;
                        if (LrdGlobalData.ELASTIC_SCROLLING_TURN)
                        {
                            LrdSideBarScrollViewer.CanContentScroll = false;
                            LrdSideBarScrollViewer.PanningMode = PanningMode.VerticalOnly;
                            LrdSideBarScrollViewer.PanningDeceleration = 0.005;
                            _MainWrapPanel.LrdScrollViewer.CanContentScroll = false;
                        }
                        else
                        {
                            LrdSideBarScrollViewer.CanContentScroll = true;
                            LrdSideBarScrollViewer.PanningMode = PanningMode.None;
                            LrdSideBarScrollViewer.PanningDeceleration = 0.0d;
                            _MainWrapPanel.LrdScrollViewer.CanContentScroll = true;
                        }

                        // Only the visible sidebar kind has its panel reset; the empty and section
                        // sidebars need no scroll state change.
                        switch (CurrentSideBar)
                        {
                            case LrdConstant.LrdCurrentSideBar.SHOW:
                            case LrdConstant.LrdCurrentSideBar.SHOW3:
                                {
                                    int ordinary_scroll = 0;

                                    // The DPI test that follows always overwrites this value. The
                                    // scroll unit is 15 times DPI_X above 96 DPI, otherwise 60.
                                    // With DPI_X at 1.25 the unit is 18.
                                    if (LrdGlobalData.WIN_OS_TYPE == "VISTA") ordinary_scroll = 80;

                                    // ordinary_scroll 80 or 64 or 60
                                    if (LrdGlobalData.DPI_XY_MAX > 96)

                                        ordinary_scroll = (int)(15.0 * (LrdGlobalData.DPI_X));
                                    else ordinary_scroll = (int)(15.0 * 4.0);

                                    string cmdstr = string.Empty;

                                    // Elastic mode replaces the computed unit with a fixed 48,
                                    // whatever the DPI.
                                    if (LrdGlobalData.ELASTIC_SCROLLING_TURN)
                                    {
                                        ordinary_scroll = (int)(6.0 * 8.0);
                                        cmdstr = "groups back";
                                    }
                                    else
                                    {
                                        cmdstr = "assets or groups";
                                    }

                                    if (CurrentSideBar == LrdCurrentSideBar.SHOW)
                                    {
                                        // The viewer and the panel offset go back to the top, and
                                        // the first visible index is reset, so the panel lays out
                                        // again from item 0 with the new unit.
                                        LrdSideBarScrollViewer.ScrollToVerticalOffset(0);

                                        DataTemplateGridPanel.VerticalScrollOffset = 0;

                                        DataTemplateGridPanel.ScrollUnit = ordinary_scroll;

                                        GD[LrdGlobalConst.gDataTemplatePanelFirstIndex] = 0;
                                    }
                                    else if (CurrentSideBar == LrdCurrentSideBar.SHOW3)
                                    {
                                        LrdSideBarScrollViewer3.ScrollToVerticalOffset(0);

                                        DataTemplateGridPanel3.VerticalScrollOffset = 0;

                                        DataTemplateGridPanel3.ScrollUnit = ordinary_scroll;

                                        GD[LrdGlobalConst.gDataTemplatePanelFirstIndex] = 0;
                                    }

                                    Debug.WriteLine($"SHOW SideBar {cmdstr}");
                                }
                                break;
                            case LrdConstant.LrdCurrentSideBar.SHOW2:
                                {
                                    // This is the same unit calculation as for SHOW and SHOW3,
                                    // applied to the list-view panel.
                                    int ordinary_scroll = 0;

                                    if (LrdGlobalData.WIN_OS_TYPE == "VISTA") ordinary_scroll = 80;

                                    // ordinary_scroll 80 or 64 or 60
                                    if (LrdGlobalData.DPI_XY_MAX > 96)

                                        ordinary_scroll = (int)(15.0 * (LrdGlobalData.DPI_X));
                                    else ordinary_scroll = (int)(15.0 * 4.0);

                                    string cmdstr = string.Empty;

                                    if (LrdGlobalData.ELASTIC_SCROLLING_TURN)
                                    {
                                        ordinary_scroll = (int)(6.0 * 8.0);
                                        cmdstr = "hostvolumes back";
                                    }
                                    else
                                    {
                                        cmdstr = "listview_hostvolumes";
                                    }
                                    // Both the sidebar viewer and the list-view viewer are
                                    // scrolled to the top so their offsets stay in step.
                                    LrdSideBarScrollViewer2.ScrollToVerticalOffset(0);

                                    ListViewDataTemplateScrollViewer.ScrollToVerticalOffset(0);

                                    ListViewDataTemplateGridPanel.VerticalScrollOffset = 0;

                                    ListViewDataTemplateGridPanel.ScrollUnit = ordinary_scroll;

                                    GD[LrdGlobalConst.gDataTemplatePanelFirstIndex] = 0;

                                    // SHOW2 also resets the remembered first list item to asset id
                                    // 0, so the next layout does not restore an old position.
                                    GD[LrdGlobalConst.LastFirstItemList] = new LrdAssetID(0);

                                    Debug.WriteLine($"SHOW2 SideBar {cmdstr}");
                                }
                                break;
                            case LrdConstant.LrdCurrentSideBar.EMPTY_THUMBNAIL_GENERATION_SIDEBAR:
                            case LrdConstant.LrdCurrentSideBar.EMPTY_THUMBNAIL_DOWNLOAD_SIDEBAR:
                            case LrdConstant.LrdCurrentSideBar.EMPTY_CACHE_GENERATION_SIDEBAR:
                            case LrdConstant.LrdCurrentSideBar.EMPTY_PLAY_GENERATION_SIDEBAR:
                            case LrdConstant.LrdCurrentSideBar.Null:
                                break;
                            case LrdConstant.LrdCurrentSideBar.SECTION:
                                break;
                            default:
                                break;
                        }
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.New_SERVERSETTING.Value:
                        // The settings dialog is filled with the connection info currently read
                        // from the database before it opens, and it is shown modally.
                        _DB rw = new _DB();
                        SettingWindow dialog = new SettingWindow();
                        dialog.CurrentDB.ConnectInfoUpdate(rw.ConnectInfoGetting());
                        dialog.ShowDialog();
                        break;

                    default:
                        break;
                }
            }
            catch
            {
                // Failures of any menu command are only logged with the command name; the menu
                // action is dropped.
                Debug.WriteLine($"Error is {cmd}");
            }
        }
    }
}
