/*
 * Handles the right-click menus for albums, smart catalogs, import history and the device folder
 * tree: the Opened handlers decide which items are enabled or present, and the click handlers run
 * the matching command. Most album and catalog click handlers climb from the clicked MenuItem
 * through its Parent chain to the ContextMenu and read the target ID from its Tag. For menus
 * placed on an LrdAlbumEditBox, that Tag is copied from the box by the Opened handler, so the
 * Opened handler has to run before a click can find an ID. Copy commands all go through
 * CallCopyCommand, which turns a database ID vector into a list and hands it to LrdMenuCommand.
 * Shared state is the LrdGlobalData singleton and the MainWindow, and database queries made while
 * a menu opens run on a worker task through GD.TaskStart.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdContextMenu.xaml に対する相互作用ロジック
    /// </summary>
    public partial class LrdContextMenu : ResourceDictionary
    {
        /// <summary>
        /// Shared singleton that gives access to the content database (GD.DB), the prefetch list
        /// (GD.PL) and keyed global values such as the current import log ID, the refresh queue and
        /// the device manager.
        /// </summary>
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Re-entrancy flag for FolderFavorite_refreshComputerFolder. It is set while a device
        /// refresh is awaited and cleared in that method's finally block, so a second click during
        /// the refresh returns at once.
        /// </summary>
        bool refreshComputer = false;

        #region プレビュー画面のサムネイル右ボタンコマンド
        // 全てコピー
        private void AlbumRight_CopyAll(object sender, RoutedEventArgs e)
        {
            // Copies every displayed asset of the album whose ID is in the ContextMenu Tag. A null
            // or zero album ID means there is no album to copy from, so the handler does nothing.
            System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem == null)
                return;

            System.Windows.Controls.ContextMenu contextMenu = menuItem.Parent as System.Windows.Controls.ContextMenu;
            if (contextMenu == null)
                return;

            LrdAlbumID albumId = contextMenu.Tag as LrdAlbumID;
            if( albumId == null || albumId.id == 0 )
                return;

            // Builds an album criteria, queries the asset IDs it matches with the display-only
            // filter and passes them to CallCopyCommand. The vector is only read inside
            // CallCopyCommand, which copies its IDs into new LrdAssetID objects before this using
            // block disposes it.
            using (ILrdAssetCriteriaCreator assetCreator = GD.DB.GetAssetCriteriaCreator())
            {
                using (ILrdAssetCriteria assetCriteria = assetCreator.AlbumID(albumId))
                {
                    // When AlbumID yields no criteria, the method returns before any query is
                    // made.
                    if (assetCriteria == null)
                        return;

                    using (ILrdAssetIDVector vec = GD.DB.GetAssetIDs((ILrdAssetCriteria)assetCriteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY))
                    {
                        CallCopyCommand(vec);
                    }
                }
            }
        }


        // ファイルとしてEDIUSに出力
        private void AlbumRight_OutputToEDIUS( object sender, RoutedEventArgs e )
        {
            // The export item sits in a submenu, so the ContextMenu holding the album ID is two
            // Parent steps up: first the clicked item, then its parent MenuItem, then the
            // ContextMenu.
            System.Windows.Controls.MenuItem menuItem1 = sender as System.Windows.Controls.MenuItem;
            if (menuItem1 == null)
                return;
            System.Windows.Controls.MenuItem menuItem2 = menuItem1.Parent as System.Windows.Controls.MenuItem;
            if (menuItem2 == null)
                return;
            System.Windows.Controls.ContextMenu contextMenu = menuItem2.Parent as System.Windows.Controls.ContextMenu;
            if (contextMenu == null)
                return;

            LrdAlbumID albumId = contextMenu.Tag as LrdAlbumID;
            if (albumId == null || albumId.id == 0)
                return;

            bool bForcedCopy = false;
            // The clicked submenu item's Tag selects the export mode. The string "1" turns on
            // bForcedCopy, and any other string or a null Tag leaves it false.
            if ((string)menuItem1.Tag == "1")
            {
                bForcedCopy = true;
            }
            LrdFcpXmlExport fcp = new LrdFcpXmlExport(albumId, bForcedCopy);
            fcp.DoExport();
        }

        // スマートカタログを全てコピー
        private void AlbumRight_SmartCopyAll(object sender, RoutedEventArgs e)
        {
            // Follows the same path as AlbumRight_CopyAll, except that the Tag holds an
            // LrdSmartCatalogID and the asset criteria come from the stored smart catalog instead
            // of an album criteria creator.
            System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem == null)
                return;

            System.Windows.Controls.ContextMenu contextMenu = menuItem.Parent as System.Windows.Controls.ContextMenu;
            if (contextMenu == null)
                return;

            LrdSmartCatalogID albumId = contextMenu.Tag as LrdSmartCatalogID;
            if (albumId == null || albumId.id == 0)
                return;

            using (ILrdAssetSmartCatalog smartCatalog = GD.DB.GetSmartCatalog(albumId))
            {
                using (ILrdAssetCriteria assetCriteria = smartCatalog.GetAssetCriteria())
                {
                    // A smart catalog that returns no criteria copies nothing.
                    if (assetCriteria == null)
                        return;

                    using (ILrdAssetIDVector vec = GD.DB.GetAssetIDs((ILrdAssetCriteria)assetCriteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY))
                    {
                        CallCopyCommand(vec);
                    }
                }
            }
        }

        // インポート履歴からファイルを選択し、全てコピー
        private void AlbumRight_ImportCopyAll(object sender, RoutedEventArgs e)
        {
            // The import log ID comes from the global store under LrdGlobalConst.ImportLogID, not
            // from the menu Tag, so this handler copies the import history that is current
            // globally.
            LrdImportLogID importHist = GD[LrdGlobalConst.ImportLogID] as LrdImportLogID;
            if (importHist == null || importHist.id == 0)
                return;

            using (ILrdAssetCriteriaCreator assetCreator = GD.DB.GetAssetCriteriaCreator())
            {
                using (ILrdAssetCriteria assetCriteria = assetCreator.ImportLogID(importHist))
                {
                    using (ILrdAssetIDVector vec = GD.DB.GetAssetIDs((ILrdAssetCriteria)assetCriteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY))
                    {
                        CallCopyCommand(vec);
                    }
                }
            }
        }

        // 選択しているサムネイルを全てコピー
        private void CallCopyCommand(ILrdAssetIDVector vec)
        {
            // An empty vector ends the call before the main window is touched, so
            // getCurrentCriteria and releaseCurrentCriteria are not called in that case.
            if (vec.Count == 0)
                return;

            // Each ID is rebuilt as a new LrdAssetID from its numeric id, so the list does not
            // depend on the vector that the caller disposes afterwards.
            List<LrdAssetID> assetIdList = new List<LrdAssetID>();
            foreach (LrdAssetID id in vec)
                    assetIdList.Add(new LrdAssetID(id.id));

            // MainWindow supplies the current view criteria for CopyFiles. If the application's
            // main window is not a MainWindow, the copy is skipped.
            MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
            if (main == null)
                return;

            Days.Commnad.LrdMenuCommand command = new Days.Commnad.LrdMenuCommand();
            // getCurrentCriteria and releaseCurrentCriteria are paired: the finally block releases
            // the criteria whether CopyFiles returns or throws. Any exception from CopyFiles is
            // absorbed here, so this menu handler does not throw.
            try
            {
                command.CopyFiles(assetIdList, main.getCurrentCriteria());
            }
            catch
            {

            }
            finally
            {
                main.releaseCurrentCriteria();
            }
        }

        // インポート履歴からファイルを選択し、完全性チェック
        private void ImportHistory_BulkImportVerify(object sender, RoutedEventArgs e)
        {
            // Runs the bulk integrity check for the globally current import log. A missing or zero
            // ID skips it.
            LrdImportLogID importHist = GD[LrdGlobalConst.ImportLogID] as LrdImportLogID;
            if (importHist == null || importHist.id == 0)
                return;

            Days.Commnad.LrdMenuCommand command = new Days.Commnad.LrdMenuCommand();
            command.BulkImportVerify(importHist);
        }

        // インポート履歴から対象ファイルを削除
        private void ImportHistory_BulkImportDelete(object sender, RoutedEventArgs e)
        {
            // Deletes the target files of the globally current import log through LrdMenuCommand.
            // A missing or zero ID skips it.
            LrdImportLogID importHist = GD[LrdGlobalConst.ImportLogID] as LrdImportLogID;
            if (importHist == null || importHist.id == 0)
                return;
            Days.Commnad.LrdMenuCommand command = new Days.Commnad.LrdMenuCommand();
            command.BulkImportDelete(importHist);
        }
        #endregion

        // 「すべてをアルバムから削除」コマンド
        private async void AlbumRight_RemoveAlbum(object sender, RoutedEventArgs e)
        {
            // Removes everything from the album in the menu Tag, but only after the user confirms.
            // Only an explicit true from the message box goes ahead, so closing the box (null) or
            // declining (false) cancels.
            System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem == null)
                return;

            System.Windows.Controls.ContextMenu contextMenu = menuItem.Parent as System.Windows.Controls.ContextMenu;
            if (contextMenu == null)
                return;

            LrdAlbumID albumId = contextMenu.Tag as LrdAlbumID;
            if (albumId == null || albumId.id == 0)
                return;

            bool? status = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveAlbumConfirm, null);
            if (status != true)
                return;

            Days.Commnad.LrdMenuCommand command = new Days.Commnad.LrdMenuCommand();
            // The removal is awaited before GD.PL and the preview are cleared, so both are cleared
            // only after the album has been emptied.
            await command.RemoveAlbumCommand(albumId);
            GD.PL.Clear();

            {
                // Application.Current and MainWindow are checked again after the await. If either
                // is missing, the preview is left as it is.
                if (System.Windows.Application.Current == null)
                    return;
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main == null)
                    return;
                main.ClearPreview();
            }
        }


        /// <summary>
        /// コンテキストメニューを開く際のチェック
        /// </summary>
        private async void ContextMenu_Opened( object sender, RoutedEventArgs e )
        {
            // Both items start enabled each time the menu opens, and only the worker query result
            // below can disable them. Any early return or caught exception leaves them enabled.
            CopyAll.IsEnabled = true;
            OutToEDIUS.IsEnabled = true;
            try
            {
                ContextMenu contextMenu = sender as ContextMenu;
                if (contextMenu == null)
                    return;

                LrdAlbumID albumId = null;
                // When the menu is shown on an LrdAlbumEditBox, the box's Tag becomes the menu's
                // Tag so the click handlers can find the album. Otherwise the Tag set earlier is
                // used, and a missing or zero ID leaves both items enabled.
                if (contextMenu.PlacementTarget is LrdAlbumEditBox)
                {
                    albumId = ((LrdAlbumEditBox)contextMenu.PlacementTarget).Tag as LrdAlbumID;
                    contextMenu.Tag = albumId;
                }
                else
                {
                    albumId = contextMenu.Tag as LrdAlbumID;
                    if (albumId == null || albumId.id == 0)
                        return;
                }

                // Runs on a thread-pool task. It returns true when the album has at least one
                // displayed asset, and false when the criteria is null or the query finds no IDs.
                Func<bool> func = () =>
                {
                    using (ILrdAssetCriteriaCreator assetCreator = GD.DB.GetAssetCriteriaCreator())
                        using (ILrdAssetCriteria assetCriteria = assetCreator.AlbumID(albumId))
                        {
                            if (assetCriteria == null)
                                return false;
                            using (ILrdAssetIDVector vec = GD.DB.GetAssetIDs((ILrdAssetCriteria)assetCriteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY))
                            {
                                if (vec.Count == 0)
                                    return false;
                                return true;
                            }
                        }
                };
                // GD.TaskStart awaits the worker task under this method's name. When Item1 is
                // true, the items keep the enabled state set at the top. Otherwise Item2 sets the
                // copy and export items together, so they are always enabled or disabled as a
                // pair.
                Tuple<bool, bool> ret = await GD.TaskStart(Task.Run(func), System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (ret.Item1)
                    return;

                CopyAll.IsEnabled = ret.Item2;
                OutToEDIUS.IsEnabled = ret.Item2;
            }
            catch (NullReferenceException)
            {
                // ドラッグなどで丸められ、プロパティが取れなくなった場合。
            }
            catch (ILrdCoreException)
            {
                // CSの例外
            }
        }


       
        /// <summary>
        /// コンテキストメニューを開く際のチェック（インポート履歴）
        /// </summary>
        private void ContextMenu_Opened_ImportHist( object sender, RoutedEventArgs e )
        {
            try
            {
                // The three import-history items are enabled again on every open. Only a failing
                // CanExecute probe below disables them, so an early return leaves all three
                // enabled.
                ImportCopyAll.IsEnabled = true;
                ImportDelete.IsEnabled = true;
                ImportBulkCheck.IsEnabled = true;

                ContextMenu contextMenu = sender as ContextMenu;
                if (contextMenu == null)
                    return;

                ulong historyId = 0;
                LrdImportLogID albumId = null;
                // The history ID can come from three places: an LrdAlbumEditBox whose Tag holds
                // the log ID, a ListViewItem whose content is an LrdImportedHistory (whose ID is
                // wrapped in a new LrdImportLogID and stored in the menu Tag), or a Tag that was
                // set earlier.
                if (contextMenu.PlacementTarget is LrdAlbumEditBox)
                {
                    albumId = ((LrdAlbumEditBox)contextMenu.PlacementTarget).Tag as LrdImportLogID;
                    contextMenu.Tag = albumId;
                    historyId = albumId.id;
                }
                else if (contextMenu.PlacementTarget is System.Windows.Controls.ListViewItem)
                {
                    // FvwSearchSettingsWindowで表示しているLIST.
                    // 設定画面で使われている関係で値が反映されないので、ここで何とか調整しています.
                    System.Windows.Controls.ListViewItem list = contextMenu.PlacementTarget as System.Windows.Controls.ListViewItem;
                    // A row with no LrdImportedHistory content, or with a zero ID, ends the check
                    // with all three items still enabled.
                    LrdImportedHistory view = list.Content as LrdImportedHistory;
                    if (view == null || view.ID == 0)
                        return;
                    contextMenu.Tag = new LrdImportLogID(view.ID);
                    historyId = view.ID;
                }
                else
                {
                    albumId = contextMenu.Tag as LrdImportLogID;
                    if (albumId == null || albumId.id == 0)
                        return;
                    historyId = albumId.id;
                }

                // もし削除処理が通らない場合、削除ボタンをhideする
                using (LrdImportLogID log = new LrdImportLogID(historyId))
                {
                    // A delete command is created and bound to this log and the database only to
                    // ask CanExecute. It is not executed here. If it cannot run, both the delete
                    // item and the copy-all item are disabled.
                    using (ILrdMediaCommand generalcommand = DaysCore.CreateMediaCommand((LrdMediaCommandID)(ulong)LrdMediaCommandID.kLrdMediaImportLogDeleteCommandID))
                    {
                        using (ILrdMediaImportLogDeleteCommand command = DaysCore.QueryImportLogDeleteCommandInterface(generalcommand))
                        {
                            command.SetImportLogID(GD.DB, log);
                            if (!command.CanExecute())
                            {
                                ImportDelete.IsEnabled = false;
                                ImportCopyAll.IsEnabled = false;
                            }
                        }
                    }

                    // もし整合性検査処理が通らない場合、検査ボタンをhideする
                    using (ILrdMediaCommand generalcommand = DaysCore.CreateMediaCommand((LrdMediaCommandID)(ulong)LrdMediaCommandID.kLrdMediaImportLogVerifyCommandID))
                    {
                        // The same probe is made for the verify command, and only the bulk-check
                        // item depends on it. For example, a log that cannot be deleted but can be
                        // verified leaves only ImportBulkCheck enabled.
                        using (ILrdMediaImportLogVerifyCommand command = DaysCore.QueryImportLogVerifyCommandInterface(generalcommand))
                        {
                            command.SetImportLogID(GD.DB, log);
                            if (!command.CanExecute())
                            {
                                ImportBulkCheck.IsEnabled = false;
                            }
                        }
                    }
                }
            }
            catch (System.NullReferenceException)
            {
                // ドラッグなどで丸められ、プロパティが取れなくなった場合。
            }
            catch (ILrdCoreException)
            {
                // CSの例外
            }
        }


        /// <summary>
        /// コンテキストメニューを開く際のチェック（スマートカタログ）
        /// </summary>
        private async void ContextMenu_Opened_Smart( object sender, RoutedEventArgs e )
        {
            // sCopyAll is reset to enabled on every open. EditSearch is not reset here; it is only
            // set after the worker query completes and the main window is found.
            sCopyAll.IsEnabled = true;
            try
            {
                ContextMenu contextMenu = sender as ContextMenu;
                if (contextMenu == null)
                    return;

                LrdSmartCatalogID albumId = null;
                if (contextMenu.PlacementTarget is LrdAlbumEditBox)
                {
                    albumId = ((LrdAlbumEditBox)contextMenu.PlacementTarget).Tag as LrdSmartCatalogID;
                    contextMenu.Tag = albumId;
                }
                else
                {
                    albumId = contextMenu.Tag as LrdSmartCatalogID;
                    if(albumId == null || albumId.id == 0)
                        return;
                }

                // Reports whether the smart catalog's conditions currently match any displayed
                // asset. A catalog without criteria counts as empty.
                Func<bool> func = () => 
                {
                    using (ILrdAssetSmartCatalog smartCatalog = GD.DB.GetSmartCatalog(albumId))
                        using (ILrdAssetCriteria assetCriteria = smartCatalog.GetAssetCriteria())
                        {
                            if (assetCriteria == null)
                                return false;
                            using (ILrdAssetIDVector vec = GD.DB.GetAssetIDs((ILrdAssetCriteria)assetCriteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY))
                            {
                                if (vec.Count == 0)
                                    return false;
                                return true;
                            }
                        }
                };
                // When Item1 is true, the method returns before EditSearch is touched, so
                // EditSearch keeps the state left by the previous open.
                Tuple<bool, bool> ret = await GD.TaskStart(Task.Run(func), System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (ret.Item1)
                    return;

                if (ret.Item2)
                    sCopyAll.IsEnabled = true;
                else
                    sCopyAll.IsEnabled = false;
                
                // 編集ボタンを可視化/不可視化
                if (System.Windows.Application.Current == null)
                    return;
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main == null)
                    return;
                // Condition editing is disabled while the smart search bar row is open, and
                // enabled only when that bar is closed.
                bool SearchBarOpened = main.CheckOpenedSmartSearchBar(LrdViewRowDefine.SmartSearchBar);
                if (SearchBarOpened)
                    EditSearch.IsEnabled = false;
                else
                    EditSearch.IsEnabled = true;
            }
            catch (NullReferenceException)
            {
                // ドラッグなどで丸められ、プロパティが取れなくなった場合。
            }
            catch (ILrdCoreException)
            {
                // CSの例外
            }
        }

        /// <summary>
        /// コンテキストメニューを開く際のチェック（ゴミ箱）
        /// </summary>
        private async void ContextMenu_Opened_Trash( object sender, RoutedEventArgs e )
        {
            // ゴミ箱の場合にするべき動作は特にない
        }

        
        // 「すべてをスマートカタログから削除」コマンド
        private async void AlbumRight_RemoveSmartAlbum(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same confirm-then-remove flow as AlbumRight_RemoveAlbum, but for a
                // smart catalog. The catalog entry is also deleted from the sidebar list, and core
                // and null-reference exceptions anywhere in the flow are absorbed.
                System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
                if (menuItem == null)
                    return;

                System.Windows.Controls.ContextMenu contextMenu = menuItem.Parent as System.Windows.Controls.ContextMenu;
                if (contextMenu == null)
                    return;

                LrdSmartCatalogID albumId = contextMenu.Tag as LrdSmartCatalogID;
                if (albumId == null || albumId.id == 0)
                    return;

                bool? status = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveSmartcatalogConfirm, null);
                if (status != true)
                    return;

                Days.Commnad.LrdMenuCommand command = new Days.Commnad.LrdMenuCommand();
                await command.RemoveSmartAlbumCommand(albumId);
                GD.PL.Clear();

                {
                    if (System.Windows.Application.Current == null)
                        return;
                    MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                    if (main == null)
                        return;
                    // The sidebar's smart list may be absent. DeleteItem is keyed by the numeric
                    // catalog id, and the preview is cleared in either case.
                    if (main.Sidebinding.smart != null)
                    {
                        main.Sidebinding.smart.DeleteItem(albumId.id);
                    }
                    main.ClearPreview();
                }
            }
            catch (ILrdCoreException)
            {
            }
            catch (NullReferenceException)
            {
            }
        }

        // 「スマートカタログを編集する」コマンド
        private void AlbumRight_SmartEdit(object sender, RoutedEventArgs e)
        {
            // Opens condition editing for the smart catalog in the menu Tag. The Tag is cast
            // directly, so it must hold an LrdSmartCatalogID, such as the one
            // ContextMenu_Opened_Smart stores.
            if (Application.Current == null)
                return;
            MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
            if (main == null)
                return;

            System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem == null)
                return;

            System.Windows.Controls.ContextMenu contextMenu = menuItem.Parent as System.Windows.Controls.ContextMenu;
            if (contextMenu == null)
                return;

            main.ReEditSmartCatalogCondition(((LrdSmartCatalogID)contextMenu.Tag).id);
        }

        // スマートカタログから抽出条件だけを流用して新規アルバムを作成
        private void AlbumRight_CraateNewCatalogFromSmart(object sender, RoutedEventArgs e)
        {
            // Passes the smart catalog ID to the main window so a new album can be created from
            // its conditions. sender and e are forwarded unchanged.
            if (Application.Current == null)
                return;
            MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
            if (main == null)
                return;

            System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem == null)
                return;

            System.Windows.Controls.ContextMenu contextMenu = menuItem.Parent as System.Windows.Controls.ContextMenu;
            if (contextMenu == null)
                return;
            // The Tag is passed through unchecked, so a null or zero id reaches AlbumCreateTagClicked_Local
            // as it is.
            main.AlbumCreateTagClicked_Local(sender, e, (LrdSmartCatalogID)contextMenu.Tag);

        }


        // 右クリックメニュー （フォルダパス） の表示時
        protected void ContextMenu_Opened_FolderPath(object sender, RoutedEventArgs e)
        {
            // The menu is made fully transparent while its items are enabled, inserted and
            // removed, and is made visible again only after all the changes. Any early return
            // closes the menu instead of showing it.
            try
            {
                if (Application.Current == null)
                    return;
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main == null)
                    return;

                ContextMenu contextMenu = sender as ContextMenu;
                if (contextMenu == null)
                    return;

                // 処理が見えてしまうとアレなので。
                contextMenu.Opacity = 0;

                // The menu is closed when there is nothing to act on: no tree view, no selected
                // node, no device node behind it, or a zero nodeRefCount.
                if (main.Sidebinding.treeview == null)
                {
                    contextMenu.IsOpen = false;
                    return;
                }

                object node = main.Sidebinding.treeview.Tree.SelectedItem;
                if (node == null)
                {
                    contextMenu.IsOpen = false;
                    return;
                }

                FolderTreeViewModel.TreeNode cur = node as FolderTreeViewModel.TreeNode;
                if (cur == null || cur.thisNode == null || cur.nodeRefCount == 0)
                {
                    contextMenu.IsOpen = false;
                    return;
                }

                //処理はコマンド側で実行する。表示のみ制御する
                DeviceRefresh2.IsEnabled = true;
                // Together with DeviceRefresh2 just above, every item starts enabled, and the
                // flags below can only disable items. A tree refresh turns off both import items
                // as well as refresh and eject, and a favorite add or remove in progress turns off
                // Addtofavorite.
                EjectButton.IsEnabled = true;
                FolderRegisterRoot.IsEnabled = true;
                FolderCopyRegRoot.IsEnabled = true;
                Addtofavorite.IsEnabled = true;
                string testPath = cur.thisNode.GetURI();

                // リフレッシュ中は取り込み系を表示しない。
                if (main.TreeItemRefreshing)
                {
                    FolderRegisterRoot.IsEnabled = false;
                    FolderCopyRegRoot.IsEnabled = false;
                }
                // 追加削除処理中はお気に入りを表示しない
                if (main.bAddRemovingFavorite)
                {
                    Addtofavorite.IsEnabled = false;
                }
                // TreeView増加中はリフレッシュや取り出しを表示しない
                if (main.TreeItemRefreshing || main.LoadingMarker.IsShowed || main.SizeLoadingMarker.IsShowed || main.SizeLoadingMarker2.IsShowed)
                {
                    // A shown loading marker or size-loading marker also blocks refresh and eject,
                    // not only a tree refresh.
                    DeviceRefresh2.IsEnabled = false;
                    EjectButton.IsEnabled = false;
                }

                // 機器種別情報の取得
                LrdMediaDeviceType type = cur.GetDeviceMediaType();
                // Items are added and removed by position in contextMenu.Items, and a change stays
                // in place until a later open changes it again. For that reason each branch both
                // adds what it needs and removes what it must not show. FolderRegisterRoot goes
                // back at index 1 and FolderOpenExplorer at index 3, and Insert at those indexes
                // needs the menu to already hold at least that many items.
                switch (type)
                {
                    // For LRD and internal disk paths, the register-root and explorer items are
                    // shown. These types skip the eject probe and lose the eject item.
                    case LrdMediaDeviceType.kLrdMediaDeviceType_Lrd:
                    case LrdMediaDeviceType.kLrdMediaDeviceType_InternalHDD:
                        // LRD機器に持つパスか、Windows基幹機器の場合
                        if (!contextMenu.Items.Contains(FolderRegisterRoot))
                        {
                            // ドキュメントフォルダ登録もルートに表示。
                            contextMenu.Items.Insert(1, FolderRegisterRoot);
                        }
                        if (!contextMenu.Items.Contains(FolderOpenExplorer))
                        {
                            // エクスプローラーを開く処理は上から３番目に表示。
                            contextMenu.Items.Insert(3, FolderOpenExplorer);
                        }
                        if (contextMenu.Items.Contains(EjectButton))
                        {
                            contextMenu.Items.Remove(EjectButton);
                        }
                        break;

                    default:
                        {
                            // For any other device type, the node's eject command is built for the
                            // sidebar source with the node as its only target and asked whether it
                            // can run. Only when it can, and the eject item is missing, is eject
                            // appended at the end of the menu.
                            bool bEjectable = false;

                            // 取り出し可能かを確認する。
                            ILrdMediaDeviceNode node2 = cur.thisNode;
                            if (node2 != null)
                            {
                                using (ILrdMediaDeviceCommand command = node2.GetCommand(
                                    LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Eject,
                                    LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_Sidebar))
                                {
                                    using (ILrdMediaDeviceNodeVector vec = new ILrdMediaDeviceNodeVector())
                                    {
                                        vec.Add(node2);
                                        command.SetTarget(vec);
                                        bEjectable = command.CanExecute();
                                    }
                                }
                            }
                            else
                            {
                                bEjectable = false;
                            }

                            if (!contextMenu.Items.Contains(EjectButton))
                            {
                                if (bEjectable)
                                    contextMenu.Items.Insert(contextMenu.Items.Count, EjectButton);
                            }

                            // For MTP camera paths, the register-root and explorer items are both
                            // removed. Every other type gets them back at their fixed positions.
                            if (type == LrdMediaDeviceType.kLrdMediaDeviceType_MTPCamera)
                            {
                                // Mtp機器に持つパスの場合
                                if (contextMenu.Items.Contains(FolderRegisterRoot))
                                {
                                    // ドキュメントフォルダ登録は削除
                                    contextMenu.Items.Remove(FolderRegisterRoot);
                                }
                                if (contextMenu.Items.Contains(FolderOpenExplorer))
                                {
                                    // エクスプローラーを開くの処理を削除。
                                    contextMenu.Items.Remove(FolderOpenExplorer);
                                }
                            }
                            else
                            {
                                // Mtp機器以外のパスの場合
                                if (!contextMenu.Items.Contains(FolderRegisterRoot))
                                {
                                    // ドキュメントフォルダ登録もルートに表示。
                                    contextMenu.Items.Insert(1, FolderRegisterRoot);
                                }
                                if (!contextMenu.Items.Contains(FolderOpenExplorer))
                                {
                                    // エクスプローラーを開く処理は上から３番目に表示。
                                    contextMenu.Items.Insert(3, FolderOpenExplorer);
                                }
                            }
                        }
                        break;
                }
                // お気に入りフォルダかを確認し、表示を切り替える
                if (cur.IsFavorite)
                {
                    // The header follows the node's IsFavorite flag, so one menu item serves both
                    // adding and removing a favorite folder.
                    Addtofavorite.Header = Properties.Resources.RES_v03_strRemoveFavoriteFolder;
                }
                else
                {
                    Addtofavorite.Header = Properties.Resources.RES_v03_strAddFavoriteFolder;
                }

                // 処理が終わったら見えるようになります。
                contextMenu.Opacity = 1;
            }
            catch (NullReferenceException)
            {
                // ドラッグなどで丸められ、プロパティが取れなくなった場合。
            }
            catch (ILrdCoreException)
            {
                // CSの例外
            }
        }

        // TreeViewの項目を右クリックした際のコンテキストメニュー コマンド群
        protected void AlbumRight_DeviceRefresh2(object sender, RoutedEventArgs e)
        {
            // The handler does nothing while any loading marker is shown. Otherwise, before
            // queuing the refresh, it stops cancellable system tasks, cancels a running tree-view
            // update, waits for info tasks on the prefetch list's pages and clears the prefetch.
            try
            {
                // リフレッシュ中はリフレッシュボタンが動かないようにする
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main.LoadingMarker.IsShowed ||
                    main.SizeLoadingMarker.IsShowed ||
                    main.SizeLoadingMarker2.IsShowed)
                {
                    return;
                }

                // デバイスツリーのリフレッシュ
                object node = main.Sidebinding.treeview.Tree.SelectedItem;
                if (node != null)
                {
                    // 更新はCanceryTaskの時にはとめるのでチェック
                    if (main.SystemTf.CanCancel())
                    {
                        try
                        {
                            // The refresh goes on even when this wait ends in an
                            // AggregateException.
                            main.SystemTf.CancelWaitAll();
                        }
                        catch(AggregateException)
                        {
                            // 画面切り替え中は処理がCore側で止められない場合がある。
                            // 情報取得時の待ち合わせ処理もaggregateExceptionを投げる場合がある。
                        }
                    }
                    // 既にTreeView更新中の場合は止める
                    main.UpdateViewCancelSync();
                    // 削除対象ページに処理中の情報取得処理があれば止める。
                    main.WaitTask(GD.PL.getArray(), main.GetCurrentDB());
                    // グローバル情報のプリフェッチをクリアする
                    GD.PL.baseClear();

                    FolderTreeViewModel.TreeNode cur = node as FolderTreeViewModel.TreeNode;
                    // The refresh runs as a queued command on the global RefreshQueue. UIBegin
                    // starts the busy indicator, and UIEnd posts the tree rebuild to the UI
                    // dispatcher.
                    QueuedCommand.LrddDeviceRefreshCommand inst = new QueuedCommand.LrddDeviceRefreshCommand(cur);
                    // TreeView関係の操作を行うので、コマンド後にUIを更新する
                    LrdOperationTask opeTask = GD[LrdGlobalConst.RefreshQueue] as LrdOperationTask;
                    inst.UIEnd += (object i, EventArgs ee) =>
                    {
                        // The sender of UIEnd is passed to BeginInvoke as the argument, and the
                        // rebuild only happens when that sender is a TreeNode. In that case the
                        // node's children are disposed and reloaded, the database and prefetch are
                        // cleared, and the sidebar switches to that node.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<object>((ii) =>
                        {
                            FolderTreeViewModel.TreeNode innerNode = ii as FolderTreeViewModel.TreeNode;
                            if (innerNode != null)
                            {
                                main.Sidebinding.treeview.ClearDispose(innerNode);
                                innerNode.UpdateChild();
                                main.clearDb();
                                GD.PL.baseClear();
                                main.ChangeSidebarSource(innerNode);
                            }
                        }), i);
                    };
                    inst.UIBegin += (object i, EventArgs ee) =>
                    {
                        main.StartCircleAsync();
                    };
                    // Both handlers are attached before the command is queued, so they are already
                    // in place when it starts.
                    opeTask.addOperation(inst);
                }
            }
            catch (NullReferenceException)
            {
                // ドラッグなどで丸められ、プロパティが取れなくなった場合。
            }
        }

        /// <summary>
        /// エクスプローラーでピックアップしたフォルダル分類機能をお気に入りにも追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void FolderFavorite_addFavoriteFolder(object sender, RoutedEventArgs e)
        {
            // Lets the user pick one folder and registers it with the device manager as a
            // favorite. On success, it appends the folder's display name and URI to fvList and
            // reloads the favorite tree node. Cancelling the dialog changes nothing.
            using (var dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog())
            {
                try
                {
                    dialog.EnsureReadOnly = false;
                    dialog.IsFolderPicker = true;
                    dialog.AllowNonFileSystemItems = false;
                    dialog.Multiselect = false;
                    dialog.Title = Properties.Resources.RES_v03_strAddFavoriteFolderFromPicker;

                    if (dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                    {
                        /* pickしたフォルダの公開に変更した場合 */
                        var path = dialog.FileNames;
                        var toArray = path.ToArray();

                        if (Application.Current == null)
                            return;
                        MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;

                        TreeViewItem item = main.Sidebinding.treeview.GetDeviceNode(LrdTreeNode.favorite);
                        if (item == null)
                            return;
                        FolderTreeViewModel.TreeNode treeItem = item.DataContext as FolderTreeViewModel.TreeNode;
                        if (treeItem == null)
                            return;
                        if (GD[LrdGlobalConst.DeviceManager] == null)
                            return;
                        ILrdMediaDeviceManager mm = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                        if (mm == null)
                            return;
                        LayoutSetting settings = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
                        if (settings == null)
                            return;
                        List<Tuple<string,string>> fvList = settings.FavoriteFolderItems;
                        if (fvList == null)
                        {
                            fvList = new List<Tuple<string, string>>();
                        }

                        // Multiselect is off, so only the first picked path is used. It is
                        // converted to the URI form that RegisterFavoriteNode and GetDeviceNode
                        // take. When registration returns false, nothing is added and the tree is
                        // not refreshed.
                        string path2 = DaysCore.ConvertFilePathToURI(toArray[0]);
                        if (mm.RegisterFavoriteNode(path2))
                        {
                            using (ILrdMediaDeviceNode dNode = mm.GetDeviceNode(path2))
                            {
                                fvList.Add(new Tuple<string, string>(dNode.GetDisplayName(), path2));
                            }
                            treeItem.UpdateChild();
                        }
                    }
                }
                catch (ILrdCoreException)
                {
                }
                catch (NullReferenceException)
                {
                }
            }
        }

        /// <summary>
        /// フォルダル分類機能の「捜査」を裏側で二重起動するため、抑制。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void FolderFavorite_refreshComputerFolder(object sender, RoutedEventArgs e)
        {
            // The flag blocks a second refresh while the first is being awaited. It is reset only
            // in the finally block, so every return inside the try clears it.
            if (refreshComputer)
                return;
            refreshComputer = true;
            try
            {
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main == null || main.Sidebinding.treeview == null)
                    return;

                TreeViewItem item = main.Sidebinding.treeview.GetDeviceNode(LrdTreeNode.computer);
                if (item == null)
                    return;
                FolderTreeViewModel.TreeNode treeItem = item.DataContext as FolderTreeViewModel.TreeNode;
                if (treeItem == null)
                    return;

                if (GD[LrdGlobalConst.DeviceManager] == null)
                    return;

                ILrdMediaDeviceManager mm = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                if (mm == null)
                    return;

                // RefreshDevices runs on a worker task. A true result from GD.TaskStart ends the
                // handler without rebuilding the computer node.
                Action func = () =>
                {
                    mm.RefreshDevices();
                };
                bool ret = await GD.TaskStart(Task.Run(func), "");
                if (ret)
                    return;

                // After the device refresh, the computer node's children are disposed and reloaded
                // so the tree shows the refreshed device list.
                main.Sidebinding.treeview.ComputerNodeClearDispose();
                treeItem.UpdateChild();
            }
            catch (ILrdCoreException)
            {
            }
            catch (NullReferenceException)
            {

            }
            finally
            {
                refreshComputer = false;
            }
        }

    }

}
