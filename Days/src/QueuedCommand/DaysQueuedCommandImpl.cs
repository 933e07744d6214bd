/*
 * Registers media into a content database as queued operations, in two forms that share one shape:
 * raise UIBegin, show a start balloon, build and run a core register command, report a summary
 * balloon, then raise UIEnd. LrddbRegisterNode registers a media device node, a list of device
 * nodes, or an existing tree node through the node's Register command, and forwards its progress.
 * LrddbRegisterFile resolves file or folder paths into media assets and runs a register executor,
 * then puts the succeeded IDs in an album or the favorites. Both read options from a parameter map
 * passed as UserInfo and may write results back into it. Cancel may run on another thread, so
 * lockObj guards the creation, cancelling and disposal of the running command.
 */
using Days.LrdGlobalDataName;
using Days.JalveRio;
using Days.LrdImageItem;
using Days.ClientApplication;
using Days.LrdConstant;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.IO;
using System.Windows.Shell;

namespace Days.QueuedCommand
{
    /// <summary>
    /// Registers device nodes through the node's own Register command; it listens for the command's
    /// progress and turns it into UIUpdate events.
    /// </summary>
    public class LrddbRegisterNode : ILrdMediaDeviceCommandProgressListener, ILrdOperation
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private UIUpdateHandler UIUpdateEvent;
        private UIBeginHandler UIBeginEvent;
        private UIEndHander UIEndEvent;
        /// <summary>
        /// Register command interface, set under lockObj while Do runs and disposed and cleared in
        /// Do's finally, so Cancel only reaches it while it is alive.
        /// </summary>
        private ILrdMediaDeviceRegisterCommand rcmd;
        /// <summary>
        /// Expected to be a Dictionary&lt;LrdCopyParamType, object&gt; of options; Do reads it and
        /// may add the Node entry to it.
        /// </summary>
        private object UserInfo;
        private ILrdContentDB db;
        /// <summary>
        /// Set by Cancel; Do checks it before and after taking the lock and again when picking the
        /// final balloon.
        /// </summary>
        private bool bCancel;
        private FolderTreeViewModel.TreeNode node;
        private string opeName = string.Empty;
        /// <summary>
        /// Non-null only when Do was given a list; every element becomes a register target and is
        /// disposed by Do when it finishes.
        /// </summary>
        private List<ILrdMediaDeviceNode> dnode_list;
        private object lockObj = new object();
        private string sDisplayName = string.Empty;
        private object tag = new object();

        /// <summary>
        /// Uses the global DB when no database is given.
        /// </summary>
        public LrddbRegisterNode(string str = null, object info = null, ILrdContentDB _db = null)
        {
            opeName = str;
            UserInfo = info;
            db = _db != null ? _db : GD.DB;
        }

        #region ILrdOperation Members

        /// <summary>
        /// Returns the URI of the tree node stored under Node in the parameter map, an empty string
        /// if that node has no device node, and null if there is no map or no Node entry.
        /// </summary>
        public string GetOperationPath()
        {
            Dictionary<LrdCopyParamType, object> _para = UserInfo as Dictionary<LrdCopyParamType, object>;
            if (_para != null)
            {
                if (_para.ContainsKey(LrdCopyParamType.Node))
                {
                    FolderTreeViewModel.TreeNode _node = _para[LrdCopyParamType.Node] as FolderTreeViewModel.TreeNode;
                    if (_node.thisNode == null)
                        return string.Empty;
                    return _node.thisNode.GetURI();
                }
            }
            else
                return null;
            return null;
        }

        public bool IsCancel()
        { return bCancel; }

        public void SetObject(object obj)
        { tag = obj; }

