/*
 * Handles the main window's sidebar buttons, folder tree selection and drops onto the trash. Each
 * button handler passes its sidebar value to CheckToNeedClearPreview, calls CheckOrderParameter,
 * awaits PrepareNewSidebarItem for the sender and then refreshes the thumbnails or the view mode.
 * Tree selection either resets the view for a root node and picks its context menu, or hands a
 * non-root node to ChangeSidebarSource. Trash drops turn dragged ids into LrdAssetID objects,
 * remove them through LrdMenuCommand and take the matching items out of the shared photo list
 * GD.PL. Most shared state is read from the GD store by LrdGlobalConst keys.
 */
using Days.Commnad;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// 메일, 문의 후 이벤트 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BTQuestionClick(object sender, MouseButtonEventArgs e)
        {
            // The new sidebar value goes to CheckToNeedClearPreview before PrepareNewSidebarItem
            // runs for the clicked sender.
            CheckToNeedClearPreview(LrdCurrentSideBar.Question);
            CheckOrderParameter();
            await PrepareNewSidebarItem(sender, false);
            // Both flags are false here; among these handlers only the detail view handler passes
            // true as the last flag.
            UpdateThumbanil(e, false, false);
        }
        /// <summary>
        /// 기부 이벤트 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BTDaydonationClick(object sender, MouseButtonEventArgs e)
        {
            CheckToNeedClearPreview(LrdCurrentSideBar.Donation);
            CheckOrderParameter();
            await PrepareNewSidebarItem(sender, false);
            UpdateThumbanil(e, false, false);
        }
        /// <summary>
        /// 이미지 View 여부
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BTThumbnailStyleViewClick(object sender, MouseButtonEventArgs e)
        {
            CheckToNeedClearPreview(LrdCurrentSideBar.ThumbnailView);
            CheckOrderParameter();
            await PrepareNewSidebarItem(sender, false);
            // The previous mode is recorded before any switch; null while no mode is stored yet.
            PrevView = GD[LrdGlobalConst.CurrentView]?.ToString();
            // UpdateViewMode runs only when a mode is stored and it is not thumbnail; an unset or
            // thumbnail mode instead refreshes with AssetCriteria, and only when e is non-null.
            if ((GD[LrdGlobalConst.CurrentView] != null) && ((LrdViewMode)GD[LrdGlobalConst.CurrentView] != LrdViewMode.modeThumbnail))
            {
                UpdateViewMode(LrdViewMode.modeThumbnail);                
            }
            else if (e != null)
            {
                UpdateThumbnailView(this.AssetCriteria);
            }
        }
        /// <summary>
        /// 검색 페이지
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BTSearchSubFolderClick(object sender, RoutedEventArgs e)
        {
            CheckToNeedClearPreview(LrdCurrentSideBar.Search);
            CheckOrderParameter();
            await PrepareNewSidebarItem(sender, false);
            // Search items are cleared after the sidebar item is prepared and before the
            // thumbnails are refreshed.
            ClearSearchItem();
            UpdateThumbanil(e, false, false);
        }
        /// <summary>
        /// 전체 화면 보기 모드 여부
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BTThumbnailDetailViewClick(object sender, RoutedEventArgs e)
        {
            this.CheckToNeedClearPreview(LrdCurrentSideBar.ThumbnailDetailView);
            // bNon starts true and becomes false only when the generic page's bNonDisplay is
            // false, which also runs DisplayChickSub; bOnlyNon is copied either way.
            this.bNon = true;
            // The cast expects GD to hold a GenericPageDlg under GenericPage; any other type
            // throws InvalidCastException.
            this.bOnlyNon = ((GenericPageDlg)this.GD[LrdGlobalConst.GenericPage]).bOnlyNonDisplay;
            if (!((GenericPageDlg)this.GD[LrdGlobalConst.GenericPage]).bNonDisplay)
            {
                this.bNon = false;
                this.DisplayChickSub();
            }

            this.CheckOrderParameter();
            this.OpenCloseDuplicateSearchBar(true);
            await this.PrepareNewSidebarItem(sender, false);
            this.ClearSearchItem();
            // The as cast yields null when the current page is not a detail view, so the column
            // header update is skipped.
            var elem = this.pageViewMode.CurrentPage as LrdThumbnailDetailView;

            elem?.UpdateColumHeader(LrdDetail_CurrentSideBar.Library);

            this.UpdateThumbanil(e, false, true);
        }
        /// <summary>
        /// 폴더 트리 선택 변경 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TreeView_SelectedChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The handler returns early if the tree or its selection is missing.
            if (this.Sidebinding.treeview == null)
            {
                return;
            }
            var selected = this.Sidebinding.treeview.Tree.SelectedItem;
            if (selected == null)
            {
                return;
            }
            // DetailSeri runs on the detail view for every sidebar except FileSystem, before the
            // node is inspected.
            if (this.CurrentSideBarItem != LrdCurrentSideBar.FileSystem)
            {
                var detailView = this.pageViewMode.CurrentPage as LrdThumbnailDetailView;
                detailView?.DetailSeri();
            }

            var node = selected as FolderTreeViewModel.TreeNode;
            // Root nodes do not change the data source; they prepare the sidebar with the node,
            // clear the preview, reset scrolling and empty GD.PL, then only choose a context menu.
            if (node.IsRootNode)
            {
                await this.PrepareNewSidebarItem(node, true);
                this.ClearPreview(true);
                this.ResetViewScrollPosition();
                this.GD.PL.Clear();
                // Favorite roots get folderStack2 and computer roots get folderCoumputer;
                // TryFindResource returns null for a missing key, so the menu may end up null. Any
                // other root has its menu removed.
                if (node.IsFavorite)
                {
                    var menu = this.TryFindResource("folderStack2") as ContextMenu;
                    if (node.TreeViewItem != null)
                    {
                        node.TreeViewItem.ContextMenu = menu;
                    }
                }
                else if (node.RootNodeType == LrdRootNodeType.LrdRootNodeTypeComputer)
                {
                    var menu = this.TryFindResource("folderCoumputer") as ContextMenu;
                    if (node.TreeViewItem != null)
                    {
                        node.TreeViewItem.ContextMenu = menu;
                    }
                }
                else if (node.TreeViewItem != null)
                {
                    node.TreeViewItem.ContextMenu = null;
                }
                return;
            }

            // Non-root nodes reuse the tree's own context menu before the source is switched.
            if (node.TreeViewItem != null)
            {
                node.TreeViewItem.ContextMenu = this.Sidebinding.treeview.Tree.ContextMenu;
            }
            this.ChangeSidebarSource(node);
        }
        /// <summary>
        /// 휴지통으로 끌어 놓기 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnTrashDrop(object sender, DragEventArgs e)
        {
            // An "Assets" payload is read as an enumerable of ulong ids.
            if (e.Data.GetDataPresent("Assets"))
            {
                var assetIds = e.Data.GetData("Assets") as IEnumerable<ulong>;
                var trashList = new List<LrdAssetID>();
                // The marker starts before the outer try, so the finally block always ends it.
                LoadingMarker.Begin();
                try
                {
                    // An ILrdCoreException from the conversion or the removal is swallowed, and
                    // the finally block still runs.
                    try
                    {
                        // The ids are wrapped on a background task with assetIds as its state. The
                        // task fills and returns the same trashList object captured from the outer
                        // scope.
                        var result = await GD.TaskStart<List<LrdAssetID>>(Task.Factory.StartNew<List<LrdAssetID>>(args =>
                        {
                            var ids = args as IEnumerable<ulong>;
                            foreach (ulong id in ids)
                            {
                                trashList.Add(new LrdAssetID(id));
                            }
                            return trashList;
                        }, assetIds), MethodBase.GetCurrentMethod().Name);

                        // A true Item1 ends the handler early. The finally block still finishes
                        // the marker, disposes the ids and releases the criteria.
                        if (result.Item1)
                        {
                            return;
                        }

                        // Item2 replaces trashList, so the finally block disposes whichever list
                        // is held at that point.
                        trashList = result.Item2;
                        var command = new LrdMenuCommand();
                        // The criteria fetched here are paired with releaseCurrentCriteria in the
                        // finally block.
                        bool removed = await command.RemoveAsset(trashList, getCurrentCriteria());
                        // List items are removed only when RemoveAsset succeeds and the current
                        // sidebar is not Trash.
                        if (removed && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.Trash)
                        {
                            bool animate = false;
                            // Removal is animated only below 500 items. For example, 499 items
                            // animate and 500 do not.
                            if (trashList.Count < 500)
                            {
                                animate = true;
                            }
                            // The command's interface type selects the ListBox or the ListView
                            // form of RemoveRange.
                            Type listType = command.GetInterfaceType();
                            if (listType == typeof(ListBoxItem))
                            {
                                GD.PL.RemoveRange<ListBoxItem, ListBox>(EnumRemoveFromList(trashList), command.GetListInterface<ListBoxItem, ListBox>(), animate);
                            }
                            else
                            {
                                GD.PL.RemoveRange<ListViewItem, ListView>(EnumRemoveFromList(trashList), command.GetListInterface<ListViewItem, ListView>(), animate);
                            }
                        }
                        // The preview is cleared whenever the early return is not taken, even if
                        // RemoveAsset returned false.
                        ClearPreview(true);
                    }
                    catch (ILrdCoreException)
                    {
                    }
                }
                finally
                {
                    LoadingMarker.Finish();
                    // Each LrdAssetID is disposed here, including those created by the task.
                    if (trashList != null)
                    {
                        foreach (LrdAssetID id in trashList)
                        {
                            id.Dispose();
                        }
                    }
                    releaseCurrentCriteria();
                }
            }
            else if (e.Data.GetDataPresent(typeof(LrdAlbumEditBox)))
            {
                // The box's Tag decides the action: an LrdAlbumID removes an album and an
                // LrdSmartCatalogID removes a smart album. Any other tag is ignored, and this path
                // shows no loading marker.
                var albumBox = e.Data.GetData(typeof(LrdAlbumEditBox)) as LrdAlbumEditBox;
                if (albumBox != null)
                {
                    if (albumBox.Tag is LrdAlbumID)
                    {
                        await new LrdMenuCommand().RemoveAlbumCommand(albumBox.Tag as LrdAlbumID);
                    }
                    else if (albumBox.Tag is LrdSmartCatalogID)
                    {
                        await new LrdMenuCommand().RemoveSmartAlbumCommand(albumBox.Tag as LrdSmartCatalogID);
                    }
                }
            }
        }
        /// <summary>
        /// 목록에서 제거할 이미지 항목 찾기
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private IEnumerable<ImageFile> EnumRemoveFromList(List<LrdAssetID> list)
        {
            // This is a lazy iterator, so GD.PL is read and searched only while RemoveRange
            // enumerates it. Ids with no matching item are skipped.
            var photoList = GD.PL;
            foreach (LrdAssetID id in list)
            {
                var item = photoList.FindItem(id);
                if (item != null)
                {
                    yield return item;
                }
            }
        }
    }
}
