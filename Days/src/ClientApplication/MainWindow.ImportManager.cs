/*
 * Handles importing from a media device. The button handlers collect the tag settings shown under
 * TransferGrid and the checked items of the photo list, then pass them to menu commands or to a
 * register-file operation queued on oTask. Imports in progress are tracked in a shared global
 * cache list keyed by device URI. RegisterImporting adds entries and UnregisterImporting removes
 * them and disposes their database copy, each on a background task under dblockobj. ImportingCheck
 * finds the entry for a transferred file and marks the matching photo-list item as imported on the
 * UI thread. The rest maps the key binding table onto input bindings and menu gesture text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Days.Commnad;
using Days.JalveRio;
using static Days.JalveRio.FolderTreeViewModel;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.QueuedCommand;
using Days.Tools;


namespace Days.ClientApplication
{
    using shared_db = shared_ref<ILrdContentDB>;
    using import_info = Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>;
    using import_key_pair = KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>;

    public partial class MainWindow
    {
        /// <summary>
        /// Process import button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportButtonClicked( object sender, RoutedEventArgs e)
        {
            // Any exception from the steps below is caught by the empty catch, so the click ends
            // without a message.
            try
            {
                // This is the running selected total that ImportingCheck lowers as files become
                // imported, so zero means no item is selected.
                ulong totalSelectedSize = importInfoParam.GetSelectedItemSize();

                //---------------------------------------------------------
                // Check whether selected items exist.
                //---------------------------------------------------------
                if( totalSelectedSize == 0 )
                {
                    // The warning is shown before LoadingMarker.Begin, so this early exit leaves
                    // no marker started.
                    LrdCreateMessagebox.createMessagebox( LrdCreateMessage.ImportNoSelectWarning, null );
                    return;
                }

                // LoadingMarker.Finish is called from ImportCancelfromTask.
                LoadingMarker.Begin();

                //----------------------------------------------------
                // Create import setting data
                //----------------------------------------------------
                var tagSettingList = new List<LrdCreateTagControl>();
                // Each tag control adds one pair of its import tag and its numeric value, in the
                // order the visual search returns the controls.
                var tagdata = new List<Tuple<LrdImportTag, ulong>>();

                // Fills tagSettingList with the LrdCreateTagControl descendants of TransferGrid,
                // so the tags match what the transfer settings panel shows.
                VirtualTreeTools.FindVisualChild<LrdCreateTagControl>( TransferGrid, tagSettingList );
                foreach( var tagSetting in tagSettingList )
                {
                    var data = tagSetting.GetTagSetting();
                    tagdata.Add( new Tuple<LrdImportTag, ulong>( data.Item1, data.Item2 ) );
                }

                //-----------------------------------------------------
                // Regist top node
                //-----------------------------------------------------
                var pl = GD.PL;

                //---------------------------------------------------------
                // Get checked asset IDs.
                //---------------------------------------------------------
                var assetIDs = new List<LrdAssetID>();
                using( var vector = new ILrdAssetIDVector() )
                {
                    // Items whose Guid is 0 are never sent for import, even when they are checked.
                    var targets = pl.Where( p => p.Guid != 0 );

                    foreach( var imgfile in targets )
                    {
                        // checkItem may be null, and a null value counts as unchecked; only an
                        // explicit true adds the Guid.
                        if( imgfile.checkItem != null && ( ( bool )imgfile.checkItem ) == true ) //checked.
                        {
                            assetIDs.Add( imgfile.Guid );
                        }
                    }
                }

                // A command is issued only when the side tree exists and its selection is a
                // TreeNode; otherwise the handler returns quietly.
                if( Sidebinding.treeview == null )
                {
                    return;
                }

                var item = Sidebinding.treeview.Tree.SelectedItem;
                if( item == null )
                {
                    return;
                }

                var treenode = item as TreeNode;
                if( treenode == null )
                {
                    return;
                }

                //---------------------------------------------------------
                // Make parameter.
                //---------------------------------------------------------
                var param = new Dictionary<LrdCopyParamType, object>();
                // RegisterImporting reads the Taglist entry back from this dictionary, and the
                // Node entry carries the target tree node.
                param.Add( LrdCopyParamType.Taglist, tagdata );
                param.Add( LrdCopyParamType.Node, treenode );

                var cmd = new LrdMenuCommand();
                // The checked asset IDs and the parameter dictionary are passed together with the
                // same tree node that is stored under Node.
                cmd.CopyToRegisterFiles_Main( treenode, assetIDs, param );
            }
            catch
            {
            }
        }

        /// <summary>
        /// 転送先ファイルの登録
        /// </summary>
        /// <param name="dict">パラメータ</param>
        internal void RegisterImporting( Dictionary<LrdCopyParamType, object> dict )
        {
            // The device comes from the backup shared reference in the global data; with no
            // device, no cache entry is created.
            var wp = GD[ LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP ] as shared_ref<ILrdMediaDeviceNode>;
            if( wp == null )
            {
                return;
            }
            // Creates the cache list on first use, or replaces the slot when it holds another
            // type, so the task below can cast it.
            if( !( GD[ LrdGlobalConst.WPF_IMPORTED_CACHE ] is List<KeyValuePair<string, import_info>> ) )
            {
                GD[ LrdGlobalConst.WPF_IMPORTED_CACHE ] = new List<KeyValuePair<string, import_info>>();
            }

            object param = null;
            // The tag list is optional; without it the entry's Item4 stays null.
            if( dict.ContainsKey( LrdCopyParamType.Taglist ) )
            {
                param = dict[ LrdCopyParamType.Taglist ];
            }
            // The device URI becomes the cache key that UnregisterImporting and ImportingCheck
            // match on, and the node's hash code is stored as Item2.
            var devHash = wp.get.GetURI();
            var uHash = wp.get.GetHashCode();
            // The validity check comes after reading the device, so a missing database returns
            // before any entry is built.
            if( !IsValidDB )
            {
                return;
            }

            // Entry layout: Item1 is a false flag, Item2 the hash, Item3 the ImportSourceText tag
            // naming the source node, Item4 the tag list, and Item5 a database copy that the entry
            // owns until UnregisterImporting disposes it.
            var oparam = new object[]
            {
                devHash,
                new import_info(
                    false,
                    uHash,
                    ( string )ImportSourceText.Tag,
                    param,
                    GetCurrentDB().shared_copy() )
            };

            // The add runs on a task with oparam as its state, and takes dblockobj as
            // UnregisterImporting and ImportingCheck do. Registering one device twice leaves two
            // entries, and lookups by FirstOrDefault find the older one.
            GD.TaskStart(Task.Factory.StartNew((object arg) =>
            {
                var dp = arg as object[];
                var lst = GD[LrdGlobalConst.WPF_IMPORTED_CACHE] as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;
                lock ( dblockobj )
                {
                    lst.Add( new import_key_pair( ( string )dp[ 0 ], dp[ 1 ] as import_info ) );
                }
            }, oparam));
        }

        /// <summary>
        /// 登録中フラグ解除.
        /// </summary>
        /// <param name="dev">デバイス</param>
        internal void UnregisterImporting( ILrdMediaDeviceNode dev = null)
        {
            // Get current device.
            if( dev == null ) {
                // With no device given, the current device from the backup slot is used; with none
                // there, nothing is removed.
                var wp = GD[ LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP ] as shared_ref<ILrdMediaDeviceNode>;
                if( wp == null ) {

                    return;
                }

                dev = wp.get;
            }

            // Initialize.
            { 
                // The URI is read on the calling thread, so the task only compares strings.
                var dat = dev.GetURI();
                var lst = GD[ LrdGlobalConst.WPF_IMPORTED_CACHE ] as List<KeyValuePair<string, import_info>>;
                GD.TaskStart( Task.Factory.StartNew( ( object arg ) =>
                {
                    var importingList = arg as List<KeyValuePair<string, import_info>>;
                    // When no key matches, FirstOrDefault returns the default pair, which the
                    // comparison below detects. The search runs outside the lock, and the removal
                    // runs inside it.
                    var kv = importingList.FirstOrDefault( k => k.Key == dat );
                    // Remove the entry and release its database.
                    if( importingList != null && !kv.Equals( default( KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>> ) ) )
                    {
                        lock( dblockobj ) {
                            var val = kv.Value;
                            if( val != null ) { 
                                // Disposes the entry's own database copy. ImportingCheck takes its
                                // copy under the same lock after a Contains check, so it never
                                // copies from an entry removed here.
                                val.Item5.Dispose();
                            }

                            // Only the first matching entry is removed per call. For example, two
                            // registrations of one URI need two calls to clear.
                            importingList.Remove( kv );
                        }
                    }

                }, lst ) );
            }
        }

        /// <summary>
        /// 取込中取消.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportCancelButtonClicked( object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancelling is handled only while the file-system sidebar is shown.
                if( CurrentSideBarItem == LrdCurrentSideBar.FileSystem )
                {
                    // Returns current treenode.
                    var item = Sidebinding.treeview.Tree.SelectedItem as TreeNode;
                    if( item == null )
                    {
                        return;
                    }

                    string treeURI = item.thisNode.GetURI();
                    // The running operation is found by the selected node's URI in oTask_copy;
                    // with none found there is nothing to cancel.
                    ILrdOperation oper = oTask_copy.FindLrdOperation( treeURI );
                    if( oper == null ) { return; }
                    Nullable< bool > result_cancel = new Nullable<bool>( false );
                    string operName = oper.GetOperationName();
                    // Only an operation named "Bulk Import" asks the user first. Any other
                    // operation is cancelled at once by setting result_cancel to true.
                    if( operName == "Bulk Import" )
                    {
                        //------------------------
                        // 取込中断
                        // Ask menu
                        //------------------------
                        result_cancel = LrdCreateMessagebox.createMessagebox( LrdCreateMessage.CancelBulkImport, null );
                    }
                    else
                    {
                        result_cancel = new Nullable<bool>( true );
                    }
                    
                    // Only an explicit true goes on; false or null from the dialog leaves the
                    // operation running.
                    if( result_cancel == true )
                    {
                        // Update uses LrdCancel flag, It doesn't close LrdProgress.
                        oper.SetObject( true );

                        // Cancel processing.
                        oper.Cancel();

                        // Hides the progress panel and shows the transfer settings again.
                        TransferProgressGrid.Visibility = Visibility.Hidden;
                        TransferGrid.Visibility = Visibility.Visible;

                        // Update cancel Import.
                        ImportCancelfromTask( item.thisNode, true );
                    }
                }
            }
            catch( System.NullReferenceException )
            {
                // Only these two exception types are caught here; others propagate to the caller.
                Debug.WriteLine( "異常キャッチ：ふぁいるばーガー" );
            }
            catch( System.ApplicationException )
            {
                Debug.WriteLine( "異常キャッチ：システム" );
            }
        }

        /// <summary>
        /// 取込中断(ProgressBar用)
        /// </summary>
        private void ImportCancelfromTask( ILrdMediaDeviceNode dev = null, bool bUnreg = true )
        {
            // With bUnreg false, only the loading marker is finished and the cache entry stays.
            if( bUnreg )
            {
                // Decrease running import task count.
                UnregisterImporting( dev );
            }

            LoadingMarker.Finish();
        }

        /// <summary>
        /// ImportのSelectedStatechanged時のみ有効になるスキップリスト.
        /// </summary>
        /// <remarks>
        /// 取込中に表示状態の変更が行われた場合に呼ばれた時のみ
        /// ここにイベントオブジェクトが登録される.
        /// </remarks>
        List<Tuple<int, ImageFile>> NonDisplayList = null;

        /// <summary>
        /// スキップリストを破棄する.
        /// </summary>
        void ClearDisplayImportedItem()
        {
            // Resetting the list makes IsDisplayImportedItem true again.
            NonDisplayList = null;
        }

        /// <summary>
        /// ImportのSelectedStatechanged中かどうか.
        /// </summary>
        bool IsDisplayImportedItem
        {
            get
            {
                // The property is true exactly when no skip list exists.
                if( NonDisplayList != null )
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Marks a transferred file as imported in the current photo list.
        /// </summary>
        /// <param name="arg1">Device uri, node name and file path.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        internal void ImportingCheck(object arg1, EventArgs e)
        {
            // The argument carries the device URI, the source node name and the file path, in that
            // order.
            var args = arg1 as Tuple<string, string, string>;

            // Gets the device uri hash.
            var deviceHash = args.Item1;
            var sourceNodeName = args.Item2;
            var sourceFilePath = args.Item3;

            // Find the running import of the device.
            var lst = GD[ LrdGlobalConst.WPF_IMPORTED_CACHE ] as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;
            // When no import is registered for the device, FirstOrDefault gives the default pair
            // and the method returns.
            var result = lst.FirstOrDefault( k => k.Key == deviceHash );

            if( result.Equals( default(KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>) ) )
            {
                return;
            }
            
            var importInfo = result.Value;
            if( ( lst == null ) && ( !importInfo.Item1 ) ){ return; }

            // The task receives its own copy of the entry's database through its state tuple, so it
            // queries the database registered for this import, not the one currently shown.
            shared_db dbCopy;
            // The Contains check and the copy share one lock with UnregisterImporting, so the copy
            // is taken only from an entry still in the cache. The finally block in the task
            // disposes this copy.
            lock( dblockobj )
            {
                if( !lst.Contains( result ) ) { return; }
                dbCopy = result.Value.Item5.shared_copy();
            }
            // The task runs on CheckTaskFactory and receives its values through the state tuple.
            // The method name is passed to TaskStart with it.
            GD.TaskStart(CheckTaskFactory.StartNew( (object argo ) =>
            {
                var p = argo as Tuple<string, string, string, shared_db>;

                var devHash = p.Item1;
                var nodeName = p.Item2;
                var filePath = p.Item3;

                try {
                // A null database ends the task; the finally block still disposes the copy.
                var dat = p.Item4.get;
                if( dat != null ) {
                    // Check thumbnail exists or not.
                    using( var creator = dat.GetAssetCriteriaCreator() )
                    using( var cri = creator.URI( filePath ) )
                    using( var ids = dat.GetAssetIDs( cri, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY ) )
                    {
                        // Looks the file up by URI among displayed assets. No match ends the task,
                        // and with several matches only the first ID is used.
                        if( ids.Count == 0 )
                        {
                            return;
                        }

                        // Get asset id.
                        var id = ids[ 0 ].id;

                        // Change Linq state during UI thread.
                        Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, (Action<ulong>)(( ulong arg ) =>
                        {
                            // BeginInvoke queues the action without waiting, so the finally block
                            // may dispose the database copy before this runs. The action uses only
                            // the asset ID.
                            try
                            {
                                // Different node content or not ?
                                if( ( string )ImportSourceText.Tag != nodeName ) { return; }
                                // Gets current photolist.
                                var pl = GetCurrentPhotoList();
                                if( pl == null ) {
                                    return;
                                }
                                // Find
                                var imgfile = pl.FindItem( arg );
                                // Update state of imported.
                                if( imgfile != null )
                                {
                                    // Unchecks the item and shows its already-imported marker.
                                    imgfile.checkItem = false;
                                    imgfile.AlreadyImport = Visibility.Visible;
                                }

                                if( imgfile == null ) { return; }
                                // Minus selected size.
                                importInfoParam.CalcSelectedItemAdd( -( ( long )imgfile.FileSizeDetail ) );

                            }
                            catch( NullReferenceException )
                            {
                                Debug.WriteLine( "異常キャッチ：ふぁいるばーガー" );
                            }
                        } ), id );
                    }
                }
                }
                finally {
                    // Runs on every path, including the early returns, so each task releases
                    // exactly the copy it was given.
                    p.Item4.Dispose();
                }
            }, new Tuple<string, string, string, shared_db>( deviceHash, sourceNodeName, sourceFilePath, dbCopy ) ), MethodBase.GetCurrentMethod().Name );
        }

        /// <summary>
        /// Occurs 'BulkImport' drag'n'drop continuous task.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void BulkImportButtonClicked(object sender, RoutedEventArgs e)
        {
            //-----------------------------------
            // get current selected device.
            //-----------------------------------
            if( Sidebinding.treeview == null )
            {
                // Bulk import needs a selected TreeNode that has a device node; otherwise nothing
                // starts.
                return;
            }

            var item = Sidebinding.treeview.Tree.SelectedItem;
            if( item == null )
            {
                return;
            }

            var treenode = item as TreeNode;
            if( treenode == null || treenode.thisNode == null )
            {
                return;
            }

            //--------------------------------------
            // Create parameter.
            //--------------------------------------
            // Create import setting data
            var tagSettingList = new List<LrdCreateTagControl>();
            var tagdata = new List<Tuple<LrdImportTag, ulong>>();

            // Tag collection matches ImportButtonClicked, so both imports apply the same tag
            // settings.
            VirtualTreeTools.FindVisualChild<LrdCreateTagControl>( TransferGrid, tagSettingList );
            foreach( var tagSetting in tagSettingList )
            {
                var data = tagSetting.GetTagSetting();
                tagdata.Add( new Tuple<LrdImportTag, ulong>( data.Item1, data.Item2 ) );
            }

            // The parameters have the same layout as the normal import. AddRefNode adds a
            // reference to the node before BulkImportAction receives it.
            var p = new Dictionary<LrdCopyParamType, object>();
            p.Add( LrdCopyParamType.Taglist, tagdata );
            p.Add( LrdCopyParamType.Node, treenode );

            // Treenodeの参照カウント追加
            treenode.AddRefNode();

            var cmd = new LrdMenuCommand();
            cmd.BulkImportAction( treenode, p );
        }

        /// <summary>
        /// 取込直接実行ボタンが押されたときの処理（普通の取込）
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RegisterButtonClicked(object sender, RoutedEventArgs e)
        {
            // Exceptions from any step are caught by the empty catch, and the handler ends without
            // a message.
            try
            {
                ulong totalSelectedSize = importInfoParam.GetSelectedItemSize();

                //---------------------------------------------------------
                // Check whether selected items exist.
                //---------------------------------------------------------
                if (totalSelectedSize == 0)
                {
                    LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ImportNoSelectWarning, null);
                    return;
                }

                //---------------------------------------------------------
                // File registration is possible?
                //---------------------------------------------------------
                TreeNode operateItem = null;
                object item = null;
                //---------------------------------------------------------
                // import items?
                //---------------------------------------------------------
                var linqState = ( LrdCurrentSideBar? )this.GD[ LrdGlobalConst.CurrentSideBar ];
                // Registration runs only from the file-system sidebar, and only when the selected
                // node reports that it can register files.
                if( linqState == LrdCurrentSideBar.FileSystem ) {
                    item = Sidebinding.treeview.Tree.SelectedItem;
                    if( item == null ) {
                        return;
                    }
                    operateItem = item as TreeNode;
                    if( operateItem == null ) {
                        return;
                    }
                    //----------------------------------------------
                    // Check whether device is ready for register ?
                    //----------------------------------------------
                    if( !operateItem.CanRegisterFiles() ) {
                        return;
                    }
                }
                else {
                    return;
                }

                // The marker starts only after every selection check has passed.
                LoadingMarker.Begin();

                //----------------------------------------------------
                // Create import setting data
                //----------------------------------------------------
                var tagSettingList = new List<LrdCreateTagControl>();
                var tagdata = new List<Tuple<LrdImportTag, ulong>>();

                VirtualTreeTools.FindVisualChild<LrdCreateTagControl>(TransferGrid, tagSettingList);
                foreach (var tagSetting in tagSettingList)
                {
                    var data = tagSetting.GetTagSetting();
                    tagdata.Add(new Tuple<LrdImportTag, ulong>(data.Item1, data.Item2));
                }

                //-----------------------------------------------------
                // Regist top node
                //-----------------------------------------------------
                var pl = GD.PL;

                //---------------------------------------------------------
                // Get checked asset IDs.
                //---------------------------------------------------------
                var assetIDs = new List<LrdAssetID>();
                using( var vector = new ILrdAssetIDVector() )
                {
                    // As in ImportButtonClicked, only checked items with a nonzero Guid are
                    // collected.
                    var targets = pl.Where( p => p.Guid != 0 );

                    foreach( var imgfile in targets )
                    {
                        if( imgfile.checkItem != null && ( ( bool )imgfile.checkItem ) == true ) //checked.
                        {
                            assetIDs.Add( imgfile.Guid );
                        }
                    }
                }

                if( Sidebinding.treeview == null ) {
                    return;
                }

                // The selection is read again after the tag and asset collection, and that node is
                // used for the command.
                item = Sidebinding.treeview.Tree.SelectedItem;
                if( item == null ) {
                    return;
                }

                operateItem = item as TreeNode;

                if( operateItem == null ) {
                    return;
                }

                // The IDs are wrapped in a vector so the current database can map them to file
                // URIs. When IsValidDB is false, nothing is queued.
                using (var vect = new ILrdAssetIDVector((System.Collections.ICollection)assetIDs))
                {
                    if (IsValidDB)
                    {
                        var assetURIs = GetCurrentDB().get.GetURIList(vect).ToArray();
                        {
                            //----------------------------------------------------
                            // Create param.
                            //----------------------------------------------------
                            var p = new Dictionary<LrdCopyParamType, object>();
                            p.Add(LrdCopyParamType.Taglist, tagdata);
                            p.Add(LrdCopyParamType.Node, operateItem);

                            // Create command.
                            LrddbRegisterFileCommand lrdCommand = new LrddbRegisterFileCommand(Properties.Resources.RES_v03_strRegister, p, null);
                            lrdCommand.UIBegin += ProgressbarStart;
                            lrdCommand.UIUpdate += UpdateLibrary2;
                            // The command is added to oTask together with the array of file URIs
                            // to register.
                            lrdCommand.UIEnd += ProgressbarEnd;

                            //------------------------------
                            // Regist task.
                            //------------------------------
                            oTask.addOperation(lrdCommand, assetURIs);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// キーイベントが無視されたときに,
        /// InputBindingに登録されたコマンドを使用する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal bool ProcessingKeyEvent( object sender, KeyEventArgs e )
        {
            // When the IME consumed the key, ImeProcessedKey holds the real key, so shortcuts
            // still match while the IME is active.
            var key = ( e.ImeProcessedKey != Key.None ) ? e.ImeProcessedKey : e.Key;
            foreach( var item in InputBindings )
            {
                var kb = item as KeyBinding;
                // The modifiers must equal the current ones exactly; for example, a binding for
                // Ctrl does not match Ctrl+Shift.
                if( kb != null && kb.Key == key && kb.Modifiers == Keyboard.Modifiers )
                {
                    if( kb.Command != null && kb.Command.CanExecute( sender ) )
                    {
                        // CanExecute receives the sender, while Execute receives a tuple of the
                        // sender and the key event.
                        kb.Command.Execute( new Tuple<object, KeyEventArgs>( sender, e ) );
                    }
                    // A matching binding marks the key as handled even when its command cannot
                    // execute.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks submenus before setting the item's own text, so a whole menu tree is cleared or
        /// filled in one call.
        /// </summary>
        internal void SetInputGestureText( MenuItem menuItem, bool bClear )
        {
            if( menuItem == null ) {
                return;
            }

            foreach( var item in menuItem.Items ) {
                var tmp = item as MenuItem;
                if( tmp != null ) {
                    SetInputGestureText( tmp, bClear );
                }
            }

            if( bClear ) {
                menuItem.InputGestureText = string.Empty;
                return;
            }

            // Gesture text comes from the first table entry whose command is the menu item's
            // command.
            var t = KeyBindingTable.FirstOrDefault( p => p.command == menuItem.Command );

            menuItem.InputGestureText = LrdGUIHelper.MakeShortcutKeyString( t.key, t.modifiers );
        }

        internal void UpdateInputGestureText( bool bClear )
        {
            {
                var vect = new List<MenuItem>();

                // Gathers the MenuItem descendants of FileMenu, and each one is handed to the
                // recursive setter.
                VirtualTreeTools.FindVisualChild<MenuItem>( FileMenu, vect );

                if( vect != null )
                {
                    foreach( var mc in vect )
                    {
                        SetInputGestureText( mc, bClear );
                    }
                }
            }
        }

        /// <summary>
        /// Initializes Menu for CommandBinding etc.
        /// </summary>
        internal void InitializeInputBindings(bool bClear )
        {
            // The scheduler is captured from the current synchronization context, so this must run
            // on the UI thread; without a context the call throws.
            ui_task = TaskScheduler.FromCurrentSynchronizationContext();

            if ( bClear )
            {
                // With bClear false, the bindings are added to the existing ones.
                InputBindings.Clear();
            }

            foreach (var kbi in KeyBindingTable)
            {
                // Table entries without a command or with Key.None get no binding.
                if (kbi.command != null && kbi.key != Key.None)
                {
                    var kb = new KeyBinding(kbi.command, kbi.key, kbi.modifiers);
                    InputBindings.Add(kb);
                }
            }
        }

        private void InitializeMenu()
        {
            // The toolbar state is a string, and only "true" checks the matching menu item;
            // nothing here unchecks one.
            if (ToolbarSidebar.IsChecked == "true")
            {
                MenuSidebar.IsChecked = true;
            }
            if (ToolbarPreview.IsChecked == "true")
            {
                MenuPreview.IsChecked = true;
            }
            if (ToolbarProperty.IsChecked == "true")
            {
                MenuProperty.IsChecked = true;
            }

            // menu show display.
            {
                // The display options are read from the generic page dialog stored in the global
                // data.
                var genDlg = GD[ LrdGlobalConst.GenericPage ] as GenericPageDlg;
                if( genDlg.bNonDisplay )
                {
                    MenuDisplay.IsChecked = true;
                }

                if( genDlg.bOnlyNonDisplay )
                {
                    MenuOnlyDisplay.IsChecked = true;
                }
            }

            // Command bindings come first, then the input bindings are rebuilt from a clear list,
            // and the gesture text is set last from the same table.
            InitializeCommandBinding();
            InitializeInputBindings(true);

            // Gesture text is filled from the binding table in clamshell (desktop) mode and
            // cleared otherwise, in tablet mode, as the context menus do.
            UpdateInputGestureText(!IsClamshellMode());
        }
    }
}
