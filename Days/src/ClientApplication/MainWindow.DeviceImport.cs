/*
 * Handles three source-side actions of the main window: importing from the device node selected in
 * the folder tree, sizing a bulk import, and switching the sidebar to another source node. Each
 * action asks a media-device node for a command by ID and aims it at that node through a
 * one-element node vector. It then runs the slow work on a background task through GD.TaskStart
 * while a loading marker is shown. Switching sources either reuses an in-memory content database
 * found by node URI in the global store GD or creates a new one, then records the node in GD.
 * Expected exception types are caught and ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using GalsaVia;
using Microsoft.WindowsAPICodePack.Shell;

using System.Windows.Controls.Ribbon;
using System.Windows.Media.Effects;


namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>

    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Runs the directory-tag import for the device node selected in the sidebar tree. Every
        /// failed precondition returns silently, and only a failed or unavailable import shows the
        /// message at the end.
        /// </summary>
        private async void ImportDevice(object sender, EventArgs e)
        {
            try
            {

                MainWindow window = sender as MainWindow;
                if (null == window)
                {
                    return;
                }

                if (null == window.Sidebinding.treeview)
                {
                    return;
                }

                // Refuses to start while any of the three loading markers is showing, so this
                // import does not run alongside another operation that uses them.
                if (this.LoadingMarker.IsShowed
                 || this.SizeLoadingMarker.IsShowed
                 || this.SizeLoadingMarker2.IsShowed)
                {
                    return;
                }

                var item = window.Sidebinding.treeview.Tree.SelectedItem;

                if (null == item)
                {
                    return;
                }

                JalveRio.FolderTreeViewModel.TreeNode selected = item as JalveRio.FolderTreeViewModel.TreeNode;

                if (null == selected)
                {
                    return;
                }

                var SelectDevice = selected.device;

                if (null == SelectDevice) // ドライブ選択でもDLはできない
                {
                    return;
                }


                var selectedNode = selected.thisNode;
                bool exec_status = false;

                // Every later exit from the inner try, including the early return when no command
                // exists, passes through the finally, so the marker is always finished.
                this.LoadingMarker.Begin();

                try
                {
                    bool contains_dir_tag = true;
                    using (var cmd = selectedNode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_ContainsDirTag, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_Internal))
                    {
                        if (null == cmd)
                        {
                            return;
                        }

                        using (var _param = new ILrdMediaDeviceNodeVector())
                        {
                            _param.Add(selectedNode);
                            cmd.SetTarget(_param);
                        }

                        // When the node cannot run the command, exec_status stays false and the
                        // message box below is shown.
                        contains_dir_tag = cmd.CanExecute();
                        if (contains_dir_tag)
                        {
                            // Execute runs on a worker thread inside a database transaction. An
                            // ILrdCoreException rolls the transaction back and yields false.
                            // GD.TaskStart returns a tuple and is given this method's name.
                            var task = await GD.TaskStart(Task.Factory.StartNew(() =>
                            {
                                bool ret = false;
                                try
                                {
                                    GD.DB.BeginTransaction();
                                    ret = cmd.Execute(false);
                                    GD.DB.Commit();
                                }
                                catch (ILrdCoreException)
                                {
                                    GD.DB.RollBack();
                                }
                                return ret;
                            }), System.Reflection.MethodBase.GetCurrentMethod().Name);
                            // A true first tuple item ends the handler without the message.
                            // Otherwise the second item carries Execute's result.
                            if (task.Item1)
                            {
                                return;
                            }
                            exec_status = task.Item2;
                        }
                    }
                }
                catch (ILrdCoreException)
                {
                }
                finally
                {
                    this.LoadingMarker.Finish();
                }

                // Reached with false after CanExecute is false, after Execute returns false, or
                // after an ILrdCoreException caught above. It is not reached after a missing
                // command or a true first tuple item.
                if (false == exec_status)
                {
                    LrdCreateMessagebox.createMessagebox(LrdConstant.LrdCreateMessage.DirTag_ImportBarLabel, null);
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (ILrdCoreException)
            {
            }
        }

        /// <summary>
        /// Clears the previous bulk-import size first, so a null command leaves the size empty.
        /// Otherwise it shows the size marker, aims the command at the node, runs
        /// CalculateBulkImportSize in the background with the command as its state argument, and
        /// hides the marker when that finishes.
        /// </summary>
        private async void BulkImportDevice(ILrdMediaDeviceCommand cmd, FolderTreeViewModel.TreeNode node)
        {
            this.importInfoParam.ClearBulkImportSize();
            if (null != cmd)
            {
                this.SizeLoadingMarker2.Begin(true);
                this.SizeLoadingMarker2.Visibility = Visibility.Visible;
                using (var _param = new ILrdMediaDeviceNodeVector())
                {
                    _param.Add(node.thisNode);
                    cmd.SetTarget(_param);
                }

                await GD.TaskStart(Task.Factory.StartNew(CalculateBulkImportSize, cmd), "");

                this.SizeLoadingMarker2.Finish(true);
                this.SizeLoadingMarker2.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ソースの表示を切り替える
        /// </summary>
        /// <param name="node"></param>
        internal async void ChangeSidebarSource(Days.JalveRio.FolderTreeViewModel.TreeNode node)
        {
            try
            {
                // Cancels a pending open-and-play operation before the source changes. A missing
                // entry makes the cast null, and the resulting NullReferenceException lands in the
                // silent handler at the end.
                var operation_task = GD[LrdGlobalConst.PlayOpenQueue] as LrdOperationTask;
                if (operation_task.CanCancel()) 
                {
                    operation_task.Cancel();
                }

                var sbData = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
                if (null != sbData)
                {
                    // Saves the expanded path of the node so the layout setting can restore the
                    // last open folder.
                    sbData.LastOpenFolder = node.OpenNode.ToArray();
                }

                Checked_ImportBar();
                ChageCheckAllMode();
                Import.IsEnable = false;

                CheckToNeedClearPreview(LrdConstant.LrdCurrentSideBar.FileSystem);
                CheckOrderParameter();

                var device = node.thisNode;

                // A node without a device node, or with a zero reference count, stops here after
                // the import bar and preview checks above have already run.
                if (null == device || 0 == node.nodeRefCount)
                {
                    return;
                }

                // Cache entries are keyed by the node URI string. In the tuple, Item3 is the
                // source label tag, Item4 is passed to ImportingLabel and Item5 is the content
                // database.
                var nodeList = GD[LrdGlobalConst.WPF_IMPORTED_CACHE]    as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;
                var key = device.GetURI();

                // ノードがprogressDataListに存在したらそのノードをDBにする
                shared_ref<ILrdContentDB> shared_db = null;
                bool is_new_db = true;
                if (null != nodeList) 
                {
                    var content = nodeList.FirstOrDefault(p => p.Key == key);
                    // FirstOrDefault returns the default pair, with a null key and a null value,
                    // when nothing matches, so inequality with default means the URI was found.
                    // shared_copy gives this view its own reference to the cached database.
                    if (!content.Equals(default(KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>)))
                    {
                        var info = nodeList.FirstOrDefault(p => p.Key == key).Value;
                        shared_db = info.Item5.shared_copy();
                        is_new_db = false;
                    }
                }

                await this.PrepareNewSidebarItem(node, false);

                this.SearchMenuButton.IsEnabled = false;
                // サイドバーを変えたら、表示部分をクリアする
                ClearPreview(true);
                ResetViewScrollPosition();

                // If the node matches the stored backup by hash code, the method returns after the
                // preview was cleared. The command, database and current item are then left as
                // they were for the earlier selection.
                if (GD[Days.LrdConstant.LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP] != null && device != null && device.GetHashCode() == (GD[Days.LrdConstant.LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP] as shared_ref<ILrdMediaDeviceNode>).get.GetHashCode())
                {
                    return;
                }

                GD[Days.LrdConstant.LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP] = node.SharedNode;
                // The BulkImport button is enabled only when the node offers the command.
                // CalTotalSize is still called when the command is null.
                var cmd = node.thisNode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_BulkImport, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_Internal);

                if (null == cmd)
                {
                    this.BulkImport.IsEnable = false;
                }
                else
                {
                    this.BulkImport.IsEnable = true;
                }

                // バルクインポート
                CalTotalSize(cmd, node);

                // For a cached URI, the source label is restored from the cache entry instead of
                // being rebuilt.
                if (!is_new_db) 
                {
                    var content = nodeList.FirstOrDefault(p => p.Key == key).Value;
                    this.ImportSourceText.Tag = content.Item3;
                    this.ImportingLabel(content.Item4);
                }
                else
                {
                    // For a new source, it builds a disabled label showing the node's icon,
                    // falling back to the default folder image, and its name, with the remove
                    // button collapsed.
                    this.ImportSourceText.Children.Clear();
                    var a = new JalveRio.LrdAlbumTextBlock();

                    // 取り込み元を表示
                    this.ImportSourceText.Tag = node.thisNode.GetDisplayName();
                    var image_source = LrdGUIHelper.GetFolderIcon(node.thisNode);
                    if (null == image_source)
                    {
                        a.Img = GalsaVia.GarsavelIconResources.GarsavelFolderImagePath;
                    } else {
                        a.SetBitmap(image_source);
                    }
                    a.Tex = node.Label;
                    a.ToolTip = node.Label;

                    a.RemoveItemVisible = System.Windows.Visibility.Collapsed;
                    a.RearButtonWidth = new System.Windows.GridLength(5, System.Windows.GridUnitType.Pixel);

                    a.IsEnabled = false;
                    // The new database is queued in db_queue and opened in memory under the node
                    // URI, the same string used as the cache key above.
                    shared_db = shared_ref<ILrdContentDB>.shared_reference(DaysCore.LrdCreateContentDB());
                    this.db_queue.Enqueue(shared_db);

                    shared_db.@get.OpenInMemory(node.thisNode.GetURI());

                    this.ImportSourceText.Children.Add(a);

                    this.TransferProgressGrid.Visibility = Visibility.Hidden;
                    this.TransferGrid.Visibility = Visibility.Visible;
                }

                // Both branches meet here. is_new_db tells MemoryDBRegister whether shared_db was
                // just created or taken from the cache.
                this.SetCurrentDB(shared_db);

                // 開いているnodeを記録しておく
                GD[Days.LrdConstant.LrdGlobalConst.CurrentItem] = node;

                MemoryDBRegister(shared_db, node, is_new_db, GD.PL);

            }
            // 例外が発生した場合は何もしない
            catch (System.NullReferenceException)
            {
            }
            catch (System.AggregateException)
            {
            }
            catch (ILrdCoreException)
            {
            }
        }

    }
}
