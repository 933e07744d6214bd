/*
 * Runs one queued register-and-copy job against a media device node. The constructor keeps a
 * parameter dictionary. Do reads that dictionary for tags, a rating, an album, a recursion flag,
 * source paths and the target node, then builds a register command, configures it and executes it
 * with this object as progress listener. Cancel and the end of Do both take lockObj around the
 * transfer command field tcmd. Cancel cancels tcmd when one exists and sets bCancel, which Do
 * checks before and after building the command. While the command runs, OnProgressChanged relays
 * progress to the UI events, and Do's finally block reports the outcome and disposes the command,
 * sources and tags.
 */
using Days.ClientApplication;
using static Days.JalveRio.FolderTreeViewModel;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Days.QueuedCommand
{
    /// <summary>
    /// DBへ登録とその文字列を渡してコピーするキューコマンドクラス
    /// </summary>
    public class LrddbRegisterAndCopyStringUseCommand : ILrdMediaDeviceCommandProgressListener, ILrdOperation, ILrdOperationCopyHandler
    {
        /// <summary>
        /// 進捗が更新される毎に発生する。
        /// </summary>
        public event UIUpdateHandler UIUpdate;

        /// <summary>
        /// 実行開始前に発生する。
        /// </summary>
        public event UIBeginHandler UIBegin;

        /// <summary>
        /// 実行終了後に発生する
        /// </summary>
        public event UIEndHander UIEnd;

        /// <summary>
        /// Raised from OnProgressChanged with the target node's display name rather than the
        /// operation name.
        /// </summary>
        public event UIEndHander UIUpdate2;
        /// <summary>
        /// Raised from OnProgressChanged for each report where current equals total, carrying the
        /// node URI and node name.
        /// </summary>
        public event UIUpdateHandler2 UIUpdateForCheck;

        /// <summary>
        /// Shared global data; Do takes the content DB and the optional thumbnail manager from it.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Transfer command built in Do; Cancel reads it under lockObj, and Do disposes it under
        /// lockObj and then sets it back to null.
        /// </summary>
        private ILrdMediaDeviceTransferCommand tcmd;
        private string stored_path = String.Empty;
        private string opeName = String.Empty;
        /// <summary>
        /// Expected to be a Dictionary&lt;LrdCopyParamType, object&gt;; any other value leaves Do
        /// without a target node, so it returns before building a command.
        /// </summary>
        private object UserInfo;
        private ILrdContentDB db;
        private object lockObj = new object();
        /// <summary>
        /// Set only by Cancel and never reset here, so after a cancel any later Do call skips
        /// execution and shows the cancel notice.
        /// </summary>
        private bool bCancel = false;
        private TreeNode node;
        private string nodeName = String.Empty;
        /// <summary>
        /// Set by SetObject; when non-null at the end of Do, a delete-total-indicator flag is added
        /// to the parameter dictionary.
        /// </summary>
        private object tag;
        /// <summary>
        /// Filled from the Node entry in Do and passed to UIUpdateForCheck once progress completes.
        /// </summary>
        private string deviceURI = string.Empty;
        /// <summary>
        /// Display name of the target node, read in Do and sent through UIUpdate2; empty until Do
        /// reads the Node entry.
        /// </summary>
        private String sDisplayName = String.Empty;
        /// <summary>
        /// Set only in the constructor, from the display name of the device's root node.
        /// </summary>
        private string deviceName = string.Empty;
        private string formatName = string.Empty;

        /// <summary>
        /// <para>LrddbRegisterAndCopyStringUseCommandクラスのコンストラクタです。</para>
        /// <para>任意のオペレーションの名前を記述したStringと、処理実行時に参照される情報のobjectを受け取ります。</para>
        /// </summary>
        public LrddbRegisterAndCopyStringUseCommand(string str, object info = null)
        {
            this.opeName = str;
            this.UserInfo = info;

            this.db = GD.DB;
            // Any exception while resolving the device name is swallowed, leaving deviceName
            // empty.
            try
            {
                if (UserInfo is Dictionary<LrdCopyParamType, object> dic)
                {
                    if (dic.ContainsKey(LrdCopyParamType.Node))
                    {
                        TreeNode thetreenode = dic[LrdCopyParamType.Node] as TreeNode;
                        ILrdMediaDevice targetdevice = thetreenode.device;

                        if (targetdevice != null)
                        {
                            // The root node is disposed as soon as its display name has been read.
                            using (var targetrootnode = targetdevice.GetRootNode())
                            {
                                this.deviceName = targetrootnode.GetDisplayName();
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// <para>このオペレーションが示すファイル名のパスを返します。</para>
        /// <para>解決できない場合はnullを返却します。</para>
        /// </summary>
        public string GetOperationPath()
        {
            // Returns the URI of the node stored under the Node key, or null when UserInfo is not
            // that dictionary or has no Node entry.
            Dictionary<LrdCopyParamType, object> dic = UserInfo as Dictionary<LrdCopyParamType, object>;
            if (dic != null && dic.ContainsKey(LrdCopyParamType.Node))
            {
                var node = dic[LrdCopyParamType.Node] as TreeNode;
                return node.thisNode.GetURI();
            }
            return null;
        }

        /// <summary>
        /// <para>このオペレーションがユーザーによるキャンセルが指示されているかどうかを調べます。</para>
        /// <para>trueは指示あり、falseは指示なしです。</para>
        /// </summary>
        public bool IsCancel()
        {
            return bCancel;
        }

        /// <summary>
        /// <para>処理させる任意のオブジェクトをDoメソッドの直前に設定することが出来ます。</para>
        /// <para>ただし、毎回初期値(null)に戻りますのでDoメソッド内で利用して下さい。</para>
        /// </summary>
        public void SetObject(object obj)
        {
            tag = obj;
        }

        /// <summary>
        /// <para>SetObjectで設定したオブジェクトを戻します。</para>
        /// <para>なければnullが戻ります。</para>
        /// </summary>
        public object GetObject()
        {
            return tag;
        }

        /// <summary>
        /// <para>LrdOperationTaskForQueueクラスのDoメソッドです。</para>
        /// <para>アプリケーション側で指定した任意のオペレーションがここに引数として渡され、処理を行います。</para>
        /// </summary>
        public void Do(object arg)
        {
            // Only kept in a field; the node that is actually registered comes from the Node entry
            // in UserInfo, not from arg.
            this.node = arg as TreeNode;
            // Holds Execute's result; the finally block shows the finish notice only when this is
            // true and no cancel was requested.
            bool b = false;
            bool bNodeOption = false;
            // Created before the try so the finally block can dispose it on every exit path.
            ILrdTagIDVector tags = new ILrdTagIDVector();
            ILrdMediaAssetVector sources = null;
            try
            {
                // Skipped when already cancelled, but UIEnd is still raised in the finally block.
                if (UIBegin != null && !bCancel)
                {
                    UIBegin(UserInfo);
                }

                ILrdMediaDeviceNode targetnode = null;
                #region 引数取得 / ノード取得
                ILrdStringVector dstpath = null;
                try
                {
                    Int32 defaultrating = 0;
                    LrdAlbumID album = null;
                    bool issmart = false;
                    Dictionary<LrdCopyParamType, object> dic = UserInfo as Dictionary<LrdCopyParamType, object>;
                    if (dic != null)
                    {
                        // Each key is handled on its own. Taglist and Favorite both write
                        // defaultrating, so whichever of those entries the loop reaches last sets
                        // the rating.
                        foreach (var data in dic)
                        {
                            switch (data.Key)
                            {
                                // A Files entry switches to the local-directly register command,
                                // with path-based sources as the target instead of the node.
                                case LrdCopyParamType.Files:
                                    dstpath = data.Value as ILrdStringVector;
                                    issmart = true;
                                    break;
                                case LrdCopyParamType.Taglist:
                                    // Pairs of kind and value; zero values are skipped. Example:
                                    // (Tags,5), (Favorites,3), (Tags,0) gives the tag set {5} and
                                    // rating 3.
                                    List<Tuple<LrdImportTag, ulong>> attrlist = data.Value as List<Tuple<LrdImportTag, ulong>>;
                                    if (attrlist == null)
                                        continue;
                                    foreach (var elem in attrlist)
                                    {
                                        if (elem.Item2 == 0)
                                            continue;
                                        if (elem.Item1 == LrdImportTag.Tags)
                                        {
                                            tags.Add(new LrdTagID(elem.Item2));
                                        }
                                        else if (elem.Item1 == LrdImportTag.Favorites)
                                        {
                                            defaultrating = (int)elem.Item2;
                                        }
                                    }
                                    continue;
                                case LrdCopyParamType.Favorite:
                                    // The favourite's count replaces any rating set so far.
                                    FavoriteItem fav = data.Value as FavoriteItem;
                                    if (fav != null)
                                    {
                                        defaultrating = fav.count;
                                    }
                                    continue;
                                case LrdCopyParamType.Catalog:
                                    // A null album means SetAlbum is not called later.
                                    album = data.Value as LrdAlbumID;
                                    if (album == null)
                                    {
                                        continue;
                                    }
                                    continue;
                                case LrdCopyParamType.Recursive:
                                    // Unboxed directly; a Recursive value that is not a bool
                                    // throws InvalidCastException, which none of the catch clauses
                                    // in Do handle.
                                    bNodeOption = (bool)data.Value;
                                    continue;
                                // The only place targetnode is set, so without a usable Node entry
                                // Do returns before creating any command.
                                case LrdCopyParamType.Node:
                                    object val = null;
                                    // Reads again the same entry the loop is already visiting.
                                    dic.TryGetValue(LrdCopyParamType.Node, out val);
                                    if (val != null)
                                    {
                                        TreeNode treenode = val as TreeNode;
                                        if (treenode != null)
                                        {
                                            this.nodeName = treenode.thisNode.GetDisplayName();
                                            this.formatName = treenode.thisNode.GetFormatName();
                                            this.deviceURI = treenode.thisNode.GetURI();
                                            targetnode = treenode.thisNode;
                                            this.sDisplayName = targetnode.GetDisplayName();
                                        }
                                    }
                                    break;
                                default:
                                    continue;
                            }
                        }
                    }

                    // Leaving here still runs both finally blocks: UIEnd fires, and the cancel
                    // notice appears when bCancel is set.
                    if (bCancel || targetnode == null)
                        return;
                    #endregion
                    // Holding lockObj while tcmd is created and configured makes Cancel wait until
                    // the command is fully set up.
                    lock (lockObj)
                    {
                        try
                        {
                            // Files input uses the LocalDirectly source; otherwise the
                            // RemoteDirectly source is used for the node.
                            using (ILrdMediaDeviceCommand cmd =
                                issmart
                                ? targetnode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register,
                                        LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_LocalDirectly)
                                : targetnode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register,
                                            LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_RemoteDirectly))
                            {
                                // Returns with tcmd still null, so b stays false and no finish
                                // notice is shown.
                                if (cmd == null)
                                    return;

                                ILrdThumbnailManager thumbnailMgr = null;
                                // The thumbnail manager is optional; null is passed to the setter
                                // when none is registered.
                                if (GD[LrdGlobalConst.ThumbmailManager] != null)
                                {
                                    thumbnailMgr = (ILrdThumbnailManager)GD[LrdGlobalConst.ThumbmailManager];
                                }

                                tcmd = DaysCore.QueryTransferCommandInterface(cmd);

                                // The first setter receives the DB, thumbnail manager, album,
                                // import-log names and, for node copies, the recursion flag. A
                                // second setter below carries only the metadata.
                                using (var regsetter = tcmd.GetRegisterInfoSetter())
                                {
                                    regsetter.SetContentDB(GD.DB);
                                    regsetter.SetThumbnailManager(thumbnailMgr);

                                    if (album != null)
                                        regsetter.SetAlbum(album);

                                    // 必要な情報をセットしておく
                                    regsetter.SetImportLogProperty(this.nodeName, this.formatName);

                                    /// コピー元かコピー先かを設定する（スマートフォルダ登録はtrue,コピー時はfalse)
                                    if (!issmart)
                                        regsetter.SetNodeOption(bNodeOption);
                                }

                                // The rating and tags gathered above travel as asset metadata; the
                                // rating is 0 when no Taglist or Favorite entry gave one.
                                using (LrdAssetRegistrarMetadata udata = new LrdAssetRegistrarMetadata())
                                using (var setter = tcmd.GetRegisterInfoSetter())
                                {
                                    udata.rating = defaultrating;
                                    udata.tags = tags;
                                    setter.SetAssetMetadata(udata);
                                }

                                if (issmart)
                                {
                                    // Kept in a local variable so the finally block can dispose
                                    // each asset and then the vector.
                                    sources = LrdMediaSourceResolver.CreateSource(dstpath);
                                    tcmd.SetTarget(sources);
                                }
                                else
                                {
                                    // A one-element vector holding the target node, disposed as
                                    // soon as it has been set as the target.
                                    using (ILrdMediaDeviceNodeVector nodes = new ILrdMediaDeviceNodeVector())
                                    {
                                        nodes.Add(targetnode);
                                        tcmd.SetTarget(nodes);
                                    }
                                }
                            }
                        }
                        #region 例外処理
                        catch (NullReferenceException) { return; }
                        catch (ILrdCoreException) { return; }
                        #endregion
                    }
                    // Checked again after the lock is released, so a cancel that arrived during
                    // setup stops the job before Execute.
                    if (bCancel)
                        return;

                    // Start notice, shown only when the command was built and no cancel is
                    // pending.
                    ShowBallon.show(LrdBallonMessage.StartCopy, nodeName);

                    // Execute receives this object as listener, so progress reaches
                    // OnProgressChanged while it runs; the result is kept in b.
                    b = tcmd.Execute(this);
                }
                #region 例外処理
                catch (ILrdCoreException) { }
                #endregion
                finally
                {
                    // Disposes the Files vector taken from UserInfo, whether or not the command
                    // ran.
                    if (dstpath != null) dstpath.Dispose();
                }

            }
            #region 例外処理
            catch (ILrdCoreException) { }
            #endregion
            finally
            {
                // Adds the flag only when SetObject left a non-null object.
                if (tag != null)
                {
                    Dictionary<LrdCopyParamType, object> dicParam = UserInfo as Dictionary<LrdCopyParamType, object>;
                    if (dicParam != null)
                    {
                        if (dicParam != null)
                        {
                            dicParam.Add(LrdCopyParamType.LRD_COPY_PARAM_TYPE_DELATE_TOTAL_INDICATOR, true);
                        }
                    }
                }

                // Raised on every way out of Do, including the early returns.
                if (UIEnd != null)
                {
                    UIEnd(UserInfo);
                }
                // A cancel takes priority over a successful Execute when choosing which notice to
                // show.
                if (bCancel)
                {
                    ShowBallon.show(LrdBallonMessage.CancelCopy, nodeName);
                }
                else if (b)
                {
                    // The result map is read from tcmd before tcmd is disposed below.
                    ILrdRegisterResultsMap map = tcmd.GetRegisterResult();
                    UInt64 totalSourcesCount = 0;
                    if (map != null)
                    {
                        // totalSourcesCount counts every asset in the result map,
                        // storedSourcesCount only those with REGISTER_SUCCESS; with 10 entries of
                        // which 7 succeeded the end notice gets (nodeName, 3, 10): the failed and
                        // the total count, as ShowBallon's FinichCopy reads them.
                        totalSourcesCount = (UInt64)map.Count<KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>>();
                    }

                    UInt64 storedSourcesCount = 0;
                    if (map != null)
                    {
                        foreach (var item in map)
                        {
                            // Only the success status counts as stored; every other status counts
                            // toward the failed number.
                            var resultStatus = item.Value.GetResultStatus();
                            if (resultStatus == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultSuccess)
                            {
                                storedSourcesCount++;
                            }
                        }
                    }
                    Tuple<string, UInt64, UInt64> param = new Tuple<string, UInt64, UInt64>(nodeName, totalSourcesCount - storedSourcesCount, totalSourcesCount);
                    ShowBallon.show(LrdBallonMessage.FinichCopy, param);
                }

                // Disposed under the lock Cancel takes. The ref flag in Monitor.Enter makes Exit
                // run only if the lock was actually acquired.
                bool bLock2 = false;
                try
                {
                    Monitor.Enter(lockObj, ref bLock2);

                    if (tcmd != null)
                    {
                        tcmd.Dispose();
                    }
                }
                finally
                {
                    if (bLock2) Monitor.Exit(lockObj);
                }

                // Cleared so a later Cancel call skips tcmd.Cancel.
                tcmd = null;
                // Each asset in the source vector is disposed before the vector itself.
                if(sources!= null)
                {
                    foreach (var item in sources)
                    {
                        item.Dispose();
                    }
                    sources.Dispose();
                }
                if(tags != null)
                    tags.Dispose();
            }
        }

        /// <summary>
        /// <para>実行中のオペレーションをキャンセルするように指示します。</para>
        /// <para>ユーザーが独自にUI等でキャンセルを指示した時にアプリケーションから呼出して下さい。</para>
        /// </summary>
        public void Cancel()
        {
            // Can be called from another thread while Do runs. If Do has not built the command
            // yet, setting bCancel makes Do skip execution at its next check.
            bool bLock = false;
            try
            {
                Monitor.Enter(lockObj, ref bLock);
                if (tcmd != null)
                {
                    // Stops a command that is already built or executing; Do then shows the cancel
                    // notice instead of the finish notice.
                    tcmd.Cancel();
                }
                bCancel = true;
            }
            finally
            {
                if (bLock) Monitor.Exit(lockObj);
            }
        }

        /// <summary>
        /// <para>このオペレーションで利用するオペレーション名を設定します。</para>
        /// <para>ただし、キューコマンドの場合Doメソッドの直前に実行されるため、Doメソッド内での処理となります。</para>
        /// <para>Doメソッド内でSetOperaionNameを利用する場合は注意して下さい。</para>
        /// </summary>
        public void SetOperaionName(string str)
        {
            // This name becomes the progress label for every phase except the transfer phase.
            opeName = str;
        }

        /// <summary>
        /// <para>オペレーション名を戻します。</para>
        /// <para>Doメソッドの直前に設定されるため、Doメソッド内で実行中に取得する場合は注意して下さい。</para>
        /// </summary>
        public string GetOperationName()
        {
            return opeName;
        }

        /// <summary>
        /// <para>進捗が更新される毎に発生するコールバックメソッドです。適宜、必要な処理を記述してください。</para>
        /// <para>ここはCoreが呼び出したスレッドで実行するので、基本的に重い処理は記述しない方が良いです。</para>
        /// </summary>
        public override void OnProgressChanged(
            LrdMediaDeviceCommandProgressType type, UInt32 current, UInt32 total, UInt32 remainig_time, String msg)
        {
            // Runs on the thread the core calls from; a NullReferenceException here is swallowed
            // so progress reporting does not stop the command.
            try
            {
                string opeNameWithPhase = String.Empty;
                // The transfer phase is labelled with the copy resource string; every other phase
                // uses opeName.
                if(type == LrdMediaDeviceCommandProgressType.kLrdMediaDeviceCommandProgress_Transfer) // コピー受付局面
                {
                    opeNameWithPhase = Resources.RES_strCopy;
                }
                else
                {
                    opeNameWithPhase = opeName;
                }
                if (UIUpdate != null)
                {
                    UIUpdate(new Tuple<string, UInt32, UInt32>(opeNameWithPhase, current, total));
                }

                if (UIUpdate2 != null)
                {
                    // Carries sDisplayName, which Do sets from the Node entry before executing.
                    UIUpdate2(new Tuple<string, UInt32, UInt32>(sDisplayName, current, total));
                }

                // Also true for a 0-of-0 report, and it can fire more than once if several phases
                // reach their total, for example 40 of 40.
                if (current == total)
                {
                    if (UIUpdateForCheck != null && deviceURI != null)
                    {
                        UIUpdateForCheck(new Tuple<String, string, string>(deviceURI, nodeName, ""));
                    }
                }
            }
            #region 例外処理
            catch (NullReferenceException) { }
            #endregion
        }
    }
}