        public object GetObject()
        { return tag; }
        /// <summary>
        /// Accepts a TreeNode, a List&lt;ILrdMediaDeviceNode&gt; or a single ILrdMediaDeviceNode;
        /// for the last two a new TreeNode is built to supply the command. Returns taken before the
        /// outer try skip the finally, so no UIEnd event and no balloon follow an empty list.
        /// </summary>
        public void Do(object arg)
        {
            node = arg as FolderTreeViewModel.TreeNode;
            if (node == null)
            {
                dnode_list = arg as List<ILrdMediaDeviceNode>;    
                
                node = new FolderTreeViewModel.TreeNode();
                if (dnode_list == null)
                    node.TreeNodeNewSet(arg as ILrdMediaDeviceNode);
                else
                {
                    if (dnode_list.Count == 0)
                        return;
                    // Only the first list element seeds the tree node that issues the command; all
                    // elements are still added as targets further down.
                    node.TreeNodeNewSet(dnode_list[0]);
                }
                if (node == null)
                    return;

                Dictionary<LrdCopyParamType, object> param = UserInfo as Dictionary<LrdCopyParamType, object>;
                // Records the built node under Node so GetOperationPath can report its URI;
                // Dictionary.Add needs the key to be absent.
                param.Add(LrdCopyParamType.Node, node);
            }

            // A cancel issued before Do starts suppresses UIBegin, but UIEnd is still raised from
            // the finally.
            if (UIBeginEvent != null && !bCancel)
                UIBeginEvent(UserInfo, null);

            ShowBallon.show(LrdBallonMessage.StartRegister);

            bool bRet = false;
            try
            {
                try
                {
                    sDisplayName = node.thisNode.GetDisplayName();
                    ILrdThumbnailManager tmgr = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;

                    bool bNodeOption = false;
                    Dictionary<LrdCopyParamType, object> _dic = UserInfo as Dictionary<LrdCopyParamType, object>;
                    LrdAlbumID album_id = null;
                    int favorite_count = 0;

                    // Only NodeOption (or Recursive), FavoriteItem and AlbumID are read from the parameter map
                    // here. Every other key is ignored.
                    if (_dic != null)
                        foreach (KeyValuePair<LrdCopyParamType, object> _pair in _dic)
                        {
                            // The Recursive and NodeOption values are cast straight to bool; if
                            // both keys are present, the later one in enumeration order wins.
                            switch (_pair.Key)
                            {
                                case LrdCopyParamType.Recursive:
                                case LrdCopyParamType.NodeOption:
                                    bNodeOption = (bool)_pair.Value;
                                    break;
                                case LrdCopyParamType.Favorite:
                                    FavoriteItem _fitem = _pair.Value as FavoriteItem;
                                    // The favorite count is passed on as the asset rating, so 0 is
                                    // used when no Favorite entry exists.
                                    favorite_count = _fitem.count;
                                    break;
                                case LrdCopyParamType.Catalog:
                                    album_id = _pair.Value as LrdAlbumID;
                                    break;
                                default:
                                    break;
                            }
                        }
                    using (ILrdMediaDeviceNodeVector dnv = new ILrdMediaDeviceNodeVector())
                    {
                        try
                        {
                            if (dnode_list == null)
                                dnv.Add(node.thisNode);
                            else
                                dnode_list.ForEach((p) => 
                                {
                                    dnv.Add(p);
                                });
                            // Returning here still runs both finally blocks; with bRet false the
                            // result is the CancelRegister balloon and UIEnd.
                            if (bCancel || dnv.Count == 0)
                                return;

                            // Cancel takes the same lock, so the second bCancel check stops a
                            // cancel that came in after the first check from being followed by
                            // command creation.
                            lock (lockObj)
                            {
                                if (bCancel)
                                    return;

                                using (ILrdMediaDeviceCommand cmd = node.thisNode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_UI))
                                {
                                    if (cmd == null)
                                        return;
                                    // rcmd is assigned inside the lock so Cancel sees either null
                                    // or a command already obtained.
                                    rcmd = DaysCore.QueryRegisterCommandInterface(cmd);
                                    using (ILrdMediaDeviceCommandRegisterInfoSetter infoSetter = rcmd.GetRegisterInfoSetter())
                                    {
                                        using (LrdAssetRegistrarMetadata metadata = new LrdAssetRegistrarMetadata())
                                        {
                                            // All register settings are applied through the setter
                                            // before SetTarget; the setter and metadata are
                                            // disposed once applied.
                                            infoSetter.SetContentDB(db);
                                            infoSetter.SetThumbnailManager(tmgr);

                                            if (album_id != null)
                                                infoSetter.SetAlbum(album_id);
                                            metadata.rating = favorite_count;
                                            infoSetter.SetAssetMetadata(metadata);

                                            infoSetter.SetNodeOption(bNodeOption);
                                        }
                                    }
                                    rcmd.SetTarget(dnv);
                                }
                            }
                            // Executed outside the lock so Cancel can take lockObj and call
                            // rcmd.Cancel while the command runs; progress arrives through
                            // OnProgressChanged because this object is passed as listener.
                            bRet = rcmd.Execute(this);
                        }
                        catch (NullReferenceException)
                        {
                        }
                        catch (ILrdCoreException)
                        {
                        }
                        finally
                        {
                            // Disposes the caller's list elements whether or not the command ran;
                            // a single node passed directly is not disposed here.
                            if (dnode_list != null)
                                dnode_list.ForEach((p) =>
                                {
                                    p.Dispose();
                                });
                        }
                    }
                }
                catch (ILrdCoreException)
                {
                }
            }
            finally
            {
                // Picks the balloon: cancelled gives CancelRegister, a failed or skipped run gives
                // CancelRegister too, and a successful run tallies the result map.
                if (bCancel)
                {
                    ShowBallon.show(LrdBallonMessage.CancelRegister);
                }
                else if (bRet)
                {
                    using (ILrdRegisterResultsMap map = rcmd.GetRegisterResult())
                    {
                        ulong success_count = 0;
                        ulong error_count = 0;
                        // Example: 3 successes and 1 error gives FinishRegister with 3; 0
                        // successes and 2 errors gives CannotRegister; an empty or null map gives
                        // FinishRegister with 0. Entries with other statuses are not counted.
                        if (map != null)
                            foreach (KeyValuePair<ILrdMediaAsset, ILrdRegisterResult> val in map)
                            {
                                try
                                {
                                    ILrdRegisterResult.LrdRegisterResultStatus status = val.Value.GetResultStatus();
                                    if (status == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultError)
                                        ++error_count;
                                    else if (status == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultSuccess)
                                        ++success_count;
                                }
                                catch (NullReferenceException)
                                {
                                }
                            }
                        if (success_count == 0 && error_count > 0)
                            ShowBallon.show(LrdBallonMessage.CannotRegister);
                        else
                            ShowBallon.show(LrdBallonMessage.FinishRegister, success_count);
                    }
                }
                else
                    ShowBallon.show(LrdBallonMessage.CancelRegister);

                if (UIEndEvent != null)
                    UIEndEvent(UserInfo, null);

                // Disposed under the lock so a concurrent Cancel never calls Cancel on a disposed
                // command.
                lock (lockObj)
                {
                    if (rcmd != null)
                    {
                        rcmd.Dispose();
                        rcmd = null;
                    }
                }
                // SubRefNode runs on every path that reached the try, including a node built from
                // device nodes inside Do.
                if (node != null)
                    node.SubRefNode();
            }
        }

        /// <summary>
        /// Cancels the running command if one exists, then sets the flag; both happen under lockObj
        /// so Do's checks and disposal see a consistent state.
        /// </summary>
        public void Cancel()
        {
            lock (lockObj)
            {
                if (rcmd != null)
                    rcmd.Cancel();

                bCancel = true;
            }
        }

        public void SetOperaionName(string str)
        {
            opeName = str;
        }

        public string GetOperationName()
        {
            return opeName;
        }

        /// <summary>
        /// The events are backed by plain delegate fields that Do and OnProgressChanged invoke
        /// directly.
        /// </summary>
        public event UIUpdateHandler UIUpdate
        {
            add { UIUpdateEvent = (UIUpdateHandler)Delegate.Combine(UIUpdateEvent, value); }
            remove { UIUpdateEvent = (UIUpdateHandler)Delegate.Remove(UIUpdateEvent, value); }
        }

        public event UIBeginHandler UIBegin
        {
            add { UIBeginEvent = (UIBeginHandler)Delegate.Combine(UIBeginEvent, value); }
            remove { UIBeginEvent = (UIBeginHandler)Delegate.Remove(UIBeginEvent, value); }
        }

        public event UIEndHander UIEnd
        {
            add { UIEndEvent = (UIEndHander)Delegate.Combine(UIEndEvent, value); }
            remove { UIEndEvent = (UIEndHander)Delegate.Remove(UIEndEvent, value); }
        }

        /// <summary>
        /// Only the operation name, current and total are forwarded, as a Tuple&lt;string, uint,
        /// uint&gt;; the type, remaining time and message are dropped.
        /// </summary>
        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg)
        {
            try
            {
                if (UIUpdateEvent != null)
                    UIUpdateEvent(new Tuple<string, uint, uint>(this.opeName, current, total), null);
            }
            catch (NullReferenceException)
            {
            }
        }

        #endregion
    }

    /// <summary>
    /// Registers files or folder contents through a register executor; it receives progress through
    /// Update and passes the executor on to UIUpdate handlers.
    /// </summary>
    public class LrddbRegisterFile : ILrdRegisterNotifier, ILrdOperation
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        private UIUpdateHandler UIUpdateEvent;
        private UIBeginHandler UIBeginEvent;
        private UIEndHander UIEndEvent;
        /// <summary>
        /// Executor created under lockObj in Do and disposed in Do's finally; Cancel and Update
        /// reach it through the lock.
        /// </summary>
        private ILrdRegisterExecutor exe;
        private object UserInfo;
        private ILrdContentDB db;
        private bool bCancel;
        private string opeName = string.Empty;
        private object lockObj = new object();
        private object tag = new object();

        /// <summary>
        /// Unlike LrddbRegisterNode, an operation name must be given; the database falls back to
        /// the global DB.
        /// </summary>
        public LrddbRegisterFile(string str, object info = null, ILrdContentDB indb = null)
        {
            opeName = str;
            UserInfo = info;
            db = indb != null ? indb : GD.DB;
        }

        #region ILrdOperation Members

        /// <summary>
        /// File registration reports no operation path.
        /// </summary>
        public string GetOperationPath()
        {
            return null;
        }

        public bool IsCancel()
        { return bCancel; }
        public void SetObject(object obj)
        { tag = obj; }

        public object GetObject()
        { return tag; }

        /// <summary>
        /// Raises UIBegin even when already cancelled. Paths come from arg when it is a string[];
        /// otherwise the FilePath entry of the parameter map is used.
        /// </summary>
        public void Do(object arg)
        {
            if (UIBeginEvent != null)
                UIBeginEvent(UserInfo, null);

            string[] file_list = arg as string[];
            string[] dir_list = null;

            ShowBallon.show(LrdBallonMessage.StartRegister);
            ILrdRegisterExecuteResult result = null;
            // Collects every resolved asset; the finally disposes each element and then the vector
            // itself.
            ILrdMediaAssetVector _av = new ILrdMediaAssetVector();
            try
            {
                int favorites_count = 0;
                LrdAlbumID tgt_albumid = null;
                Dictionary<LrdCopyParamType, object> _dic = UserInfo as Dictionary<LrdCopyParamType, object>;
                if (_dic != null)
                    foreach (KeyValuePair<LrdCopyParamType, object> _pair in _dic)
                    {
                        // Inside the foreach, continue moves to the next entry just as break does;
                        // only Favorite, Catalog and FilePath have an effect.
                        switch (_pair.Key)
                        {
                            case LrdCopyParamType.Favorite:
                                FavoriteItem _fitem = _pair.Value as FavoriteItem;
                                if (_fitem != null)
                                    favorites_count = _fitem.count;
                                break;
                            case LrdCopyParamType.Catalog:
                                tgt_albumid = _pair.Value as LrdAlbumID;
                                if (tgt_albumid == null)
                                    continue;
                                break;
                            case LrdCopyParamType.FilePath:
                                dir_list = _pair.Value as string[];
                                continue;
                            case LrdCopyParamType.Files:
                                continue;
                            default:
                                continue;
                        }
                    }
                ILrdThumbnailManager tmgr = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;
                if (file_list != null)
                {
                    // Each path is resolved on its own, and any exception skips just that path;
                    // bCancel is checked after each one, and returning jumps to the finally.
                    foreach (string str in file_list)
                    {
                        try
                        {
                            using (ILrdMediaAsset av = LrdMediaSourceResolver.CreateSource(str))
                            {
                                if (av == null) //予防
                                    continue;
                                _av.Add(av);
                            }
                        }
                        catch {
                        }
                        if (bCancel)
                            return;
                    }
                }
                else if (dir_list != null)
                {
                    foreach (string str in dir_list)
                    {
                        try
                        {
                            // File.GetAttributes throws for a missing path, which the catch turns
                            // into skipping that path.
                            string url = DaysCore.ConvertFilePathToURI(str);
                            System.IO.FileAttributes attr = System.IO.File.GetAttributes(str);
                            // A directory expands through CreateSources into zero or more assets;
                            // any other path becomes a single asset through CreateSource.
                            if ((attr & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
                            {
                                using (ILrdMediaAssetVector vs = LrdMediaSourceResolver.CreateSources(url))
                                {
                                    if (vs.Count == 0)
                                        continue;
                                    foreach (ILrdMediaAsset val in vs)
                                    {
                                        _av.Add(val);
                                    }
                                }
                            }
                            else
                            {
                                using (ILrdMediaAsset av = LrdMediaSourceResolver.CreateSource(url, true))
                                {
                                    if (av == null)
                                        continue;
                                    _av.Add(av);
                                }
                            }
                        }
                        catch
                        {
                        }
                        if (bCancel)
                            return;
                    }
                }
                // The executor and its progress updater are set under the lock so Cancel can reach
                // the executor as soon as it exists.
                lock (lockObj)
                {
                    exe = DaysCore.GetRegisterExecutor(db, _av, tmgr);
                    exe.SetProgressUpdater(this);
                }
                // A cancel that came during setup stops here before Execute, so result stays null.
                if (bCancel)
                    return;
                // Execute runs outside the lock, so Cancel and Update can take lockObj while it
                // runs.
                result = exe.Execute();
                ILrdAssetIDVector idv = result.GetAssetIDs(ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_SUCCEEDED);
                using (idv)
                {
                    // Succeeded IDs go to the target album when Catalog was given, otherwise to
                    // favorites when the count is nonzero; never to both.
                    if (idv.Count != 0)
                    {
                        if (tgt_albumid != null)
                        {
                            using (ILrdAssetAlbum album = db.GetAlbum(tgt_albumid))
                            {
                                album.AddAssets(idv);
                            }
                        }
                        else if (favorites_count != 0)
                        {
                            db.AddFavoriteAsset(idv, favorites_count);
                        }
                    }
                }
            }
            catch (ILrdCoreException) {
            }
            finally
            {
                // Cleanup runs on every exit, including early returns on cancel and caught core
                // exceptions.
                lock (lockObj)
                {
                    if(exe != null)
                        exe.Dispose();
                }
                foreach (ILrdMediaAsset p in _av)
                {
                    p.Dispose();
                }
                if (_av != null)
                    _av.Dispose();
                _av = null;

                // Without a cancel, a null result, from an exception or an early return, shows no
                // balloon at all.
                if (bCancel)
                    ShowBallon.show(LrdBallonMessage.CancelRegister);
                else if (result != null)
                {
                    // Writes results back into the parameter map: the first failed ID under
                    // MediaId and all duplicated IDs under DuplicateArray, so the caller can read
                    // them after UIEnd.
                    Dictionary<LrdCopyParamType, object> _dic = UserInfo as Dictionary<LrdCopyParamType, object>;
                    ulong success=result.GetNumberOfRegisteredFiles();
                    ILrdAssetIDVector failed_ids = result.GetAssetIDs(ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_FAILED);
                    if (failed_ids.Count > 0)
                    {
                        if(_dic != null)
                            _dic.Add(LrdCopyParamType.MediaId, failed_ids[0]);
                    }
                    if (_dic != null)
                    {
                        ILrdAssetIDVector dup_ids = result.GetAssetIDs(ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_DUPLICATED);
                        if (dup_ids != null && dup_ids.Count > 0)
                        {
                            _dic.Add(LrdCopyParamType.DuplicateArray, dup_ids);
                        }
                    }
                    // Example: 5 files with 3 registered and 2 duplicates gives FinishRegister
                    // with 3; 0 registered and 0 failed gives AlreadyExistRegister; 0 registered
                    // with failures gives CannotRegister.
                    if (success == 0 && failed_ids.Count > 0)                
                        ShowBallon.show(LrdBallonMessage.CannotRegister);
                    else if(success ==0 && failed_ids.Count == 0)
                        ShowBallon.show(LrdBallonMessage.AlreadyExistRegister);
                    else
                    {
                        ShowBallon.show(LrdBallonMessage.FinishRegister, result.GetNumberOfRegisteredFiles());
                    }
                }
                if (result != null)
                    result.Dispose();
                if (UIEndEvent != null)
                    UIEndEvent(UserInfo, null);
                // exe is cleared only after UIEnd is raised.
                exe = null;
            }
        }

        /// <summary>
        /// Cancels the executor if one exists and sets the flag, under the same lock used to create
        /// and dispose it.
        /// </summary>
        public void Cancel()
        {
            lock (lockObj)
            {
                if (exe != null)
                    exe.Cancel();
                bCancel = true;
            }
        }

        public void SetOperaionName(string str)
        {
            opeName = str;
        }

        public string GetOperationName()
        {
            return opeName;
        }

        public event UIUpdateHandler UIUpdate
        {
            add { UIUpdateEvent = (UIUpdateHandler)Delegate.Combine(UIUpdateEvent, value); }
            remove { UIUpdateEvent = (UIUpdateHandler)Delegate.Remove(UIUpdateEvent, value); }
        }

        public event UIBeginHandler UIBegin
        {
            add { UIBeginEvent = (UIBeginHandler)Delegate.Combine(UIBeginEvent, value); }
            remove { UIBeginEvent = (UIBeginHandler)Delegate.Remove(UIBeginEvent, value); }
        }

        public event UIEndHander UIEnd
        {
            add { UIEndEvent = (UIEndHander)Delegate.Combine(UIEndEvent, value); }
            remove { UIEndEvent = (UIEndHander)Delegate.Remove(UIEndEvent, value); }
        }

        /// <summary>
        /// Called by the executor this object was given as progress updater; it passes the executor
        /// itself in a Tuple&lt;string, ILrdRegisterExecutor&gt;, and runs under lockObj so it does
        /// not overlap Cancel or the executor's creation and disposal.
        /// </summary>
        public override void Update()
        {
            lock (lockObj)
            {
                if (UIUpdateEvent != null)
                    UIUpdateEvent(new Tuple<string, ILrdRegisterExecutor>(this.opeName, exe), null);
            }
        }

        #endregion
    }
}
