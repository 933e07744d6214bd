/*
 * Drives the main window's left sidebar and its device hookup. It adds and removes the Offline and
 * Duplicate entries in AlbumPane, moves the selection highlight to match CurrentSideBarItem, saves
 * renamed albums, smart catalogs and import logs, stores album and smart catalog order, and
 * creates new albums and smart catalogs. It also rebuilds the media device manager and its two
 * listeners, keeping them in the fields mm, devl2 and devlNode and publishing the manager in GD.
 * Most methods share state through GD keys (SelectedSideBarItem, ImportLogID, SmartCatalogID,
 * ActiveAlbumID, DeviceManager) and through the control references held in Sidebinding.
 */
using Days.JalveRio;
using static Days.JalveRio.FolderTreeViewModel;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using JalveRio;
using GalsaVia;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace Days.ClientApplication
{
    using Microsoft.Win32;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using System.Windows.Media.Animation;

    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {

        /// <summary>
        ///  ギャラリーワイド表示
        /// </summary>
        /// <param name="bdrag"></param>
        private void LibraryDragging(bool bdrag)
        {

            // Row 0 and row 2 of libraryGrid are set together: 15 px each while dragging, 0 px
            // otherwise.
            if (bdrag == true)
            {
                // Only row 0 is checked for the early return, so row 2 is assumed to already match
                // whenever row 0 is at the target height.
                if (libraryGrid.RowDefinitions[0].Height == new GridLength(15, GridUnitType.Pixel)) return;
                libraryGrid.RowDefinitions[0].Height = new GridLength(15, GridUnitType.Pixel);
                libraryGrid.RowDefinitions[2].Height = new GridLength(15, GridUnitType.Pixel);
            }
            else
            {
                if (libraryGrid.RowDefinitions[0].Height == new GridLength(0, GridUnitType.Pixel)) return;
                libraryGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Pixel);
                libraryGrid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// メディアデバイスマネージャを作成する
        /// </summary>
        internal void CreateMediaManager()
        {
            //メディアデバイスの取得
            //以前登録したイベントハンドラをすべて削除する
            mm.UnregisterMediaDeviceChangeListener(devl2);
            // Both listeners are unregistered from the current manager before anything is
            // disposed, so the old manager is not left holding listeners that are about to be
            // disposed.
            mm.UnregisterMediaDeviceNodeChangeListener(devlNode);
            // The old manager and both listeners are disposed only when GD holds a manager. When
            // GD is empty, the old devl2 and devlNode are simply overwritten below without
            // Dispose.
            if (GD[LrdGlobalConst.DeviceManager] != null)
            {
                ((ILrdMediaDeviceManager)GD[LrdGlobalConst.DeviceManager]).Dispose();
                // The fields are nulled after disposal so the dead instances are not reused before
                // the new ones are assigned.
                devl2.Dispose();
                devlNode.Dispose();
                devl2 = null;
                devlNode = null;
                mm = null;
            }
            // New listeners are bound to this window and registered on the new manager before the
            // manager is published in GD. That published value is what the next call finds and
            // disposes.
            devl2 = new DeviceLister2(this);
            devlNode = new DeviceNodeListener(this);
            mm = DaysCore.GetMediaDeviceManager();

            mm.RegisterMediaDeviceChangeListener(devl2);
            mm.RegisterMediaDeviceNodeChangeListener(devlNode);
            GD[LrdGlobalConst.DeviceManager] = mm;

        }
        /// <summary>
        /// メディアデバイスマネージャを設定する
        /// </summary>
        private Task settingMediaManager()
        {
            // Runs the same unregister, dispose, recreate and register sequence as
            // CreateMediaManager on a thread-pool thread. The returned Task completes when the new
            // manager has been stored in GD.
            return Task.Run(async () =>
            {
                //メディアデバイスの取得
                //以前登録したイベントハンドラをすべて削除する
                mm.UnregisterMediaDeviceChangeListener(devl2);
                mm.UnregisterMediaDeviceNodeChangeListener(devlNode);
                if (GD[LrdGlobalConst.DeviceManager] != null)
                {
                    ((ILrdMediaDeviceManager)GD[LrdGlobalConst.DeviceManager]).Dispose();

                    devl2.Dispose();
                    devlNode.Dispose();
                    devl2 = null;
                    devlNode = null;
                    mm = null;
                }
                devl2 = new DeviceLister2(this);
                devlNode = new DeviceNodeListener(this);
                mm = DaysCore.GetMediaDeviceManager();

                mm.RegisterMediaDeviceChangeListener(devl2);
                mm.RegisterMediaDeviceNodeChangeListener(devlNode);
                GD[LrdGlobalConst.DeviceManager] = mm;



            });



        }

        /// <summary>
        /// テンプレートのメニュー表示
        /// </summary>
        internal void IsOpenMethod()
        {
            // The context menu is opened only if the folder tree binding exists. Tree and its
            // ContextMenu are then used without further checks.
            if (Sidebinding.treeview != null)
            {
                Sidebinding.treeview.Tree.ContextMenu.IsOpen = true;
            }

        }


        #region 左エリア・サイドバー

        /// <summary>
        /// オフラインを左エリア テーブルに追加する
        /// </summary>
        /// <returns>追加したテキストブロック</returns>
        internal LrdAlbumTextBlock AddOfflineSearchSideBar(uint cnt)
        {
            // Builds the Offline entry named "OfflineSearch". Clicking it switches thumbnails to
            // the offline view, selection changes go to the shared sidebar handler, and its remove
            // action runs OfflineCancel.
            LrdAlbumTextBlock tb = new LrdAlbumTextBlock();
            tb.Name = "OfflineSearch";
            tb.SetContent("Offline", Properties.Resources.RES_v02_strOffline, GarsavelIconResources.GarsavelOfflinePath, Visibility.Visible);
            tb.TextMouseLeftButtonDown += ChangeThumbnailToOffLine;
            tb.SelectedChanged += ChangeSelectSidebarItem;
            tb.RemoveDevice = OfflineCancel;
            tb.AllowDrop = false;
            // The entry's progress bar is started with the count passed in as cnt.
            tb.VisibleProgressBar(cnt);

            // TextOrgProperty is bound to the RES_v02_strOffline property of the resource provider
            // object, so the label refreshes whenever that property raises a change.
            Binding bind = new Binding("RES_v02_strOffline");
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bind.Source = CultureResources.GetPrivider;
            tb.SetBinding(LrdAlbumTextBlock.TextOrgProperty, bind);
            Sidebinding.offline = tb;
            // Index 3 puts the entry right after the first three children of AlbumPane. Insert
            // throws ArgumentOutOfRangeException if fewer than three children exist.
            AlbumPane.Children.Insert(3, tb);
            return tb;

        }
        /// <summary>
        /// オフラインを左エリアから取り除く
        /// </summary>
        private void RemoveOffline()
        {
            if (Sidebinding.offline != null)
            {
                // The notifier is cancelled before the entry leaves the pane, and disposed only
                // after the removal.
                if (offNotify != null)
                {
                    offNotify.ExecCancel();
                }
                AlbumPane.Children.Remove(Sidebinding.offline);
                Sidebinding.offline = null;
                if (offNotify != null) offNotify.lDispose();
                offNotify = null;                      // 通知クラスも削除
                // Thread.Sleep blocks the calling thread, which is the UI thread when this runs
                // from a sidebar event.
                Thread.Sleep(300);                     // オフライン作成を少し遅延させる。
            }

        }

        /// <summary>
        /// オフラインキャンセルイベント
        /// </summary>
        private void OfflineCancel(object sender)
        {
            RemoveOffline();

        }

        /// <summary>
        /// 重複解析を左エリア テーブルに追加する
        /// </summary>
        /// <returns>追加したテキストブロック</returns>
        internal LrdAlbumTextBlock AddDuplicateSearchSideBar(uint cnt)
        {
            // Builds the Duplicate entry the same way as the Offline one. Because it also goes in
            // at index 3, whichever of the two is added later sits above the other.
            LrdAlbumTextBlock tb = new LrdAlbumTextBlock();
            tb.Name = "DuplicateSearch";
            tb.SetContent("Duplicate", Properties.Resources.RES_v07_strSearchDup, GarsavelIconResources.GarsavelDupliate, Visibility.Visible);
            tb.TextMouseLeftButtonDown += ChangeThumbnailToDuplicateClips;
            tb.SelectedChanged += ChangeSelectSidebarItem;
            tb.RemoveDevice = DuplicateCancel;
            tb.AllowDrop = false;
            tb.VisibleProgressBar(cnt);

            // The displayed text is bound to RES_v07_strDuplicateClips on the resource provider.
            Binding bind = new Binding("RES_v07_strDuplicateClips");
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bind.Source = CultureResources.GetPrivider;
            tb.SetBinding(LrdAlbumTextBlock.TextOrgProperty, bind);
            Sidebinding.duplicate = tb;
            AlbumPane.Children.Insert(3, tb);
            return tb;

        }
        /// <summary>
        /// 重複解析を左エリアから取り除く
        /// </summary>
        private void RemoveDuplicate()
        {

            // The entry is removed only while DupSearchWindow still exists. DuplicateCancel
            // therefore calls this before DupSearchWindowDispose, which nulls that window; in the
            // reverse order the entry would stay in the pane.
            if ((Sidebinding.duplicate != null) && (DupSearchWindow != null))
            {
                AlbumPane.Children.Remove(Sidebinding.duplicate);
                Sidebinding.duplicate = null;
            }
        }

        /// <summary>
        /// 重複解析の実行を停止して破棄する
        /// </summary>
        private void DupSearchWindowDispose()
        {

            if (DupSearchWindow != null)
            {
                // Shutdown order: cancel the executor if one exists, reset the notifier, then
                // block until DuplicateEventflag is signaled, and only after that dispose and drop
                // the window.
                ILrdDuplicateSearchExecutor executor = DupSearchWindow.Executor;
                if (executor != null)
                {
                    executor.Cancel();
                }
                DupSearchWindow.Notify.resetExe();
                DuplicateEventflag.Wait();
                DupSearchWindow.ExeDispose();
                DupSearchWindow = null;
            }
            // These steps run whether or not a duplicate window existed. The sidebar falls back to
            // All, the order parameters are rechecked, and the thumbnails are refreshed.
            CurrentSideBarItem = LrdCurrentSideBar.All;
            CheckOrderParameter();
            UpdateThumbnail.Update();

        }
        /// <summary>
        /// 重複解析キャンセルイベント
        /// </summary>
        private void DuplicateCancel(object sender)
        {
            RemoveDuplicate();
            DupSearchWindowDispose();
        }

        /// <summary>
        /// curerntSideBarItemに基づき、左選択エリアを変更する
        /// </summary>
        internal void ChangeCurrentSidebarItem()
        {
            // CurrentSideBarItem is read once so that every branch below works on the same value.
            // Any exception in the body is swallowed by the empty catch, leaving the selection
            // partly updated.
            LrdCurrentSideBar cSideBarItem = CurrentSideBarItem;
            try
            {

                string searchString = String.Empty;
                // The import bar is unchecked for every item except ImportLog.
                if (cSideBarItem != LrdCurrentSideBar.ImportLog) UnChecked_ImportBar(null, null);

                // Only Favorite and All map to a fixed text block name. Album and Smart are
                // resolved below through their ID in GD instead.
                if (cSideBarItem == LrdCurrentSideBar.Favorite)
                {
                    searchString = "MyFaivorite";
                }
                else if (cSideBarItem == LrdCurrentSideBar.All)
                {
                    searchString = "AllItems";
                }


                //一旦、すべての子から、未選択フラグ（同時選択を許さないため必要）
                var ts = AlbumPane.Children.OfType<LrdAlbumTextBlock>();

                // With no text blocks in AlbumPane, the method returns before album, smart catalog
                // and tree selection are touched.
                if(ts.Count() == 0) { return; }


                foreach (var t in ts) { t.IsSelected = false; }



                //第1テキストブロックを取得する
                LrdAlbumTextBlock selectSBItem = ts.FirstOrDefault(p => p.Name == searchString);


                /* 選択したものを検索する。
                   ・第1のテキストブロック
                   ・アルバム
                   ・スマートアルバム
                   ・連番して、すべてを検索する。
                */

                //  第1のテキストブロック
                if (selectSBItem != null)
                {
                    // InitView is cleared whenever the search area has children, before the item
                    // is prepared. Each branch below repeats this step.
                    if (SearchTextArea.Children.Count > 0) InitView = false;
                    PrepareNewSidebarItem(selectSBItem, true);
                }
                
                // アルバム
                if (cSideBarItem == LrdCurrentSideBar.Album)
                {
                    // albumId stays 0 when GD has no active album. The first edit box whose Tag ID
                    // matches is prepared, and the loop then stops.
                    UInt64 albumId = 0;

                    if (GD[LrdGlobalConst.LbName_ActiveAlbumID] != null) albumId = ((LrdAlbumID)GD[LrdGlobalConst.LbName_ActiveAlbumID]).id;

                    if ((Sidebinding != null) && (Sidebinding.album != null))
                    {
                        var alist = Sidebinding.album.INItems();
                        foreach (LrdAlbumEditBox a in alist)
                        {
                            if (((LrdAlbumID)a.Tag).id == albumId)
                            {
                                if (SearchTextArea.Children.Count > 0) InitView = false;
                                PrepareNewSidebarItem(a, true);
                                break;
                            }
                        }
                    }
                }
                else
                // スマートアルバム
                if (cSideBarItem == LrdCurrentSideBar.Smart)
                {
                    try
                    {
                        UInt64 catalogId = 0;
                        // The as cast yields null for a value of another type, and reading .id on
                        // it throws NullReferenceException. The inner catch swallows that, so no
                        // smart entry gets selected.
                        if (GD[LrdGlobalConst.SmartCatalogID] != null) catalogId = (GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID).id;
                        if ((Sidebinding != null) && (Sidebinding.smart != null))
                        {
                            var alist = Sidebinding.smart.INItems();
                            foreach (LrdAlbumEditBox a in alist)
                            {
                                if (((LrdSmartCatalogID)a.Tag).id == catalogId)
                                {
                                    if (SearchTextArea.Children.Count > 0) InitView = false;
                                    PrepareNewSidebarItem(a, true);
                                    break;
                                }
                            }
                        }
                    }
                    catch (System.NullReferenceException)
                    {
                    }
                }
                else
                {
                    // For any item other than Album or Smart, every album and smart catalog entry
                    // is deselected. The Album and Smart branches do not deselect the other
                    // entries.
                    if ((Sidebinding != null) && (Sidebinding.album != null))
                    {
                        var alist = Sidebinding.album.INItems();
                        foreach (LrdAlbumEditBox a in alist)
                        {
                            a.IsSelected = false;
                        }
                    }
                    if ((Sidebinding != null) && (Sidebinding.smart != null))
                    {
                        var alist = Sidebinding.smart.INItems();
                        foreach (LrdAlbumEditBox a in alist)
                        {
                            a.IsSelected = false;
                        }
                    }

                }

                // Clearing SelectedValuePath on the folder tree runs for every sidebar item.
                if ((Sidebinding.treeview != null) && (Sidebinding.treeview.Tree != null))
                {
                    Sidebinding.treeview.Tree.SelectedValuePath = null;
                }
            }

            catch
            {
            }
        }


        internal void clearDb()
        {
            // bWrite turns false when the current DB is the Item5 handle of any plugin list entry.
            // A comparison that throws counts as no match.
            var db = GetCurrentDB();

            var plist = GD[LrdGlobalConst.PlugInList] as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;
            bool bWrite = true;
            if ((db != null) && (plist != null))
            {
                var p = plist.Where(h => { try { return h.Value.Item5 == db; } catch { return false; } });
                if (p.Count() != 0) bWrite = false;

            }

            // WaitTask receives the plugin array together with either the current DB or null,
            // depending on bWrite.
            WaitTask(GD.PL.getArray(), bWrite ? GetCurrentDB() : null);
        }

        /// <summary>
        /// 現在選択中の左エリア項目の選択を解除し、新しい選択項目を記録する
        /// </summary>
        /// <param name="obj">新しく選択された項目</param>
        private void ClearAndSetCurretSideBarItem(object obj)
        {
            // The previous selection is deselected according to its runtime type. An edit box also
            // hides its delete button, and a tree node is left selected when it is the same object
            // as the new one.
            if (GD[LrdGlobalConst.SelectedSideBarItem] != null)
            {
                object current = GD[LrdGlobalConst.SelectedSideBarItem];

                LrdAlbumEditBox editBox = current as LrdAlbumEditBox;
                if (editBox != null)
                {
                    editBox.IsSelected = false;
                    editBox.DelteItemVisible = Visibility.Hidden;
                }

                LrdAlbumTextBlock textBlock = current as LrdAlbumTextBlock;
                if (textBlock != null)
                {
                    textBlock.IsSelected = false;
                }

                TreeNode node = current as TreeNode;
                if ((node != null) && (obj != node))
                {
                    node.IsSelected = false;
                }
            }
            // The new item is recorded after the old one is cleared, so GD always points at the
            // latest selection, including null.
            GD[LrdGlobalConst.SelectedSideBarItem] = obj;

            // Moving away from ImportLog disposes the stored log ID and clears it from GD.
            if (CurrentSideBarItem != LrdCurrentSideBar.ImportLog)
            {
                if (GD[LrdGlobalConst.ImportLogID] != null)
                {
                    LrdImportLogID logId = GD[LrdGlobalConst.ImportLogID] as LrdImportLogID;
                    if (logId != null)
                    {
                        logId.Dispose();
                    }
                }
                GD[LrdGlobalConst.ImportLogID] = null;
            }

            // The trash menu's remove item is visible only while Trash is the current item and
            // collapsed for all other items.
            if (Sidebinding.trashmenu != null)
            {
                if (CurrentSideBarItem == LrdCurrentSideBar.Trash)
                {
                    Sidebinding.trashmenu.RemoveItemVisible = Visibility.Visible;
                    return;
                }
                Sidebinding.trashmenu.RemoveItemVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 名前エディットボックスのフォーカス喪失時に名前を保存する
        /// </summary>
        private void LostFocusEditBox(object sender, RoutedEventArgs e)
        {
            // The type of the box's Tag decides what gets renamed. An album ID leads to
            // SetNumberOfAsset(16u), a smart catalog ID also copies the name into PresetText and
            // leads to SetNumberOfAsset(128u), and anything else is treated as an import log. A
            // name is written only when it differs from the stored one.
            TextBox box = sender as TextBox;
            if (box == null) return;

            LrdAlbumID albumId = box.Tag as LrdAlbumID;
            if (albumId != null)
            {
                using (ILrdAssetAlbum album = GD.DB.GetAlbum(albumId))
                {
                    if (album.GetName() != box.Text) album.SetName(box.Text);
                }
                SetNumberOfAsset(16u);
                return;
            }

            LrdSmartCatalogID catalogId = box.Tag as LrdSmartCatalogID;
            if (catalogId != null)
            {
                using (ILrdAssetSmartCatalog sc = GD.DB.GetSmartCatalog(catalogId))
                {
                    if (sc.GetName() != box.Text) sc.SetName(box.Text);
                }
                PresetText.Text = box.Text;
                SetNumberOfAsset(128u);
                return;
            }

            // This is the remaining case after album and smart catalog. The import log entry is
            // refreshed only if the sidebar holds an item for this log ID.
            LrdImportLogID logId = box.Tag as LrdImportLogID;
            using (ILrdImportLog log = DB.GetImportLog(logId))
            {
                if (log.GetName() != box.Text) log.SetName(box.Text);
            }
            LrdAlbumEditBox item = Sidebinding.history_import.GetItem(logId);
            if (item != null)
            {
                SetNumberOfAssetImportHistory(logId, item);
            }
        }

        /// <summary>
        /// インポート履歴の名前エディットボックスのフォーカス喪失時に名前を保存する
        /// </summary>
        private void LostFocusEditBox_ImportHistory_Editbox(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box == null) return;

            // The selected row of ImportHistroyView decides which log is renamed, not the row the
            // box belongs to. An ID of 0 stops here.
            LrdImportedHistory history = ImportHistroyView.SelectedItem as LrdImportedHistory;
            if ((history == null) || (history.ID == 0)) return;

            using (LrdImportLogID logId = new LrdImportLogID(history.ID))
            using (ILrdImportLog log = DB.GetImportLog(logId))
            {
                if (log.GetName() != box.Text) log.SetName(box.Text);

                // The lookup and refresh run inside the using blocks, so logId is still alive when
                // SetNumberOfAssetImportHistory uses it.
                LrdAlbumEditBox item = Sidebinding.history_import.GetItem(logId);
                if (item != null)
                {
                    item.AlbumName = box.Text;
                    SetNumberOfAssetImportHistory(logId, item);
                }
            }
        }

        /// <summary>
        /// 選択中のインポート履歴以外は編集させない
        /// </summary>
        private void MouseDown_ImprotHistory_Editbox(object sender, MouseButtonEventArgs e)
        {
            // The click reaches the name box (Handled false) only when the row's log ID equals the
            // ImportLogID held in GD. With no log ID in GD, or a different one, the click is
            // swallowed. A failed cast leaves the event untouched.
            try
            {
                // The sender is a row's name box (HistoryName); its row's LrdImportedHistory carries the log ID.
                uint id = ((LrdImportedHistory)((FrameworkElement)sender).DataContext).ID;
                if (GD[LrdGlobalConst.ImportLogID] != null)
                {
                    LrdImportLogID current = GD[LrdGlobalConst.ImportLogID] as LrdImportLogID;
                    if (current.id == id)
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch (InvalidCastException)
            {
            }
        }

        /// <summary>
        /// アルバムの並び順を保存する
        /// </summary>
        private void AblumOrderChange(ILrdAlbumIDVector list)
        {
            // An ILrdCoreException from the DB is swallowed, so a failed save leaves the stored
            // order unchanged without telling the caller.
            try
            {
                GD.DB.SetAlbumOrder(list);
            }
            catch (ILrdCoreException)
            {
            }
        }

        /// <summary>
        /// スマートカタログの並び順を保存する
        /// </summary>
        private void SmartAblumOrderChange(ILrdSmartCatalogIDVector list)
        {
            try
            {
                GD.DB.SetSmartCatalogOrder(list);
            }
            catch (ILrdCoreException)
            {
            }
        }








        #endregion



        #region　Rapid Click問題の対策

        /// <summary>
        /// Sets up a new album edit box with the default name, the shared album context menu and
        /// its handlers. It then creates an album with an empty asset vector and stores the new ID
        /// in Tag.
        /// </summary>
        private void ClickAddEvent(object sender, LrdAlbumEditBox e)
        {
            e.Value = Properties.Resources.RES_strNewAlbum;
            e.AlbumName = e.Value;
            ContextMenu cm = this.Resources["AlbumContextMenu"] as ContextMenu;
            e.ContextMenu = cm;
            e.MouseLeftDownBridge += AlbumTagClickedHook;
            e.SelectedChanged += ChangeSelectSidebarItem;
            try
            {
                using (ILrdAssetIDVector avec = new ILrdAssetIDVector())
                {
                    LrdAlbumID Aid = GD.DB.CreateAlbum(avec, e.AlbumName);

                    e.Tag = Aid;
                }

            }
            catch (ILrdCoreException)
            {

            }

            // The album order is rebuilt from every entry's Tag in the list's current order and
            // saved in one call. This includes the entry just added.
            if ((Sidebinding != null) && (Sidebinding.album != null))
            {

                var list = Sidebinding.album.INItems();
                using (ILrdAlbumIDVector alist = new ILrdAlbumIDVector())
                {
                    foreach (LrdAlbumEditBox a in list)
                    {
                        alist.Add((LrdAlbumID)a.Tag);
                    }
                    GD.DB.SetAlbumOrder(alist);

                }
            }
        }

        #region スマートカタログ

        /// <summary>
        /// スマートカタログの新規ボタンのクリックイベント
        /// </summary>
        /// <param name="sender">新規ボタン</param>
        /// <param name="e">新規エディットボックス</param>
        private void Button_Click_New(object sender, LrdAlbumEditBox e)
        {
            // Same setup as for a new album, but for a smart catalog. The new ID is stored on both
            // the edit box and its context menu, and PresetText shows the default name.
            string strNewSmartCatalog = Properties.Resources.RES_v02_strNewSmartCatalog;
            e.Value = strNewSmartCatalog;
            e.AlbumName = strNewSmartCatalog;
            ContextMenu cm = this.Resources["SmartContextMenu"] as ContextMenu;
            e.ContextMenu = cm;
            e.MouseLeftDownBridge += SmartAlbumTagClickedHook;
            e.SelectedChanged += ChangeSelectSidebarItem;



            try
            {
                LrdSmartCatalogID Sid = GD.DB.CreateSmartCatalog(e.AlbumName);
                PresetText.Text = Properties.Resources.RES_v02_strNewSmartCatalog;
                e.Tag = Sid;
                e.ContextMenu.Tag = Sid;
            }
            catch (ILrdCoreException)
            {

            }

            if ((Sidebinding != null) && (Sidebinding.smart != null))
            {

                var list = Sidebinding.smart.INItems();
                LrdAlbumEditBox t = null;

                using (ILrdSmartCatalogIDVector alist = new ILrdSmartCatalogIDVector())
                {
                    try
                    {
                        // Every entry leaves edit mode and adds its ID to the order vector. t
                        // remembers the first entry in the list.
                        foreach (LrdAlbumEditBox a in list)
                        {
                            a.SetEndEdit();
                            alist.Add((LrdSmartCatalogID)a.Tag);

                            if (t == null) t = a;
                        }
                        GD.DB.SetSmartCatalogOrder(alist);
                    }
                    catch (ILrdCoreException)
                    {

                    }

                }


                // The first entry in the list is selected through the smart album click hook
                // before the condition view opens.
                SmartAlbumTagClickedHook(t, null);
                // すぐに編集モードに移るが、画面更新タスクが起動するまで待つ。
                Task.Run(() =>
                {
                    while (ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportBar].ActualHeight != 0) Task.Delay(30).Wait();
                    // The background task polls every 30 ms until the import bar row's
                    // ActualHeight is 0. Only then is SetSmartView queued on the UI dispatcher
                    // with the new catalog's Tag.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { SetSmartView(e.Tag, null); }));

                });

            }

        }

        /// <summary>
        /// スマートカタログの条件再編集
        /// </summary>
        /// <param name="id">条件を閲覧・更新するスマートカタログID</param>
        internal void ReEditSmartCatalogCondition(UInt64 id)
        {
            // The temporary ID is used to find the sidebar entry, select it and open the condition
            // view. It is disposed when the using block ends.
            using (LrdSmartCatalogID scID = new LrdSmartCatalogID(id))
            {
                LrdAlbumEditBox al = Sidebinding.smart.GetItem(scID);
                SmartAlbumTagClickedHook(al, null);
                SetSmartView(scID, null);
            }
        }

        /// <summary>
        /// プリセットの名前の変更
        /// </summary>
        private void Preset_textChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

            // The name is saved only when GD's current catalog ID matches the one open in
            // LrdSmartSearchControl. Every text change then writes the name to the DB, copies it
            // to the sidebar entry and refreshes that catalog's count.
            if (GD[LrdGlobalConst.SmartCatalogID] != null)
            {

                var text = PresetText.Text;
                LrdSmartCatalogID CatalogID = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                if (CatalogID == null) return;
                if (LrdSmartSearchControl.GetCatalogID() != CatalogID.id) return;

                using (ILrdAssetSmartCatalog sc = GD.DB.GetSmartCatalog(CatalogID))
                {
                    sc.SetName(text);

                }
                if ((Sidebinding != null) && (Sidebinding.smart != null))
                {
                    LrdAlbumEditBox al = Sidebinding.smart.GetItem(CatalogID);
                    if (al != null)
                    {
                        al.Value = text;
                        al.AlbumName = text;
                    }

                    SetNumberOfAssetSmart(CatalogID.id);
                }


            }

        }

        #endregion

        #endregion

    }
}
