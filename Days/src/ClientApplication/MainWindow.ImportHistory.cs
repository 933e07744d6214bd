/*
 * Backs the import-history side bar and several other main-window tasks: the folder-tree memory
 * DB, the current-DB field, page navigation and cancelling queued view work. The history list is
 * filled by a query that runs on a worker task, filtered by the name text box and a day range. The
 * UI thread waits for that result and then refills IHList, which stays bound to the list view.
 * Header clicks sort the list, and a selection stores the chosen log ID in GD before the
 * thumbnails are refreshed. For the file-system tree, MemoryDBRegister queues the registration;
 * its operation calls StartCircle when it begins and FinishedFolderItems when it ends. Every DB
 * disposal shown here takes dblockobj, and current_db is only read or written under
 * current_db_lock.
 */
using Days.JalveRio;
using Days.Tools;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Management;
using Microsoft.WindowsAPICodePack.Shell;
using System.Web.Script.Serialization;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.QueuedCommand;
using System.Runtime.ExceptionServices;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    
	public partial class MainWindow : Window
	{
        #region Private_Method

        /// <summary>
        /// Completion step of folder registration. MemoryDBRegister calls it directly with (true,
        /// db), and it is also attached to the registration operation's UIEnd. A null Item1 returns
        /// at once. False, or a side bar other than FileSystem, stops the loading marker. Otherwise
        /// it restores a saved view mode and refreshes the thumbnails.
        /// </summary>
        protected void FinishedFolderItems(object obj, EventArgs e)
        {
            GC.Collect();
            var result = obj as Tuple<bool?, shared_ref<ILrdContentDB>>;
            // Clears the flag that MemoryDBRegister set before queueing the registration.
            TreeItemRefreshing = false;

            // A null outcome returns before the controls are re-enabled, so they stay disabled if
            // StartCircle disabled them.
            if (result.Item1 == null)
            {
                return;
            }
            // Re-enables the filter and view-mode controls. The call is queued on the dispatcher
            // because this handler can run off the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => SetIsEnableFalse(true)));

            // メモリー上のDBの場合
            if (result.Item2 != null && result.Item2.get != null && (result.Item2.get as ILrdContentDB).IsInMemory() == true)
            {
                // Only an in-memory DB is released here. It is done under dblockobj, the same lock
                // that MemoryDBRegister and WaitTask take around their own DB disposals.
                lock (dblockobj)
                {
                    result.Item2.Dispose();
                }
            }

            // On failure, or when the user has left the file-system side bar, only the loading
            // marker is stopped and the thumbnails are not refreshed.
            if (result.Item1 == false || CurrentSideBarItem != LrdCurrentSideBar.FileSystem)
            {
                BeginInvokeMethod(() => LoadingMarker.Finish());
                return;
            }
            // 現在の表示モードをもどす
            if (PrevView != null)
            {
                // retFlag is true only when the current view mode's name already equals PrevView.
                // In that case the refresh below still runs; otherwise the method returns after
                // queueing the mode change.
                bool retFlag = GD[LrdGlobalConst.CurrentView] != null ? ((LrdViewMode)GD[LrdGlobalConst.CurrentView]).ToString() == PrevView : false;

                // The case-insensitive parse throws if PrevView is not a member name of
                // LrdViewMode.
                var viewmode = (LrdViewMode)Enum.Parse(typeof(LrdViewMode), PrevView, true);
                Application.Current.Dispatcher.BeginInvoke(new Action(() => UpdateViewMode(viewmode)));

                // Cleared so the saved mode is restored only once.
                PrevView = null;
                if (retFlag == false)
                {
                    return;
                }
            }

            // The refresh is not cancelled and runs with the existence check on. A null first
            // argument is passed to UpdateThumbnailViewSub.
            UpdateThumbanilViewFlag flag = new UpdateThumbanilViewFlag();
            flag.bCancel = false;
            flag.bExistCheck = true;

            // 表示データを更新する
            UpdateThumbnailViewSub(null, flag);
        }

        /// <summary>
        /// Gathers the Dispose_Task of every photo that has one and blocks for at most 30 seconds
        /// until they all finish. The method returns the same way whether or not they finish in
        /// time.
        /// </summary>
        private void WaitTask(PhotoList plist)
        {
            var label = plist.getArray().Where(i => i.Dispose_Task != null).Select(i => i.Dispose_Task);

            bool ret = Task.WhenAll(label).Wait(new TimeSpan(0, 0, 30));
            if (ret == false)
            {
                ret = true;
            }
        }
		#endregion Private_Method

		/// <summary>
		/// Rebuilds every column of the history grid so the header text is read from the resource
		/// strings again. The info argument is not read.
		/// </summary>
		private void ImportHistrory_ChangeCultureInfo(System.Globalization.CultureInfo info)
		{
            ImportHistroyViewGridView.Columns.Clear();

            // Maps each column ID to its header text, default width and cell template.
            // TryFindResource returns null for a missing key, and such a column then keeps its
            // default cell. The Null entry has an empty header and zero width.
            Dictionary<LrdConstant.LrdDetailColumnID, LrdThumbnailDetailView.DetailFunction> table = new Dictionary<LrdConstant.LrdDetailColumnID, LrdThumbnailDetailView.DetailFunction>
                {
                        {LrdConstant.LrdDetailColumnID.Null, new LrdThumbnailDetailView.DetailFunction(
                            "",
                            0.0,
                            TryFindResource("CellHist") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.ImportID, new LrdThumbnailDetailView.DetailFunction(
                            Days.Properties.Resources.RES_v03_strID,
                            80.0,
                            TryFindResource("HistoryIDText") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.ImportedName, new LrdThumbnailDetailView.DetailFunction(
                            Days.Properties.Resources.RES_v03_strImportedName,
                            400.0,
                            TryFindResource("HistoryName") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.MediaType, new LrdThumbnailDetailView.DetailFunction(
                            Days.Properties.Resources.RES_v03_strImportMediaType,
                            100.0,
                            TryFindResource("HistoryMediaTypeText") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.ImportedDate, new LrdThumbnailDetailView.DetailFunction(
                            Days.Properties.Resources.RES_v03_strImportedDate,
                            220.0,
                            TryFindResource("HistoryText") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.ImportedPath, new LrdThumbnailDetailView.DetailFunction(
                            Properties.Resources.RES_SETTING_IMPORT_strImportFolder,
                            200.0,
                            TryFindResource("HistoryDestPathText") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.ImportCount, new LrdThumbnailDetailView.DetailFunction(
                            Days.Properties.Resources.RES_v03_strNumberOFClips,
                            100.0,
                            TryFindResource("HistoryCountText") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.ImportType, new LrdThumbnailDetailView.DetailFunction(
                            Days.Properties.Resources.RES_v03_strImportType,
                            100.0,
                            TryFindResource("HistoryImportTypeText") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.FileSize, new LrdThumbnailDetailView.DetailFunction(
                            Days.Properties.Resources.RES_strSize, 
                            100.0,
                            TryFindResource("HistorySizeText") as DataTemplate,
                            null,
                            null)},
                        {LrdConstant.LrdDetailColumnID.DeletedDate, new LrdThumbnailDetailView.DetailFunction(
                            Days.Properties.Resources.RES_strMenuDeleteDate2,
                            220.0,
                            TryFindResource("HistoryDeleteText") as DataTemplate,
                            null,
                            null) },
                };

            UpdateImportHistorySearchDate();

            // 各コラムを作成する
            table.ForEach((l) =>
            {
                // Each table entry becomes one column, added in the order the table enumerates.
                var funcTable = l.Value;

                GridViewColumn GVC = new GridViewColumn();

                // ヘッダを作成　ヘッダ名はリソースを取得してセットする
                GridViewColumnHeader GVCH = new GridViewColumnHeader();
                // The header shows an LrdHeaderString through the HeaderTemplateDetail template,
                // with its name taken from the entry.
                LrdHeaderString header = new LrdHeaderString();
                GVCH.Content = header;
                // ヘッダテンプレートをセットする
                var headerTemplate = TryFindResource("HeaderTemplateDetail") as DataTemplate;
                GVC.HeaderTemplate = headerTemplate;
                header.HeaderName = funcTable.HeaderName;

                // HistoryItem_Click sorts by the path bound in this column's cell template, not by
                // the Tag set below.
                GVCH.Click += new RoutedEventHandler(HistoryItem_Click);

                GVC.Header = GVCH;
                GVC.Width = funcTable.DefaultWidth;
                GVCH.Tag = l.Key;
                if (funcTable.Template != null)
                {
                    GVC.CellTemplate = funcTable.Template;
                }
                // In a WPF GridViewColumn, a non-null DisplayMemberBinding takes precedence over
                // CellTemplate.
                GVC.DisplayMemberBinding = funcTable.binding;

                ImportHistroyViewGridView.Columns.Add(GVC);
            });
		}
        
        /// <summary>
        /// Runs one history query at a time. It cancels and waits for the previous query, starts a
        /// new one and blocks on its result, then replaces the contents of IHList. The text-change
        /// handler calls it on every keystroke.
        /// </summary>
        private void UpdateHistorySearchCondition()
        {
            if (this.tsk != null && source != null)
            {
                // Waiting for the old task ensures two queries never refill IHList at the same
                // time.
                source.Cancel();
                tsk.Wait();
            }
            // Kept in a local as well, so the cleanup at the end can tell whether a later call has
            // replaced source.
            var n_source = new CancellationTokenSource();
            source = n_source;

            ImportHistoryList table = null;

            try
            {
                // The same list instance stays bound, so the view updates as the list is cleared
                // and refilled below.
                ImportHistroyView.DataContext = IHList;
                ImportHistroyView.ItemsSource = IHList;
                // The filter text is read here on the UI thread and passed in as the task state.
                // The start and end dates are read inside the worker.
                tsk = GD.TaskStart(hists.StartNew((a) =>
                    {
                        string filter = (string)a;
                        List<LrdImportedHistoryTmp> table2 = new List<LrdImportedHistoryTmp>();

                        // Matches logs whose name satisfies the filter and whose import date falls
                        // in the day range; only year, month and day are used. The using blocks
                        // dispose the criteria, the ID set and the creators in reverse order.
                        using (var creator = GD.DB.GetImportLogCriteriaCreator())
                        using (var date = creator.BetweenDate(ImportHistStartDateTime.Year, ImportHistStartDateTime.Month, ImportHistStartDateTime.Day, ImportHistEndDateTime.Year, ImportHistEndDateTime.Month, ImportHistEndDateTime.Day))
                        using (var text = creator.Name(filter))
                        using (var cri = creator.And(text, date))
                        using (var ids = GD.DB.GetImportLogIDs(cri))
                        using (var asc = GD.DB.GetAssetCriteriaCreator())
                        {
                            foreach (LrdImportLogID id in ids)
                            {
                                // Checks the shared source field, so a later call's Cancel ends
                                // this loop and a partial list is returned.
                                if (source != null)
                                {
                                    if (source.Token.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                }

                                using (var log = GD.DB.GetImportLog(id))
                                using (var ascCri = asc.ImportLogID(id))
                                {
                                    LrdImportedHistoryTmp tuple = new LrdImportedHistoryTmp();
                                    // Narrowed to uint; in the default unchecked context, bits
                                    // above 32 are dropped.
                                    tuple.ID = (uint)id.id;
                                    // The count of assets whose import-log criterion matches this
                                    // ID.
                                    tuple.Count = DB.GetCountOfAsset(ascCri);
                                    var lrdtime = log.GetImportDate();
                                    var datetime = new System.DateTime(lrdtime.GetYear(), lrdtime.GetMonth(), lrdtime.GetDay(), lrdtime.GetHour(), lrdtime.GetMinute(), lrdtime.GetSecond());
                                    // Builds the long date in the resource culture, followed by
                                    // the hour and minute without zero padding; for example, 9:05
                                    // becomes "9:5".
                                    tuple.Date = datetime.ToString("D", Days.Properties.Resources.Culture) + " " + lrdtime.GetHour().ToString() + ":" + lrdtime.GetMinute().ToString();
                                    tuple.Name = log.GetName();
                                    tuple.MediaType = log.GetFormatName();
                                    // Only bulk imports get a label; every other import type shows
                                    // an empty string.
                                    tuple.iType = log.GetImportType() == ILrdImportLog.LrdImportLogProcessType.LrdImportLogProcessType_e_pm_bulk ? Days.Properties.Resources.RES_v03_strBulkImport : String.Empty;
                                    tuple.size = log.GetDataSize();
                                    tuple.pathURI = log.GetImportDestinationURI();

                            // delDate stays null unless the log reports a deleted date, and it
                            // uses the same text format as Date.
                            var dt = log.GetDeletedDate();
                            if (dt != null)
                            {
                                var deltime = new System.DateTime(dt.GetYear(), dt.GetMonth(), dt.GetDay(), dt.GetHour(), dt.GetMinute(), dt.GetSecond());
                                tuple.delDate = deltime.ToString("D", Days.Properties.Resources.Culture) + " " + dt.GetHour().ToString() + ":" + dt.GetMinute().ToString();
                            }
                                    table2.Add(tuple);
                                }
                            }
                        }
                        // The wrapper's result is read below as a tuple whose Item2 is this list.
                        return table2;
                    }, ImportHistroy_textBox.Text, n_source.Token), "UpdateHistorySearchCondition");

                // Reading Result blocks the UI thread until the worker ends. When Item1 is true
                // the method returns at once, leaving IHList, tsk and source as they are.
                if (tsk.Result.Item1 == true)
                {
                    return;
                }

                // Locks the bound list itself while it is cleared and refilled.
                lock ((table = IHList))
                {
                    IHList.Clear();
                    foreach (var item in tsk.Result.Item2)
                    {
                        // An exception while converting one entry drops only that entry; the rest
                        // are still added.
                        try
                        {
                            LrdImportedHistory history = new LrdImportedHistory();
                            history.ID = item.ID;
                            history.Name = item.Name;
                            history.Date = item.Date;
                            history.Count = item.Count;

                            history.iType = item.iType;
                            history.MediaType = item.MediaType;
                            history.DelDate = item.delDate;
                            // The byte count is written into a 64-character buffer as size text,
                            // with that capacity passed as the limit.
                            StringBuilder sb = new StringBuilder(64);
                            NativeMethods.StrFormatByteSize64(item.size, sb, (uint)sb.Capacity);
                            history.Size = sb.ToString();
                            if (!String.IsNullOrEmpty(item.pathURI))
                            {
                                // The destination is converted from a URI to a file path only when
                                // the log has one; otherwise DestPath is left unset.
                                history.DestPath = DaysCore.ConvertURIToFilePath(item.pathURI);
                            }
                            IHList.Add(history);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch(ILrdCoreException)
            {
            }

            // Cleared so the next call does not cancel and wait on a task that has already
            // finished.
            tsk = null;

            // The source is disposed only if no later call has replaced it; if one has, that call
            // owns the newer source.
            if (n_source == source)
            {
                source.Dispose();
                source = null;
            }
        }

        protected void ImportHitSearch_textChange(object sender, TextChangedEventArgs e)
        {
            TextChange change = e.Changes.ElementAt(0);

            UpdateHistorySearchCondition();
        }

        protected void HistoryItem_Click(object sender, RoutedEventArgs e)
        {
            // The list's view is sorted by the path its cell template binds (the name's TextBox,
            // the others' TextBlock); a second click on the same header reverses the order.
            FrameworkElement cell = (sender as GridViewColumnHeader)?.Column?.CellTemplate?.LoadContent() as FrameworkElement;
            // A header with no column or no cell template gives no element to read a binding from,
            // so nothing is sorted.
            if (cell == null)
                return;
            string path = System.Windows.Data.BindingOperations.GetBinding(cell, cell is TextBox ? TextBox.TextProperty : TextBlock.TextProperty).Path.Path;
            SortDescriptionCollection sorts = ImportHistroyView.Items.SortDescriptions;
            // Clicking the same column repeatedly alternates the direction: Ascending, then
            // Descending, then Ascending again. A different column always starts Ascending.
            ListSortDirection direction = sorts.Count > 0 && sorts[0].PropertyName == path && sorts[0].Direction == ListSortDirection.Ascending
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            // Only one sort description is kept, so sorting by a new column discards the previous
            // order.
            sorts.Clear();
            sorts.Add(new SortDescription(path, direction));
        }

        /// <summary>
        /// 【サイドバーのインポート履歴用】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		protected void ImportHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            // Marks the import-log side bar as current even when the checks below find no selected
            // item.
            GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.ImportLog;

			var selected_listview = sender as ListView;
            if (selected_listview == null)
            {
                return;
            }
            var selected_item = selected_listview.SelectedItem as LrdImportedHistory;

            if (selected_item == null)
            {
                return;
            }

            // The previous log ID held in GD is disposed before it is replaced, and AssetCriteria
            // is disposed and cleared, so nothing from the previously selected log remains.
            if (GD[LrdGlobalConst.ImportLogID] != null)
            {
                LrdImportLogID id = GD[LrdGlobalConst.ImportLogID] as LrdImportLogID;
                id.Dispose();
            }
            if (AssetCriteria != null)
            {
                AssetCriteria.Dispose();
                AssetCriteria = null;
            }
            // 選択しているインポート履歴IDを更新する
            GD[LrdGlobalConst.ImportLogID] = new LrdImportLogID((ulong)selected_item.ID);
            // 現在設定されているソートを見てください
            CheckOrderParameter();
            // The thumbnails are refreshed only after the sort parameters have been checked.
            UpdateThumbanil(e, false);
		}

        /// <summary>
        /// デリートした時に呼ばれる
        /// Description: インポート履歴表示で消えたアイテムは表示されなくする
        /// </summary>
        /// <param name="id"></param>
        internal void UpdateDeleteDate(LrdImportLogID id)
        {
            // Nothing is done for a null ID or for a log that is not in the list currently shown.
            if (id == null)
            {
                return;
            }

            LrdImportedHistory target = null;
            // Looks up the shown entry by its numeric ID; entries hidden by the current filter are
            // not touched.
            target = IHList.FirstOrDefault(p => p.ID == id.id);
            if (target == null)
            {
                return;
            }
            try
            {
                // Re-reads the log and replaces only DelDate, using the same text format as the
                // list query.
                using (ILrdImportLog log = GD.DB.GetImportLog(id))
                {
                    var dt = log.GetDeletedDate();
                    if (dt != null)
                    {
                        var deltime = new System.DateTime(dt.GetYear(), dt.GetMonth(), dt.GetDay(), dt.GetHour(), dt.GetMinute(), dt.GetSecond());
                        target.DelDate = deltime.ToString("D", Days.Properties.Resources.Culture) + " " + dt.GetHour().ToString() + ":" + dt.GetMinute().ToString();
                    }
                }
            }
            catch (InvalidCastException)
            {
            }
            catch (ILrdCoreException)
            {
                return;
            }
        }

        #region Utility
        /// <summary>
        /// dbのgetterです
        /// lockをかけているのでdb処理等はGetCurrentDB()側でレファレンスカントを進める必要があります
        /// GetCurrentDB()で取得したshared_ref<ILrdContentDB>を必ずdisposeしてください
        /// </summary>
        /// <returns></returns>
        internal shared_ref<ILrdContentDB> GetCurrentDB()
        {
            // The lock only orders this read against SetCurrentDB. The field's own reference is
            // returned as it is, with no copy made here.
            lock (current_db_lock)
            {
                return current_db;
            }
        }

        /// <summary>
        /// dbのsetterです
        /// lockをかけているのでdb処理等はSetCurrentDB()側でレファレンスカントを進める必要があります
        /// </summary>
        /// <param name="db"></param>
        internal void SetCurrentDB(shared_ref<ILrdContentDB> db)
        {
            lock (current_db_lock)
            {
                // The previous reference is overwritten without being disposed here; WaitTask sets
                // null before it disposes the DB it was given.
                current_db = db;
            }
        }

        /// <summary>
        /// True only when both the wrapper and the object it holds are non-null, checked under the
        /// same lock that the getter and setter use.
        /// </summary>
        internal bool IsValidDB
        {
            get
            {
                lock (current_db_lock)
                {
                    if (current_db != null && current_db.get != null)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
        #endregion Utility

        #region FolderTree

        /// <summary>
        /// Shows the loading indicator and the media name and URI, then sums the node's size on a
        /// single-slot scheduler. A continuation on the UI context stores and displays the total,
        /// and the indicator is hidden once that continuation has run.
        /// </summary>
        private async void CalTotalSize(ILrdMediaDeviceCommand cmd,FolderTreeViewModel.TreeNode node)
        {
            ulong ul = 0;
            Loading.Visibility = Visibility.Visible;

            // The label and tooltip change only when both the command and its media exist.
            if (cmd != null && cmd.GetMedia() != null)
            {
                hajoki1.Text = DaysCore.ConvertMediaIDToMediaString(cmd.GetMedia().GetType());
                hajoki1.ToolTip = cmd.GetMedia().GetMeidaIDURI();
            }
            // Runs on the UI thread before the background sum starts.
            node.CalTotalSize();
            await Task.Factory.StartNew(new Func<ulong>(() =>
                {
                    try
                    {
                        // The size is accumulated through ref. On an ILrdCoreException, the
                        // partial sum reached so far is still stored and displayed.
                        node.GetTotalSize(ref ul);
                    }
                    catch(ILrdCoreException)
                    {
                    }
                    return ul;
                }),
                default(CancellationToken),
                TaskCreationOptions.None,
                new RemoveReentryTaskScheduler(1)).ContinueWith((t) =>
                {
                    node.SetTotalSize(ul);
                    UpdateTotalSpace(ul);
                },TaskScheduler.FromCurrentSynchronizationContext());
            // Runs after the continuation, because the await covers the ContinueWith task.
            Loading.Visibility = Visibility.Collapsed;
        }
        #region MyPC
        /// <summary>
        /// A plain field with no lock. MemoryDBRegister sets it to true and FinishedFolderItems
        /// sets it to false.
        /// </summary>
        public bool TreeItemRefreshing
        {
            get
            {
                return _TreeItemRefreshing;
            }
            set
            {
                _TreeItemRefreshing = value;
            }
        }
        #endregion MyPC

        /// <summary>
        /// Sets IsEnabled of the three media filters, the registered check box and the view-mode
        /// combo to b. StartCircle passes false and FinishedFolderItems passes true, and both call
        /// it through the dispatcher.
        /// </summary>
        private void SetIsEnableFalse(bool b)
        {
            ShowMovies.IsEnabled = b;
            ShowPhotos.IsEnabled = b;
            ShowAudios.IsEnabled = b;
            RegisteredCheckBox.IsEnabled = b;
            ViewmodeChangeCombo.IsEnabled = b;
        }

        /// <summary>
        /// Starts the loading marker and the refreshing flag, then queues the work with the DB, the
        /// node (with an added reference) and the photo list as state. The task either abandons the
        /// work, hands it to a registration operation, or completes at once through
        /// FinishedFolderItems.
        /// </summary>
        internal void MemoryDBRegister(shared_ref<ILrdContentDB> tmpDB, FolderTreeViewModel.TreeNode a, bool bCreateDB,PhotoList pl)
        {
            try
            {
                BeginInvokeMethod(() => LoadingMarker.Begin());

                TreeItemRefreshing = true;

                GD.TaskStart(
                    // allows tasks
                    SystemTf2.StartNew(new Action<object>((p) =>
                    {
                        // If the state is not the expected tuple, the task returns without
                        // releasing the DB or the node.
                        var arg = p as Tuple<shared_ref<ILrdContentDB>, FolderTreeViewModel.TreeNode, PhotoList>;
                        if (arg == null)
                        {
                            return;
                        }

                        // Abandons the work when the window is closing, the side bar has changed
                        // or SystemTs2 still has pending work. It then disposes the DB under
                        // dblockobj and drops the node reference.
                        if (bClosing || CurrentSideBarItem != LrdCurrentSideBar.FileSystem || SystemTs2.GetRestCount() > 0)
                        {
                            lock (dblockobj)
                            {
                                arg.Item1.Dispose();
                            }
                            arg.Item2.SubRefNode();
                            return;
                        }
                        
                        if(bCreateDB)
                        {
                            // MyPCのメモリ登録処理
                            var op = new LrddbRegisterToMemoryDB(arg.Item1.shared_copy(), arg.Item2);
                            op.UIBegin += StartCircle;
                            op.UIEnd += new UIEndHander(FinishedFolderItems);

                            SystemTf.addOperation(op, arg.Item3);
                        }
                        else
                        {
                            // With no DB to create, completion runs at once as a success;
                            // FinishedFolderItems disposes the DB only if it is in memory.
                            var tuple = new Tuple<bool?,shared_ref<ILrdContentDB>>(true,arg.Item1);
                            FinishedFolderItems(tuple, null);

                            arg.Item2.SubRefNode();
                        }
                    }), new Tuple<shared_ref<ILrdContentDB>,FolderTreeViewModel.TreeNode,PhotoList>(tmpDB, a.AddRefNode(),pl)),
                    // key
                    "memoryDB");

            }
            catch (System.ApplicationException)
            {
            }
        }

        /// <summary>
        /// Handler for the operation's UIBegin. It queues the control disabling on the dispatcher
        /// and starts the circle without waiting for that.
        /// </summary>
        private void StartCircle(object sender,EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SetIsEnableFalse(false);
            }));
            StartCircleAsync();
        }

        internal void WaitTask(ImageFile[] plist,shared_ref<ILrdContentDB> db)
        {
            // Cleared first, so GetCurrentDB returns null and IsValidDB is false while the old DB
            // is being shut down.
            SetCurrentDB(null);

            // 重いので専用スレッドにまかせる
            GD.TaskStart(forDisposeTf.StartNew(new Action<object>((arg) =>
            {
                var Tuple = arg as Tuple<ImageFile[], shared_ref<ILrdContentDB>>;
            
                // Waits with no time limit, unlike the 30-second PhotoList overload. The thumbnail
                // work is cancelled and awaited next, and the DB is disposed only after both have
                // ended.
                Task.WhenAll(Tuple.Item1.Select(i => i.waitDispose())).Wait();

                thumclass.Cancel();
                thumclass.ThumbnailEvent.WaitOne();

                if (Tuple.Item2 != null && Tuple.Item2.get != null)
                {
                    lock (dblockobj)
                    {
                        Tuple.Item2.Dispose();
                    }
                }
            }), new Tuple<ImageFile[], shared_ref<ILrdContentDB>>(plist, db)), "memoryDBdispose");
        }
        #endregion FolderTree

#region Page

        /// <summary>
        /// 次のページへ送る
        /// </summary>
        internal void GotoNextPage()
        {
            // 無いページの処理はしない
            if (this.TotalCount <= (this.CurrentPage + 1) * this.AssetCountOf1Page)
            {
                return;
            }
            // For example, with 250 assets and 100 per page, page 1 moves on because 200 < 250,
            // while page 2 stops because 300 >= 250.
            ++this.CurrentPage;
            
            // GD.PL is cleared and the current view is scrolled to its first item before the new
            // page loads. The view may implement either the ListBox or the ListView interface, so
            // both casts are tried.
            GD.PL.Clear();
            var obj = GetCurrentViewObject();
            var bitem = obj as ISelectedAssetList<ListBoxItem,ListBox>;
            if (bitem != null)
            {
                bitem.ScrollIntoView(0);
            }
            var litem = obj as ISelectedAssetList<ListViewItem, ListView>;
            if (litem != null)
            {
                litem.ScrollIntoView(0);
            }

            UpdateThumbnailViewForPageUpdate();
        }

        /// <summary>
        /// 前のページへ戻る
        /// </summary>
        internal void GotoPrevPage()
        {
            // 前のページが無い場合は処理をしない
            if (this.CurrentPage == 0)
            {
                return;
            }
            // Page numbers are zero-based, so page 0 has no previous page.
            --this.CurrentPage;
            
            GD.PL.Clear();
            var obj = GetCurrentViewObject();
            var bitem = obj as ISelectedAssetList<ListBoxItem, ListBox>;
            if (bitem != null)
            {
                bitem.ScrollIntoView(0);
            }
            var litem = obj as ISelectedAssetList<ListViewItem, ListView>;
            if (litem != null)
            {
                litem.ScrollIntoView(0);
            }

            UpdateThumbnailViewForPageUpdate();
        }

        /// <summary>
        /// ページ番号がクリックされた
        /// </summary>
        internal void Page_Selected(object sender, RoutedEventArgs e)
        {
            var label = sender as TextBlock;
            if (label == null)
            {
                return;
            }

            // 変化がない場合は処理をしない
            if (CurrentPage == (uint)(int)label.Tag)
            {
                return;
            }

            GD.PL.Clear();
            var obj = GetCurrentViewObject();
            var bitem = obj as ISelectedAssetList<ListBoxItem, ListBox>;
            if (bitem != null)
            {
                bitem.ScrollIntoView(0);
            }
            var litem = obj as ISelectedAssetList<ListViewItem, ListView>;
            if (litem != null)
            {
                litem.ScrollIntoView(0);
            }
            // Unlike the next and previous handlers, the page number is set only after the scroll.
            CurrentPage = (uint)(int)label.Tag;

            UpdateThumbnailViewForPageUpdate();
        }

        /// <summary>
        /// 表示を切り替える前に、タスクをクリアする
        /// </summary>
        internal void UpdateViewCancel()
        {
            // Cancels the SystemTf operations, then takes one queued task and its token source. It
            // cancels the token and, on cancelTF, either removes the task from bts1 or waits for
            // it to end, disposing the token source afterwards.
            try
            {
                if (SystemTf.CanCancel() == true)
                {
                    SystemTf.CancelAll();
                }
            }
            catch (AggregateException)
            {
            }

            if (tokenSourceQueue.Count != 0)
            {
                // Used only to check that a non-null task exists.
                var array = tasks.Where(i => (i != null)).ToArray();
                if (array.Count() > 0)
                {
                    // allows tasks     全てのキャンセル
                    CancellationTokenSource tokenSource = null;
                    Task task = null;
                    // Only one task is dequeued per call. If no token source is stored under its
                    // ID, nothing is cancelled, and the task has still been taken off the queue.
                    if (tasks.TryDequeue(out task) && tokenSourceQueue.TryRemove(task.Id, out tokenSource))
                        {
                            tokenSource.Cancel();
                            GD.TaskStart(cancelTF.StartNew(new Action<object>((arg) =>
                            {
                                var g = global::Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
                                var t = arg as Tuple<Task, CancellationTokenSource>;
                                try
                                {
                                    try
                                    {
                                        bool ret2 = false;
                                        // A task still waiting to run is first removed from bts1;
                                        // if it is running, or the removal fails, the loop below
                                        // waits for it.
                                        if (t.Item1.Status == TaskStatus.WaitingToRun)
                                        {
                                            ret2 = bts1.RemoveTask(t.Item1);
                                        }
                                        if (ret2 == false)
                                        {
                                            // Polls in 100 ms steps until the task completes or is
                                            // seen waiting to run again. Cancellation, aggregate
                                            // and core exceptions also end the wait.
                                            while (true)
                                            {
                                                // タスクの終了を待つ
                                                var ret3 = t.Item1.Wait(new TimeSpan(0, 0, 0, 0, 100));
                                                if (ret3 == true || t.Item1.Status == TaskStatus.WaitingToRun)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    catch (OperationCanceledException)
                                    {
                                    }
                                    catch (AggregateException)
                                    {
                                    }
                                    catch (ILrdCoreException)
                                    {
                                        // ファイルアクセスに失敗した場合
                                    }
                                }
                                finally
                                {
                                    // The token source is disposed only after the wait ends, so
                                    // the task never observes a disposed source while it is being
                                    // waited on.
                                    if (t.Item2 != null)
                                    {
                                        t.Item2.Dispose();
                                    }
                                }

                            }), new Tuple<Task, CancellationTokenSource>(task, tokenSource)), global::System.Reflection.MethodBase.GetCurrentMethod().Name);
                        }
                }
            }
        }
#endregion Page

	}
}
