/*
 * Builds the window's left navigation: fixed All, favourite and trash entries, an album group and
 * a smart catalog group filled from the database, and a folder tree. makeSideBar notes the current
 * sidebar category and rebuilds AlbumPane from scratch. It loads album and smart catalog IDs and
 * objects on background tasks, wires each entry's events to window handlers, and stores each entry
 * in Sidebinding. It then starts MakeTreeView without awaiting it and, unless a watch folder is
 * being mounted, reselects the earlier category. MakeTreeView waits for settingMediaManager, picks
 * the tree's starting device node from values held in GD, and adds a new tree control.
 */
#region Using

using System;
using System.Threading.Tasks;

#endregion
// include directives for UI
using System.Windows;
using System.Windows.Data;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Properties;
using GalsaVia;

namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        /// <summary>
        /// Declared async void, so a caller gets control back at the first await and cannot await
        /// or catch failures from the database loads that follow. The awaits run the database calls
        /// off the calling thread; on the WPF UI thread the rest of the method resumes there, so
        /// building controls after each await stays on that thread.
        /// </summary>
        public async void makeSideBar()
        {
            // Taken before anything is rebuilt, because the restore step at the end compares it
            // with CurrentSideBarItem. It is also downgraded to All when the album or smart
            // catalog it pointed at no longer appears in the loaded lists.
            LrdCurrentSideBar LastSideBar = CurrentSideBarItem;

            // Clearing first means a repeated call replaces the entries instead of appending a
            // second set.
            AlbumPane.Children.Clear();
            var back = new LrdAlbumTextBlock {Name = "AllItems"};
            back.SetContent("All", Properties.Resources.RES_strAllItems, GarsavelIconResources.GarsavelAllItemPath,
                Visibility.Collapsed);
            back.TextMouseLeftButtonDown += ChangeThumbnailToAllfiles;
            back.DropItem += AllDropItem;
            back.SelectedChanged += ChangeSelectSidebarItem;
            // SetContent supplies the first text, and this binding then ties TextOrg to the
            // RES_strAllItems property of CultureResources.GetPrivider, so the label follows that
            // provider rather than the value read once from Properties.Resources.
            var resource = new Binding("RES_strAllItems");
            resource.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            resource.Source = CultureResources.GetPrivider;
            back.SetBinding(LrdAlbumTextBlock.TextOrgProperty, resource);
            // Sidebinding keeps a reference to each rebuilt entry so code outside this method can
            // reach the current controls.
            Sidebinding.allmenu = back;
            AlbumPane.Children.Add(back);


            //...MyFavorite
            var myfav = new LrdAlbumTextBlock {Name = "MyFaivorite"};
            myfav.SetContent("MyFaivorite", Properties.Resources.RES_strMyfavorite, GarsavelIconResources.GarsavelFavoritePath,
                Visibility.Collapsed);
            myfav.TextMouseLeftButtonDown += ChangeThumbnailToMyFavoriteOnly;
            myfav.DropItem += DropItemInMyFraforite;
            myfav.SelectedChanged += ChangeSelectSidebarItem;
            var resource2 = new Binding("RES_strMyfavorite");
            resource2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            resource2.Source = CultureResources.GetPrivider;
            myfav.SetBinding(LrdAlbumTextBlock.TextOrgProperty, resource2);
            Sidebinding.favoritemenu = myfav;
            AlbumPane.Children.Add(myfav);


            //...added at 2014-03-12 for TrashBox
            var trash = new LrdAlbumTextBlock {Name = "TrashBox"};
            // Unlike the All and favourite entries, the trash entry passes a different resource as
            // its first argument and Visibility.Visible as its last, and it also gets
            // SetRightMenuIcon.
            trash.SetContent(Properties.Resources.RES_v02_strTrashBox_neutral, Properties.Resources.RES_strTrashBox,
                GarsavelIconResources.GarsavelTrashPath, Visibility.Visible);
            trash.TextMouseLeftButtonDown += ChangeThumbnailToTrashBox;
            trash.DropItem += OnTrashDrop;
            trash.SelectedChanged += ChangeSelectSidebarItem;
            var resource3 = new Binding("RES_strTrashBox");
            resource3.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            resource3.Source = CultureResources.GetPrivider;
            
            trash.SetBinding(LrdAlbumTextBlock.TextOrgProperty, resource3);

            trash.SetRightMenuIcon();
            Sidebinding.trashmenu = trash;
            AlbumPane.Children.Add(trash);


            //Make AlbumItems
            var album = new LrdAlbumExpander(this)
            {
                Name = "AlbumItems",
                Vis = Visibility.Visible
            };
            album.LostFocusEvent += new LrdAlbumExpander.LostFocusEditboxEvent(LostFocusEditBox);
            album.Header = Properties.Resources.RES_strSmartFolder;
            var resource4 = new Binding("RES_strSmartFolder");
            resource4.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            resource4.Source = CultureResources.GetPrivider;
            album.SetBinding(LrdAlbumExpander.HeaderProperty, resource4);

            // The album group takes drops in two ways: the WPF Drop event goes to
            // AlbumDrop_ForNode, and the expander's own DropItem goes to ImageViewTrash_OnDrop.
            album.Img = GarsavelIconResources.GarsavelAlbumPath;
            album.ClickedAddButton += ClickAddEvent;
            album.AllowDrop = true;
            album.Drop += AlbumDrop_ForNode;
            album.SetAlbumFlg();
            album.DropItem += ImageViewTrash_OnDrop;
            album.ChangeItemOrder += AblumOrderChange;
            album.Dragging = LibraryDragging;


            
            Sidebinding.album = album;
            AlbumPane.Children.Add(album);
            var sub0 = album.GetExpander();
            // The group's expanded state is restored from LayoutSetting, and only when the
            // expander part exists.
            if (sub0 != null) sub0.IsExpanded = ((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).Sidebar_Album_Expand;

            var albumIDVector = await
                System.Threading.Tasks.Task.Factory.StartNew(() => GD.DB.GetAlbumIDs());
            ILrdAlbumIDVector field = albumIDVector;
            var itemEdit = default(LrdAlbumEditBox);
            LrdAlbumID albumID2 = null;
            // The active album ID is read from GD once, before the loop, so each loaded ID can be
            // checked against it.
            if (GD[LrdGlobalConst.LbName_ActiveAlbumID] != null)
            {
                albumID2 = (LrdAlbumID)GD[LrdGlobalConst.LbName_ActiveAlbumID];
            }
            if (field != null)
            {
                foreach (var albumID in field)
                {
                    ILrdAssetAlbum album1 = await System.Threading.Tasks.Task.Factory.StartNew(() => GD.DB.GetAlbum(albumID));
                    // The using block disposes each album object after its item is built.
                    // GetAlbumName is awaited inside the block, so the name is read before
                    // disposal.
                    using (album1)
                    {
                        var item = album.AddItem<LrdAlbumID>(await GetAlbumName(album1), albumID, 0);
                        item.ContextMenu = Resources["AlbumContextMenu"] as System.Windows.Controls.ContextMenu;
                        item.MouseLeftDownBridge += new LrdAlbumEditBox.MousetDownEvent(AlbumTagClickedHook);
                        item.PreviewMouseRightButtonDown += AlbumTagRightClick;
                        item.SelectedChanged += ChangeSelectSidebarItem;
                        // Remembers the item for the active album so the restore step can click
                        // it. If no ID matches, itemEdit stays null.
                        if (albumID == albumID2) itemEdit = item;
                    }
                }
                // Example: the window last showed an album that has since been deleted. GD still
                // holds its ID, no item matched, and LastSideBar was Album, so the restore falls
                // back to All.
                if (GD[LrdGlobalConst.LbName_ActiveAlbumID] != null && itemEdit == null && LastSideBar == LrdCurrentSideBar.Album)
                    LastSideBar = LrdCurrentSideBar.All;
            }
            //Make Smart Album
            var smartalbum = new LrdAlbumExpander(this)
            {
                Name = "SmartAlbumItems",
                Vis = Visibility.Visible
            };
            smartalbum.LostFocusEvent += new LrdAlbumExpander.LostFocusEditboxEvent(LostFocusEditBox);

            smartalbum.Header = Properties.Resources.RES_v02_strSmartCatalog;
            var resource5 = new Binding("RES_v02_strSmartCatalog");
            resource5.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            resource5.Source = CultureResources.GetPrivider;
            smartalbum.SetBinding(LrdAlbumExpander.HeaderProperty, resource5);

            smartalbum.Img = GarsavelIconResources.GarsavelAlbumPath;
            smartalbum.ClickedAddButton += new LrdAlbumExpander.AddButtonClicked(Button_Click_New);
            smartalbum.SmartAlbumFlg();
            smartalbum.DropItem += ImageViewTrash_OnDrop;
            smartalbum.ChangeSmartItemOrder += SmartAblumOrderChange;
            smartalbum.Dragging = LibraryDragging;


            
            Sidebinding.smart = smartalbum;
            AlbumPane.Children.Add(smartalbum);
            var sub1 = smartalbum.GetExpander();
            if (sub1 != null) sub1.IsExpanded = ((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).Sidebar_SmartAlbum_Expand;

            var smartalbumIDVector = await
                System.Threading.Tasks.Task.Factory.StartNew(() => GD.DB.GetSmartCatalogIDs());
            ILrdSmartCatalogIDVector smartfield = smartalbumIDVector;
            var itemsmartEdit = default(LrdAlbumEditBox);
            LrdSmartCatalogID smartalbumID2 = null;

            if (GD[LrdGlobalConst.SmartCatalogID] != null)
            {
                smartalbumID2 = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
            }

            if (smartfield != null)
            {
                foreach (var smartalbumID in smartfield)
                {
                    ILrdAssetSmartCatalog smartalbum1 = await System.Threading.Tasks.Task.Factory.StartNew(() => GD.DB.GetSmartCatalog(smartalbumID));
                    using (smartalbum1)
                    {
                        // Unlike albums, the smart catalog name comes straight from GetName
                        // instead of the awaited GetAlbumName.
                        var itemsmart = smartalbum.AddItem<LrdSmartCatalogID>(smartalbum1.GetName(), smartalbumID, 0);
                        itemsmart.ContextMenu = Resources["SmartContextMenu"] as System.Windows.Controls.ContextMenu;
                        // Each item's context menu Tag is set to that item's ID. The menu comes
                        // from one shared resource, so its Tag holds the ID of whichever item was
                        // set last.
                        itemsmart.ContextMenu.Tag = smartalbumID;
                        itemsmart.MouseLeftDownBridge += new LrdAlbumEditBox.MousetDownEvent(SmartAlbumTagClickedHook);
                        itemsmart.PreviewMouseRightButtonDown += AlbumTagRightClick;
                        itemsmart.SelectedChanged += ChangeSelectSidebarItem;

                        if (smartalbumID == smartalbumID2) itemsmartEdit = itemsmart;

                    }

                }
                // No GD null check is needed here. When no smart catalog was active, smartalbumID2
                // is null, nothing matches, and a last category of Smart falls back to All.
                if (itemsmartEdit == null && LastSideBar == LrdCurrentSideBar.Smart)
                    LastSideBar = LrdCurrentSideBar.All;
                // The album ID vector is disposed here, after both loops have used it.
                field?.Dispose();
            }
            
            if (((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).ImpotrHistoryCheck)
                await SetImportLogSelletedFromRect();

            // MakeTreeView is async void and is not awaited. It runs to its first await, and the
            // selection restore below goes ahead while the tree is still being set up.
            MakeTreeView();
            // While a watch folder mount is pending, the category is not restored, and
            // MakeTreeView's mount branch sets the tree's starting folder instead.
            if (GD[LrdGlobalConst.MOUNT_WATCH_FOLDER] == null)
            {
                # region "Set the currentside bar as when we closed previous(the same sidebar category)."
                // Already in all clips or favourites, their handlers below do nothing, so the entry is marked selected here.
                if (LastSideBar == CurrentSideBarItem && (LastSideBar == LrdCurrentSideBar.All || LastSideBar == LrdCurrentSideBar.Favorite)) PrepareNewSidebarItem(LastSideBar == LrdCurrentSideBar.All ? back : myfav, false);
                if (LastSideBar == LrdCurrentSideBar.Favorite)
                {
                    ChangeThumbnailToMyFavoriteOnly(myfav, null);
                }
                else if (LastSideBar == LrdCurrentSideBar.Trash)
                {
                    ChangeThumbnailToTrashBox(trash, null);
                }
                else if (LastSideBar == LrdCurrentSideBar.Album)
                {
                    // The active ID in GD is cleared before the hook is called with the remembered
                    // item, and the album group is expanded so that item can be seen.
                    GD[LrdGlobalConst.LbName_ActiveAlbumID] = null;
                    AlbumTagClickedHook(itemEdit, null);
                    var expanderSub1 = album.GetExpander();
                    if (expanderSub1 != null) expanderSub1.IsExpanded = true;
                }
                else if (LastSideBar == LrdCurrentSideBar.Smart)
                {
                    GD[LrdGlobalConst.SmartCatalogID] = null;
                    SmartAlbumTagClickedHook(itemsmartEdit, null);
                    var expanderSub11 = smartalbum.GetExpander();
                    if (expanderSub11 != null) expanderSub11.IsExpanded = true;

                }
                else if (LastSideBar != LrdCurrentSideBar.FileSystem)
                {
                    ChangeThumbnailToAllfiles(back, null);
                }
                #endregion
            }
            
            SetNumberOfAsset(255);
        }    



        //make left Tree Structure Panel
        public async void MakeTreeView()
        {
            // NaviGrid is cleared only when a tree was built before or no device manager is stored
            // in GD.
            if (Sidebinding.treeview != null || GD[LrdGlobalConst.DeviceManager] == null)
            {
                this.NaviGrid.Children.Clear();
            }
            // Awaited before GD's device manager entry is read below.
            await settingMediaManager(); 
            var layout = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
            // When a launch path is present, the entry is only cleared and neither branch below
            // sets a device node.
            if (GD[LrdGlobalConst.LAUNCH_RAW_PATH] != null)
            {
                GD[LrdGlobalConst.LAUNCH_RAW_PATH] = null;
            }
            else
            {
                if (GD[LrdGlobalConst.MOUNT_WATCH_FOLDER] != null)
                {
                    // If the path lookup throws one of the three caught exception types,
                    // MOUNT_DEVICE_NODE and LastOpenFolder are left unchanged and the tree is
                    // built anyway.
                    try
                    {
                        var volumePath = GD[LrdGlobalConst.MOUNT_WATCH_FOLDER] as string;
                        if (volumePath != null)
                        {
                            mm = (ILrdMediaDeviceManager)GD[LrdGlobalConst.DeviceManager];
                            // The volume path is converted to a URI before the lookup, while the
                            // FileSystem branch below passes its stored folder string unchanged.
                            GD[LrdGlobalConst.MOUNT_DEVICE_NODE] = mm.GetDeviceNode(DaysCore.ConvertFilePathToURI(volumePath));
                            layout.LastOpenFolder = null;
                        }
                    }
                    catch (ILrdCoreException)
                    {
                    }
                    catch (NullReferenceException)
                    {
                    }
                    catch (InvalidCastException)
                    {
                    }
                }
                else if (((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem)
                    && !(string.IsNullOrEmpty(layout.CurrentSelectedFolder)))
                {
                    mm = (ILrdMediaDeviceManager)GD[LrdGlobalConst.DeviceManager];
                    GD[LrdGlobalConst.MOUNT_DEVICE_NODE] = mm.GetDeviceNode(layout.CurrentSelectedFolder);
                    // After the tree is pointed at the saved folder, the stored category is
                    // switched to All.
                    GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.All;
                }
                
            }

            // A new tree control is created on every call and registered in Sidebinding.
            LrdTreeViewCtrl tree = new LrdTreeViewCtrl();
            this.NaviGrid.Children.Add(tree);
            tree.Tree.SelectedItemChanged += TreeView_SelectedChanged;
            tree.Tree.ContextMenu = this.TryFindResource("folderStack") as System.Windows.Controls.ContextMenu;
            // The context menu's Tag is set to this window.
            tree.Tree.ContextMenu.Tag = this;
            this.Sidebinding.treeview = tree;
            if (GD[LrdGlobalConst.MOUNT_DEVICE_NODE] != null)
            {
                var fistnode = GD[LrdGlobalConst.MOUNT_DEVICE_NODE] as ILrdMediaDeviceNode;
                if (fistnode != null)
                {
                    // For a watch folder mount, the tree is also given a one-entry last-open path,
                    // the node's URI with a "False::" prefix, before the first folder is set.
                    if (GD.Contaions(LrdGlobalConst.MOUNT_WATCH_FOLDER))
                    {
                        string[] kk = new string[1];
                        kk[0] = "False::" + fistnode.GetURI();

                        tree.Model.SetLastOpenPath(kk);
                    }
                    tree.SetFirstFolder(fistnode.GetURI());
                }
            }
        }
    }
}
