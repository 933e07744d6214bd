/*
 * Lets the user point assets that have gone offline at new files and then restore them, using a
 * restore executor built from the global database. The caller must pass the asset IDs to
 * SetAssetIDs before the window loads. On load, the window builds the executor and fills the grid
 * with each asset's original path, shortened to fit its column. The user then picks either one
 * file per row or one folder for all rows, and that work runs on a background task. A shared
 * RestoreOfflineNotify reports progress and re-enables the OK button. Start runs the restore, and
 * unloading the window disposes the executor and the notifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.ComponentModel;
using System.IO;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Properties;

namespace Days.ClientApplication
{
    public partial class LrdOfflineRestore : Window
    {
        /// <summary>
        /// Set only by SetAssetIDs and iterated in WindowLoaded, so SetAssetIDs must be called
        /// before the window is shown.
        /// </summary>
        private List<LrdAssetID> assetIDs;
        /// <summary>
        /// Incremented on each single-file selection and reset to the row count on a folder
        /// selection.
        /// </summary>
        public int ListCount;
        /// <summary>
        /// Created empty by SetAssetIDs, filled in WindowLoaded and bound to the grid; the
        /// background lambdas reach it through the List property and the Dispatcher.
        /// </summary>
        private List<LrdOfflineClass> AssetList;

        /// <summary>
        /// Created lazily on the first file or folder selection and reused for later ones; its
        /// callbacks are rebound each time.
        /// </summary>
        private RestoreOfflineNotify not;

        /// <summary>
        /// Created in WindowLoaded from the global database and disposed in WindowUnloaded.
        /// </summary>
        private ILrdRestoreOffline restoreOffline;

        /// <summary>
        /// Holds the last file or folder chosen in a dialog; the background lambdas read this field
        /// when they run, not a copy.
        /// </summary>
        private string path = string.Empty;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        public List<LrdOfflineClass> List
        {
            get { return AssetList; }
            set { AssetList = value; }
        }


        public LrdOfflineRestore()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both objects may still be null if the window closes before loading finished or before
        /// any selection was made, hence the checks.
        /// </summary>
        private void WindowUnloaded(object sender, RoutedEventArgs e)
        {
            if (restoreOffline != null)
            {
                restoreOffline.Dispose();
            }
            if (not != null)
            {
                not.Dispose();
            }
        }

        private async void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Lets the borderless window be dragged from anywhere it is clicked.
            MouseLeftButtonDown += (param0, param1) =>
            {
                DragMove();
            };

            // OK stays disabled until a restore path has been set, either when the selection task
            // finishes or through the notifier's SetOKButtonEnable callback.
            OKButton.IsEnabled = false;
            ILrdThumbnailManager thumbnailManager = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;


            // The ID vector is disposed as soon as the executor has been created, so the executor
            // is given the IDs only at construction.
            using (ILrdAssetIDVector ids = new ILrdAssetIDVector(assetIDs))
            {
                restoreOffline = DaysCore.GetRestoreOfflineExecuter(GD.DB, ids, thumbnailManager);
            }


            // The column width is read on the UI thread before the queued work runs, and that one
            // width is used for every initial row.
            var colwidth = OPathCol.ActualWidth;
            // Awaiting the DispatcherOperation waits until every row has been added, so the grid
            // gets the complete list when ItemsSource is set below.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                assetIDs.ForEach((id) =>
                {
                    ILrdRestoreOfflineInfo info = restoreOffline.GetRestoreOfflineInfo(id);
                    LrdOfflineClass item = new LrdOfflineClass();
                    string path = info.GetRestoreFromFilePath();
                    item.originalpath = path;
                    // Two fields are kept: originalpath holds the full path and OrignalPath holds
                    // the shortened text shown in the grid, so a resize can shorten the full path
                    // again.
                    item.OrignalPath = MakeShortPath.PathForShort(path, colwidth);
                    item.AssetID = id;
                    AssetList.Add(item);
                });
            }));

            OfflineList.ItemsSource = AssetList;

            ((INotifyPropertyChanged)OPathCol).PropertyChanged += (sender2, e2) =>
            {
                if (e2.PropertyName == "ActualWidth")
                {
                    var colwidth2 = OPathCol.ActualWidth;
                    AssetList.ForEach(p =>
                    {
                        p.OrignalPath = MakeShortPath.PathForShort(p.originalpath, colwidth2);
                    });
                }
            };

            ((INotifyPropertyChanged)NPathCol).PropertyChanged += (sender3, e3) =>
            {
                if (e3.PropertyName == "ActualWidth")
                {
                    var colwidth3 = NPathCol.ActualWidth;
                    AssetList.ForEach(p =>
                    {
                        // Only rows whose bExist is false get their new-path text shortened again.
                        if (!p.bExist)
                        {
                            p.NewPath = MakeShortPath.PathForShort(p.newpath, colwidth3);
                        }
                    });
                }
            };
        }

        /// <summary>
        /// Replaces the row list with a new empty one, so WindowLoaded builds the rows from
        /// scratch.
        /// </summary>
        public void SetAssetIDs(List<LrdAssetID> ids)
        {
            assetIDs = ids;
            AssetList = new List<LrdOfflineClass>();
        }

        private async void SetRestoreFile_Click(object sender, RoutedEventArgs e)
        {
            using (var dlg = new CommonOpenFileDialog())
            {
                {
                    // The handler is attached to a per-row button whose Tag carries that row's
                    // asset ID; any other sender is ignored.
                    Button button = sender as Button;
                    if (button == null)
                    {
                        return;
                    }
                    LrdAssetID assetid = button.Tag as LrdAssetID;
                    string fileExtension = string.Empty;
                    // The dialog filter is built from the extension of the asset's original file,
                    // so only files of the same type are offered.
                    using (ILrdAsset asset = GD.DB.GetAsset(assetid))
                    {
                        string path = asset.GetPath(ILrdAsset.PathType.kTypeOriginal);
                        FileInfo fi = new FileInfo(path);
                        fileExtension = fi.Extension;
                    }

                    dlg.Filters.Add(new CommonFileDialogFilter("", "." + fileExtension));
                    dlg.EnsureReadOnly = true;
                    dlg.IsFolderPicker = false;           // ファイル選択
                    dlg.AllowNonFileSystemItems = false;  // 保存可能な項目に制限する
                    dlg.Multiselect = false;              // 複数選択
                    dlg.Title = Days.Properties.Resources.RES_v05_strRestoreOfflineFile;

                    // Cancelling, or confirming with no file, returns before any state is changed.
                    if (dlg.ShowDialog(this) == CommonFileDialogResult.Ok)
                    {
                        var files = dlg.FileNames;
                        string[] filestrs = files.ToArray();
                        if (filestrs.Count() > 0)
                        {
                            path = filestrs[0];
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }



                    if (restoreOffline == null)
                    {
                        return;
                    }

                    // OK is disabled while the file is being set; it is re-enabled when the
                    // awaited task completes or fails.
                    OKButton.IsEnabled = false;
                    ListCount++;

                    try
                    {
                        // The window and the asset ID travel as the task's state tuple.
                        // ConfigureAwait(true) resumes on the UI thread, so the buttons can be
                        // touched afterwards.
                        var cd = await GD.TaskStart(Task.Factory.StartNew((arg) =>
                        {
                            Tuple<LrdOfflineRestore, LrdAssetID> itemArg = arg as Tuple<LrdOfflineRestore, LrdAssetID>;
                            if (not == null)
                            {
                                not = new RestoreOfflineNotify();
                            }
                            not.SetOKButtonEnable = SetOKButtonEnable;
                            not.SetProgress = SetProgreeValue;
                            not.SetOfflineClass(itemArg.Item1);
                            restoreOffline.SetProgressUpdater(not);

                            // The row is matched by asset ID. If no row matches, the task returns
                            // null and SetRestoreFile is never called.
                            var item = List.FirstOrDefault(p => p.AssetID == itemArg.Item2);
                            if (item == null)
                            {
                                return null;
                            }

                            // The row reset is posted to the UI thread without waiting for it; the
                            // background thread goes straight on to SetRestoreFile.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                item.newpath = string.Empty;
                                item.NewPath = string.Empty;
                                item.OfflineConsistency = false;
                                item.LoadingConsistency = true;
                                item.LoadingPath = true;
                            }));

                            restoreOffline.SetRestoreFile(itemArg.Item2, path);
                            return item as LrdOfflineClass;
                        }, new Tuple<LrdOfflineRestore, LrdAssetID>(this, assetid)), "offlineResotre").ConfigureAwait(true);
                        OKButton.IsEnabled = true;
                    }
                    catch (System.Exception ex)
                    {
                        // On failure, only the selected row's loading indicators are cleared
                        // before the message is shown.
                        var failed = List.FirstOrDefault(p => p.AssetID == assetid);
                        if (failed != null)
                        {
                            failed.LoadingConsistency = false;
                            failed.LoadingPath = false;
                        }
                        OKButton.IsEnabled = true;
                        System.Windows.MessageBox.Show(this, ex.Message);
                    }
                }
            }
        }


        private void SetOKButtonEnable()
        {
            OKButton.IsEnabled = true;
        }

        /// <summary>
        /// In folder mode, one chosen folder is handed to the executor for all rows at once.
        /// </summary>
        private async void SelectFolder_Click(object sender, RoutedEventArgs e)
        {
            using (var dlg = new CommonOpenFileDialog())
            {
                dlg.EnsureReadOnly = true;
                dlg.IsFolderPicker = true;           // フォルダ選択
                dlg.AllowNonFileSystemItems = false;  // 保存可能な項目に制限する
                dlg.Multiselect = false;              // 複数選択
                dlg.Title = Days.Properties.Resources.RES_v05_strRestoreOfflineFile;

                if (dlg.ShowDialog(this) == CommonFileDialogResult.Ok)
                {
                    var files = dlg.FileNames;
                    string[] filestrs = files.ToArray();
                    if (filestrs.Count() > 0)
                    {
                        path = filestrs[0];
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }



                if (restoreOffline == null)
                {
                    return;
                }

                SelectFolderButton.IsEnabled = false;
                // The counter is reset to the total number of rows.
                ListCount = AssetList.Count();

                try
                {
                    await GD.TaskStart(Task.Factory.StartNew((arg2) =>
                    {

                        LrdOfflineRestore window = arg2 as LrdOfflineRestore;
                        if (not == null)
                        {
                            not = new RestoreOfflineNotify();
                        }
                        not.SetProgress = SetProgreeValue;
                        not.SetOKButtonEnable = SetOKButtonEnable;
                        not.SetOfflineClass(window);
                        restoreOffline.SetProgressUpdater(not);


                        // Only rows that do not yet have a new path show loading indicators; rows
                        // already resolved by a file selection keep their state.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AssetList.ForEach(p =>
                            {
                                if (string.IsNullOrEmpty(p.newpath))
                                {
                                    p.LoadingConsistency = true;
                                }
                                if (string.IsNullOrEmpty(p.newpath))
                                {
                                    p.LoadingPath = true;
                                }
                            });
                        }));
                        // The folder path is read from the shared field after the dialog has set
                        // it.
                        restoreOffline.SetRestoreFolder(path);
                    }, this), "offlineResotre").ConfigureAwait(true);
                    SelectFolderButton.IsEnabled = true;
                }
                catch (ILrdCoreException)
                {
                }
            }
        }

        public ILrdRestoreOffline Executor
        {
            get { return restoreOffline; }
            set { restoreOffline = value; }
        }

        /// <summary>
        /// The cancel call runs on the thread pool and is awaited before Close, which in turn leads
        /// to WindowUnloaded disposing the executor.
        /// </summary>
        private async void Cancel_Click(object sender, RoutedEventArgs e)
        {
            await GD.TaskStart(Task.Run(() =>
            {
                restoreOffline.CancelSetRestorePath();
            }), "").ConfigureAwait(true);
            Close();
        }

        private async void Start_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returning here still runs the finally block, which re-enables the buttons.
                if (assetIDs == null || assetIDs.Count == 0)
                {
                    return;
                }

                CancelButton.IsEnabled = false;
                SmartCancelButton.IsEnabled = false;

                bool bMessageBoxShown = false;

                Mouse.SetCursor(Cursors.Wait);
                foreach (var offline in AssetList)
                {
                    // OfflineConsistency is a nullable flag. A confirmation is needed only when a
                    // row has a new path and was checked as explicitly false; null means it was
                    // not checked.
                    if (offline.OfflineConsistency == false && offline.OfflineConsistency != null && !String.IsNullOrEmpty(offline.NewPath))
                    {
                        bMessageBoxShown = true;

                        break;
                    }
                }

                // Rows not yet restored (Restore null or false) show a loading indicator; the
                // finally block clears it whatever the outcome.
                foreach (var offline in AssetList)
                {
                    if (offline.Restore == null || offline.Restore == false)
                    {
                        offline.LoadingRestore = true;
                    }
                }
                Mouse.SetCursor(Cursors.Arrow);

                if (bMessageBoxShown)
                {
                    // If the user declines, this returns and the finally block resets the
                    // indicators and buttons.
                    bool? result = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ConfirmConsistency, null);
                    if (result == false)
                    {
                        return;
                    }
                }

                // The bar is shown only when the target count is not 1. For example, cnt 3 gives
                // Maximum 3 and Value 0, and a single target shows no bar.
                uint cnt = restoreOffline.GetCountOfExecuteTarget();
                if (cnt != 1)
                {
                    OfflineProgress.Visibility = System.Windows.Visibility.Visible;
                    OfflineProgress.Maximum = cnt;
                    OfflineProgress.Value = 0;
                }


                OKButton.IsEnabled = false;
                SelectFolderButton.IsEnabled = false;


                if (restoreOffline == null)
                {
                    return;
                }

                // Execute runs on the thread pool and is awaited through GD.TaskStart; its
                // exceptions reach the catch blocks below.
                await GD.TaskStart(Task.Run(() => restoreOffline.Execute()), "").ConfigureAwait(true);
            }
            catch (System.ApplicationException ex)
            {
                System.Windows.MessageBox.Show(this, ex.Message);
            }
            catch (System.NullReferenceException ex)
            {
                System.Windows.MessageBox.Show(this, ex.Message);
            }
            catch (System.InvalidOperationException ex)
            {
                System.Windows.MessageBox.Show(this, ex.Message);
            }
            catch (System.AggregateException ex)
            {
                System.Windows.MessageBox.Show(this, ex.Message);
            }
            finally
            {
                // Always runs, so an early return, a refused confirmation or a failure still
                // leaves the rows and buttons usable.
                foreach (var asset in AssetList)
                {
                    if (asset.LoadingRestore == true)
                    {
                        asset.LoadingRestore = false;
                    }
                }

                OfflineProgress.Visibility = System.Windows.Visibility.Hidden;
                SelectFolderButton.IsEnabled = true;
                CancelButton.IsEnabled = true;
                SmartCancelButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// A progress callback handed to the notifier; for example, (2, 5) shows two of five
        /// targets done.
        /// </summary>
        private void SetProgreeValue(UInt32 ecnt, UInt32 total)
        {
            OfflineProgress.Maximum = total;
            OfflineProgress.Value = ecnt;
            return;
        }
    }
}
