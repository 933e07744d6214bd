/*
 * Registers folder-tree nodes into the content database, copies assets into a register folder and
 * creates albums named after nodes, driven by drag-and-drop, command bindings and a
 * copy-or-register dialog. Most handlers read the selected TreeNode from Sidebinding.treeview and
 * build a Dictionary<LrdCopyParamType, object> holding Node, and optionally Recursive, Favorite or
 * Catalog. That dictionary goes either to an LrdMenuCommand copy method or into a register task
 * queued on oTask. Queued tasks get ProgressbarStart, UpdateLibrary2 and ProgressbarEnd on their
 * UIBegin, UIUpdate and UIEnd events, and these post their work to the UI dispatcher and share the
 * progress field. The file also toggles the audio-level OSD and resets the import-history date
 * range.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using Days.LrdConstant;
using Days.LrdUtility;
using Days.Commnad;
using Days.LrdImageItem;
using Days.LrdGlobalDataName;
using Days.JalveRio;
using Days.QueuedCommand;

namespace Days.ClientApplication
{
    public partial class MainWindow : Window, IDisposable
    {

        /// <summary>
        /// Picket Listの取得
        /// </summary>
        /// <param name="list">全動画リスト</param>
        /// <returns>位置情報付き動画リスト(6.0新規)</returns>
        public List<Tuple<int, ulong>> GetCurrentPostionFromPL(System.Collections.IList list)
        {
            // Each ImageFile is paired with its position in GD.PL and its Guid id; because of
            // AsParallel the projected items come back in no fixed order, so the OrderBy below is
            // what gives the result its order. An element that is not an ImageFile makes the Cast
            // throw when the query runs at ToList.
            var itemslist = from p in list.AsParallel().Cast<ImageFile>()
                            select new Tuple<int, ulong>(GD.PL.IndexOf(p), p.Guid.id);

            // ToList runs the deferred query here, sorted by position ascending: items at
            // positions 5, 0 and 2 come out as 0, 2, 5.
            return itemslist.OrderBy((p) => { return p.Item1; }).ToList();
        }

        /// <summary>
        /// FolderTreeViewModelのTreeNodeをドラッグ&ドロップする。
        /// </summary>
        /// <remarks>
        /// ドロップされたノードと同じ名前のアルバムを作成し、
        /// LrdOperationTaskに登録して順番に処理を行う
        /// </remarks>
        /// <param name="sender">Tree</param>
        /// <param name="e">drag and drop arguments</param>
        protected void AlbumDrop_ForNode(object sender, DragEventArgs e)
        {
            // Only drags that carry a "FolderItem" payload are handled; any other drop is ignored
            // without a message.
            if (e.Data.GetDataPresent("FolderItem"))
            {
                // The as-cast yields null when the payload is not a TreeNode, and that case
                // returns quietly.
                FolderTreeViewModel.TreeNode pdt = e.Data.GetData("FolderItem") as FolderTreeViewModel.TreeNode;

                if (pdt == null)
                {
                    return;
                }
                // 登録できないノードはエラーを表示する
                if (pdt != null && !pdt.CanRegisterFiles())
                {
                    // A node that refuses registration gets the error box, and no album is created
                    // for it.
                    ShowRegisterError();
                    return;
                }

                // A drop is never recursive, so only this node is registered into the new album.
                CreateCatalogAndRegister(pdt, false);
            }
        }

        /// <summary>
        /// コピーのみか、コピーして登録するかを問い合わせて実行する
        /// </summary>
        /// <param name="list">対象素材IDのリスト</param>
        /// <param name="obj">コピーパラメータ</param>
        internal void LrdAskCopyOnlyOrCopyRegister(List<ulong> list, object obj = null)
        {
            bool? result = false;
            bool isCopy = true;

            // The null check comes first because casting a null entry to the enum would throw.
            if (GD[LrdGlobalConst.CurrentSideBar] != null && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem)
            {
                if (Sidebinding.treeview == null)
                {
                    return;
                }

                object selected = Sidebinding.treeview.Tree.SelectedItem;
                if (selected == null)
                {
                    return;
                }

                FolderTreeViewModel.TreeNode selectednode = selected as FolderTreeViewModel.TreeNode;
                if (selectednode == null)
                {
                    return;
                }

                // A registerable node lets the user choose between copy and copy-and-register;
                // IsCopy is read only after the dialog has closed.
                if (selectednode.CanRegisterFiles())
                {
                    LrdCopyOrRegister dlg = new LrdCopyOrRegister();
                    result = dlg.ShowDialog();
                    isCopy = dlg.IsCopy;
                }
                else
                {
                    // 登録できないフォルダはコピーのみ
                    result = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.CopyRegInformation, null);
                    isCopy = true;
                }
            }
            else
            {
                LrdCopyOrRegister dlg = new LrdCopyOrRegister();
                result = dlg.ShowDialog();
                isCopy = dlg.IsCopy;
            }

            // Only an explicit true goes on; false or null from either dialog ends here. The
            // destination is read again from the tree selection.
            if (result == true)
            {
                if (Sidebinding.treeview == null)
                {
                    return;
                }

                object destobj = Sidebinding.treeview.Tree.SelectedItem;
                if (destobj == null)
                {
                    return;
                }

                FolderTreeViewModel.TreeNode destnode = destobj as FolderTreeViewModel.TreeNode;
                if (destnode == null)
                {
                    return;
                }

                // When obj is already an options dictionary, that same instance is extended and
                // passed on; if it already holds a Node key, Add throws ArgumentException.
                Dictionary<LrdCopyParamType, object> options = obj as Dictionary<LrdCopyParamType, object> ?? new Dictionary<LrdCopyParamType, object>();
                options.Add(LrdCopyParamType.Node, destnode);

                if (isCopy)
                {
                    // Copy path: each ulong id is wrapped in an LrdAssetID for
                    // CopyToRegisterFiles_Main, and the wrappers are disposed after that call
                    // returns.
                    List<LrdAssetID> idlist = new List<LrdAssetID>();
                    foreach (ulong id in list)
                    {
                        idlist.Add(new LrdAssetID(id));
                    }
                    LrdMenuCommand mc = new LrdMenuCommand();
                    mc.CopyToRegisterFiles_Main(destnode, idlist, options);
                    foreach (LrdAssetID id in idlist)
                    {
                        id.Dispose();
                    }
                }
                else
                {
                    // Register path: the finally block disposes the id wrappers on every exit,
                    // including the early return for a missing DB and a swallowed
                    // ILrdCoreException.
                    List<LrdAssetID> idlist = new List<LrdAssetID>();
                    // An ILrdCoreException from the DB or the task setup is swallowed, so the user
                    // sees nothing and nothing is queued.
                    try
                    {
                        foreach (ulong id in list)
                        {
                            idlist.Add(new LrdAssetID(id));
                        }

                        shared_ref<ILrdContentDB> db = GetCurrentDB();
                        // If there is no usable database (null holder, null object or zero
                        // reference count), the method returns without queuing anything.
                        if (db == null || db.@get == null || db.ref_count == 0)
                        {
                            return;
                        }

                        // The URI array is built from urilist inside the using block, before both
                        // vectors are disposed at its end.
                        using (ILrdAssetIDVector idvector = new ILrdAssetIDVector(idlist))
                        using (ILrdStringVector urilist = db.@get.GetURIList(idvector))
                        {
                            // The task gets the same three progress handlers as the
                            // folder-register tasks, and it receives the URIs rather than a node
                            // as its operation argument.
                            LrddbRegisterFileCommand task = new LrddbRegisterFileCommand(Properties.Resources.RES_v03_strRegister, options, null);
                            task.UIBegin += ProgressbarStart;
                            task.UIUpdate += UpdateLibrary2;
                            task.UIEnd += ProgressbarEnd;

                            oTask.addOperation(task, urilist.ToArray());
                        }
                    }
                    catch (ILrdCoreException)
                    {
                    }
                    finally
                    {
                        foreach (LrdAssetID id in idlist)
                        {
                            id.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 登録できないことを表示する
        /// </summary>
        private void ShowRegisterError()
        {
            // The message box result is not used; the box is only informational.
            LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RegisterError, null);
        }

        /// <summary>
        /// 選択中のフォルダを登録する
        /// </summary>
        /// <param name="sender">Mainウィンドウ</param>
        /// <param name="e">(Parameter Recursive)配下属性追加</param>
        protected void RegisterFolders2(object sender, ExecutedRoutedEventArgs e)
        {
            // These command handlers expect the main window as sender; any other sender ends the
            // handler silently.
            MainWindow mw = sender as MainWindow;
            if (mw == null)
            {
                return;
            }

            if (mw.Sidebinding.treeview == null)
            {
                return;
            }

            object obj = mw.Sidebinding.treeview.Tree.SelectedItem;
            if (obj != null)
            {
                var pdt = obj as FolderTreeViewModel.TreeNode;
                if (pdt == null)
                {
                    return;
                }

                Dictionary<LrdCopyParamType, object> options = new Dictionary<LrdCopyParamType, object>();
                options.Add(LrdCopyParamType.Node, pdt);
                // Only the exact string "Recursive" adds the Recursive flag; any other parameter,
                // null included, registers just the selected node.
                if ((e.Parameter as string) == "Recursive")
                {
                    options.Add(LrdCopyParamType.Recursive, true);
                }

                // ノードの参照数を++する
                pdt.AddRefNode();

                // The node's reference count is raised before the task is built, so the count goes
                // up for each queued registration.
                LrddbRegisterNode registerTask = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, options);

                // プログレスバーのイベントを登録する
                registerTask.UIBegin += ProgressbarStart;
                registerTask.UIUpdate += UpdateLibrary2;
                registerTask.UIEnd += ProgressbarEnd;

                // The node itself is the operation argument, and the options dictionary carries
                // the same node again for the task.
                oTask.addOperation(registerTask, pdt);
            }
        }

        /// <summary>
        /// 登録開始時にプログレスバーを表示する
        /// </summary>
        /// <param name="obj">コピーパラメータ</param>
        /// <param name="e">EventArgs</param>
        internal void ProgressbarStart(object obj, EventArgs e)
        {
            // BeginInvoke queues the work on the UI dispatcher and returns at once; the event
            // sender obj is handed in as arg and is expected to be the options dictionary.
            Application.Current.Dispatcher.BeginInvoke(new Action<object>((arg) =>
            {
                try
                {
                    Dictionary<LrdCopyParamType, object> options = arg as Dictionary<LrdCopyParamType, object>;
                    if (options != null)
                    {
                        try
                        {
                            // 登録中フォルダのリストで、対象ノードを登録中にする
                            var registerlist = GD[LrdGlobalConst.WPF_IMPORTED_CACHE] as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;
                            // If options has no Node key, the indexer throws KeyNotFoundException.
                            // That is caught below, so the marking is skipped but the progress bar
                            // is still shown.
                            FolderTreeViewModel.TreeNode node = options[LrdCopyParamType.Node] as FolderTreeViewModel.TreeNode;
                            if (node != null && registerlist != null)
                            {
                                string hash = node.thisNode.GetURI();
                                var found = registerlist.FirstOrDefault((k2) => { return k2.Key == hash; });
                                // FirstOrDefault returns the default pair (null key, null value)
                                // when nothing matches, so comparing with default tells "not
                                // found" apart.
                                if (!found.Equals(default(KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>)))
                                {
                                    var value = found.Value;
                                    registerlist.Remove(found);
                                    registerlist.Add(new KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>(
                                        hash,
                                        new Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>(true, value.Item2, value.Item3, value.Item4, value.Item5)));
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }
                        catch (KeyNotFoundException)
                        {
                        }
                    }

                    if (Application.Current == null)
                    {
                        return;
                    }

                    MainWindow mw = Application.Current.MainWindow as MainWindow;
                    if (mw == null)
                    {
                        return;
                    }

                    // progress is the field that UpdateLibrary and UpdateLibrary2 later write.
                    // Maximum is set to ulong.MaxValue and Value to 0, so the bar shows empty
                    // until the first update supplies real counts.
                    progress = mw.GetLibraryProgressBar();
                    progress.Text = Properties.Resources.RES_strProgress;
                    progress.Maximum = ulong.MaxValue;
                    if (progress != null)
                    {
                        progress.Visibility = Visibility.Visible;
                    }
                    progress.Value = 0;
                }
                catch (NullReferenceException)
                {
                }
                catch (ApplicationException)
                {
                }
            }), obj);
        }

        /// <summary>
        /// 登録・コピーの進捗をプログレスバーに反映する
        /// </summary>
        /// <param name="argo">処理名と実行オブジェクト</param>
        /// <param name="e">EventArgs</param>
        protected void UpdateLibrary(object argo, EventArgs e)
        {
            Tuple<string, ulong, ulong> status = null;

            Tuple<string, ILrdRegisterExecutor> register = argo as Tuple<string, ILrdRegisterExecutor>;
            if (register != null)
            {
                // The counts are read on the calling thread before posting. For example, an
                // executor reporting 40 files with 10 processed gives the status (name, 40, 10).
                status = new Tuple<string, ulong, ulong>(register.Item1, register.Item2.GetNumberOfFile(), register.Item2.GetNumberOfProcessedFile());
            }

            if (status == null)
            {
                // A copy executor is tried only when argo was not a register tuple. Both shapes
                // produce the same (name, total, processed) status.
                Tuple<string, ILrdCopyExecuter> copy = argo as Tuple<string, ILrdCopyExecuter>;
                if (copy != null)
                {
                    status = new Tuple<string, ulong, ulong>(copy.Item1, copy.Item2.GetNumberOfFile(), copy.Item2.GetNumberOfProcessedFile());
                }
            }

            Application.Current.Dispatcher.BeginInvoke(new Action<object>((arg) =>
            {
                Tuple<string, ulong, ulong> param = arg as Tuple<string, ulong, ulong>;
                ulong total = param.Item2;
                ulong processed = param.Item3;
                progress.Maximum = total;
                progress.Value = processed;
                // For the example above, Maximum becomes 40, Value becomes 10 and the text reads
                // "name:10/40".
                progress.Text = param.Item1 + ":" + processed + "/" + total;
            }), status);
        }

        /// <summary>
        /// 登録の進捗をプログレスバーに反映する
        /// </summary>
        /// <param name="argo">処理名、処理済み数、総数</param>
        /// <param name="e">EventArgs</param>
        protected void UpdateLibrary2(object argo, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action<object>((arg) =>
            {
                try
                {
                    // This handler expects (name, processed, total) as uints. That order differs
                    // from UpdateLibrary, where Item2 is the total. For example, ("Register", 3,
                    // 12) gives Maximum 12, Value 3 and the text "Register:3/12". Any other
                    // argument shape makes param null, the NullReferenceException is swallowed,
                    // and the bar is left unchanged.
                    Tuple<string, uint, uint> param = arg as Tuple<string, uint, uint>;
                    // The uint counts are widened to ulong to match the progress bar's value type.
                    ulong processed = param.Item2;
                    ulong total = param.Item3;
                    progress.Maximum = total;
                    progress.Value = processed;
                    progress.Text = param.Item1 + ":" + processed + "/" + total;
                }
                catch (NullReferenceException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }), argo);
        }

        /// <summary>
        /// 登録のキャンセル
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        public void RegisterCancel(object sender, RoutedEventArgs e)
        {
            // Cancellation goes to the shared operation queue oTask rather than to any single
            // task.
            oTask.Cancel();
        }

        /// <summary>
        /// 素材を登録用フォルダにコピー(Main用)
        /// </summary>
        /// <remarks>
        /// ８．６．００新規追加
        /// ［ポイント］
        /// 入力フォルダツリーから移行
        /// </remarks>
        /// <param name="sender">Mainウィンドウ</param>
        /// <param name="e">発行オブジェクト</param>
        protected void CopyToRegisterFoleder(object sender, ExecutedRoutedEventArgs e)
        {
            // 現在のビューを取得する
            MainWindow mw = sender as MainWindow;
            if (mw == null)
            {
                return;
            }

            if (mw.Sidebinding.treeview == null)
            {
                return;
            }

            object obj = mw.Sidebinding.treeview.Tree.SelectedItem;
            if (obj != null)
            {
                var pdt = obj as FolderTreeViewModel.TreeNode;
                if (pdt == null)
                {
                    return;
                }
                // This handler queues no register task; the node and options go straight to
                // CopyToRegisterFiles_Main2, with Recursive added only for the "Recursive"
                // parameter.
                Dictionary<LrdCopyParamType, object> options = new Dictionary<LrdCopyParamType, object>();
                options.Add(LrdCopyParamType.Node, pdt);

                if ((e.Parameter as string) == "Recursive")
                {
                    options.Add(LrdCopyParamType.Recursive, true);
                }
                LrdMenuCommand mc = new LrdMenuCommand();

                mc.CopyToRegisterFiles_Main2(pdt, options);
            }
        }

        /// <summary>
        /// 素材を登録用フォルダにコピーし、お気に入りに追加する
        /// </summary>
        /// <remarks>
        /// ８．６．００新規追加
        /// </remarks>
        /// <param name="sender">入力フォルダツリー</param>
        /// <param name="e">RoutedCommandImplの引数</param>
        protected void CopyToRegisterFolederAndAddfavorte(object sender, ExecutedRoutedEventArgs e)
        {

            // 現在のビューを取得する
            MainWindow mw = sender as MainWindow;
            if (mw == null)
            {
                return;
            }

            if (mw.Sidebinding.treeview == null)
            {
                return;
            }

            object obj = mw.Sidebinding.treeview.Tree.SelectedItem;
            if (obj != null)
            {
                var pdt = obj as FolderTreeViewModel.TreeNode;
                if (pdt == null)
                {
                    return;
                }
                // お気に入り
                Dictionary<LrdCopyParamType, object> options = new Dictionary<LrdCopyParamType, object>();
                options.Add(LrdCopyParamType.Node, pdt);
                // The options differ from CopyToRegisterFoleder only by the added Favorite entry.
                options.Add(LrdCopyParamType.Favorite, new FavoriteItem(3));
                if ((e.Parameter as string) == "Recursive")
                {
                    options.Add(LrdCopyParamType.Recursive, true);
                }
                LrdMenuCommand mc = new LrdMenuCommand();

                mc.CopyToRegisterFiles_Main2(pdt, options);
            }
        }

        /// <summary>
        /// Favoriteに登録と登録用フォルダの配下まで登録する
        /// </summary>
        /// <remarks>
        /// ８．６．００新規追加
        /// </remarks>
        /// <param name="sender">入力フォルダツリー</param>
        /// <param name="e">入力フォルダのエベント</param>
        protected void AddfavoriteForNode(object sender, ExecutedRoutedEventArgs e)
        {
            // 現在のビューを取得する
            MainWindow mw = sender as MainWindow;
            if (mw == null)
            {
                return;
            }

            if (mw.Sidebinding.treeview == null)
            {
                return;
            }

            object obj = mw.Sidebinding.treeview.Tree.SelectedItem;
            if (obj != null)
            {
                var pdt = obj as FolderTreeViewModel.TreeNode;
                if (pdt == null)
                {
                    return;
                }

                // お気に入り
                Dictionary<LrdCopyParamType, object> options = new Dictionary<LrdCopyParamType, object>();

                // Lookups are by key, so the order in which Recursive, Favorite and Node are added
                // does not matter.
                if ((e.Parameter as string) == "Recursive")
                {
                    options.Add(LrdCopyParamType.Recursive, true);
                }
                options.Add(LrdCopyParamType.Favorite, new FavoriteItem(3));
                options.Add(LrdCopyParamType.Node, pdt);
                // As in RegisterFolders2, the reference count is raised before the register task
                // is queued; the difference is the Favorite entry in the options.
                pdt.AddRefNode();
                LrddbRegisterNode registerTask = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, options);

                // プログレスバーのイベントを登録する
                registerTask.UIBegin += ProgressbarStart;
                registerTask.UIUpdate += UpdateLibrary2;
                registerTask.UIEnd += ProgressbarEnd;

                oTask.addOperation(registerTask, pdt);
            }
        }

        /// <summary>
        /// 素材を登録用フォルダにコピー Sidebarからの実行
        /// </summary>
        /// <remarks>
        /// ８．６．００新規追加
        /// </remarks>
        /// <param name="sender">Sidebarのオブジェクト</param>
        /// <param name="e">コピーコマンド</param>
        protected void CopyAndRegisterAndCreateCatalog(object sender, ExecutedRoutedEventArgs e)
        {
            // 現在のビューを取得する
            MainWindow mw = sender as MainWindow;
            if (mw == null)
            {
                return;
            }

            if (mw.Sidebinding.treeview == null)
            {
                return;
            }

            object obj = mw.Sidebinding.treeview.Tree.SelectedItem;
            if (obj != null)
            {
                var pdt = obj as FolderTreeViewModel.TreeNode;
                if (pdt == null)
                {
                    return;
                }

                // 新規アルバムを作成する
                LrdAlbumEditBox newalbum = Sidebinding.album.AddNewAlbum(true, 0);
                // The album is created in the sidebar first, and its Tag is taken as the album id.
                // The album exists even if the later steps fail.
                LrdAlbumID albumid = newalbum.Tag as LrdAlbumID;

                // アルバムに選択中のノードと同じ名前を設定する
                using (ILrdAssetAlbum iaa = GD.DB.GetAlbum(albumid))
                {
                    // The label is written both to the database album and to the edit box's
                    // AlbumName and Value, so the sidebar shows the same name.
                    iaa.SetName(pdt.Label);
                    newalbum.AlbumName = pdt.Label;
                    newalbum.Value = pdt.Label;

                    Dictionary<LrdCopyParamType, object> options = new Dictionary<LrdCopyParamType, object>();
                    options.Add(LrdCopyParamType.Node, pdt);
                    // The new album's id travels in the options under Catalog, next to the node.
                    options.Add(LrdCopyParamType.Catalog, albumid);
                    if ((e.Parameter as string) == "Recursive")
                    {
                        options.Add(LrdCopyParamType.Recursive, true);
                    }
                    LrdMenuCommand mc = new LrdMenuCommand();

                    // The copy is started inside the using block, while the album handle from
                    // GetAlbum is still open.
                    mc.CopyToRegisterFiles_Main2(pdt, options);
                }
            }
        }

        /// <summary>
        /// カタログ登録命令を実行する
        /// </summary>
        /// <param name="sender">入力フォルダツリー</param>
        /// <param name="e">(Parameter Recursive)配下属性追加</param>
        protected void CreateCatalog(object sender, ExecutedRoutedEventArgs e)
        {
            MainWindow mw = sender as MainWindow;
            if (mw == null)
            {
                return;
            }

            if (mw.Sidebinding.treeview == null)
            {
                return;
            }

            object obj = mw.Sidebinding.treeview.Tree.SelectedItem;
            if (obj != null)
            {
                var pdt = obj as FolderTreeViewModel.TreeNode;
                if (pdt == null)
                {
                    return;
                }

                // The Recursive choice is reduced to a bool before the shared album-and-register
                // routine is called.
                CreateCatalogAndRegister(pdt, (e.Parameter as string) == "Recursive");
            }
        }
        /// <summary>
        /// アルバム名を変更してカタログを登録する
        /// </summary>
        /// <param name="node">登録するノード</param>
        /// <param name="brec">配下も登録するか</param>
        private void CreateCatalogAndRegister(FolderTreeViewModel.TreeNode node, bool brec = false)
        {
            // 新規アルバムを作成する
            LrdAlbumEditBox newalbum = Sidebinding.album.AddNewAlbum(true, 0);
            // The new album's Tag is taken as its id, which is used for the database lookup and
            // the Catalog option.
            LrdAlbumID albumid = newalbum.Tag as LrdAlbumID;

            // アルバムに選択中のノードと同じ名前を設定する
            using (ILrdAssetAlbum iaa = GD.DB.GetAlbum(albumid))
            {
                // The database name and both edit-box properties get the node label, keeping the
                // album and the sidebar entry in step.
                iaa.SetName(node.Label);
                newalbum.AlbumName = node.Label;
                newalbum.Value = node.Label;

                Dictionary<LrdCopyParamType, object> options = new Dictionary<LrdCopyParamType, object>();
                options.Add(LrdCopyParamType.Catalog, albumid);
                if (brec)
                {
                    options.Add(LrdCopyParamType.Recursive, true);
                }
                options.Add(LrdCopyParamType.Node, node);

                // ノードの参照数を++する
                node.AddRefNode();

                // Unlike CopyAndRegisterAndCreateCatalog, this routine registers through a queued
                // task with progress handlers instead of copying through LrdMenuCommand.
                LrddbRegisterNode task = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, options);
                task.UIBegin += ProgressbarStart;
                task.UIUpdate += UpdateLibrary2;
                task.UIEnd += ProgressbarEnd;

                oTask.addOperation(task, node);
            }
        }

        #region 取り込み履歴ページボタンイベント
        /// <summary>
        /// 取り込み履歴ページ-フォルダオープンボタンクリックイベント
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OpenFolderClick2(object sender, RoutedEventArgs e)
        {
            // The sender must be the main window with a tree view present; otherwise nothing
            // opens.
            MainWindow mw = sender as MainWindow;
            if (mw == null) { return; }
            if (mw.Sidebinding.treeview == null) { return; }

            object obj = mw.Sidebinding.treeview.Tree.SelectedItem;
            if (obj != null)
            {
                var pdt = obj as FolderTreeViewModel.TreeNode;
                if (pdt == null)
                    return;

                LrdMenuCommand mc = new LrdMenuCommand();
                // The selected node's Path is opened in the file explorer.
                mc.OpenExplorer(pdt.Path);
            }
        }
        #endregion

        #region サイドバーページボタンイベント

        //取り出しボタン

        #endregion

        #region 再生設定ページボタンイベント

        /// <summary>
        /// OSD表示ボタンのクリックイベント
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        protected void OsdOnOffUpdate(object sender, RoutedEventArgs e)
        {
            bool OSD = false;
            // The current flag on the view page is read and its inverse written back, so each
            // click flips the OSD. A GD entry that is not a ViewPageDlg makes the cast throw.
            if (!((ViewPageDlg)GD[(LrdGlobalConst.ViewPage)]).bDisplayAudioLevelOSD)
            {
                OSD = true;
            }
            else
            {
                OSD = false;
            }
            ((ViewPageDlg)GD[(LrdGlobalConst.ViewPage)]).bDisplayAudioLevelOSD = OSD;
            // The preview is redrawn after the flag changes so the new OSD state shows at once.
            UpdatePreviewForOSD();
        }

        #endregion

        #region インポート絞込ページボタンイベント
        /// <summary>
        ///  取り込み履歴の絞込み期間を初期化し、表示を構成する。
        /// </summary>
        internal void CreateDataGridColumn()
        {
            // 現在時刻から６カ月の範囲にする
            DateTime EndDateTimeImportHist = DateTime.Today;
            // The range runs from six months before today up to today. AddMonths clamps a day that
            // does not exist in the target month to that month's last day, so a 31st landing in a
            // 30-day month becomes the 30th.
            ImportHistStartDateTime = EndDateTimeImportHist.AddMonths(-6);
            ImportHistEndDateTime = EndDateTimeImportHist;
            // The range is set before the culture is applied to the history view.
            ImportHistrory_ChangeCultureInfo(Properties.Resources.Culture);
        }

        /// <summary>
        /// 取り込み絞込み画面により、DataGridTableを再構成、再描画する。
        /// </summary>
        private void UpdateImportHistorySearchDate()
        {
            // Both bounds are shown in the resource culture's long date pattern ("D"), and the
            // search condition is rebuilt after the text is set.
            this.StartImportCond.Text = ImportHistStartDateTime.ToString("D", Properties.Resources.Culture);
            this.EndImportCond.Text = ImportHistEndDateTime.ToString("D", Properties.Resources.Culture);
            UpdateHistorySearchCondition();
        }
        #endregion
    }
}
