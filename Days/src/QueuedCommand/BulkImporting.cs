/*
 * Runs a bulk import from a media device node as a queued operation and reports progress, results
 * and cancellation through UI events and balloon messages. The constructor and Do both read
 * UserInfo as a dictionary keyed by LrdCopyParamType. Its Node entry gives the device tree node
 * whose names and hash label the job, and its Taglist entry gives tag IDs and a rating for the
 * imported assets. Do builds and configures the core transfer command under lockObj and executes
 * it with this object as progress listener. Its finally block raises UIEnd, shows a cancel or
 * completion balloon and disposes the command, while Cancel shares lockObj and sets bCancel.
 */
using System;
using System.Collections.Generic;
using Days.ClientApplication;
using Days.LrdConstant;
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.Properties;
using System.Windows;

namespace Days.QueuedCommand
{
    public class BulkImporting : ILrdMediaDeviceCommandProgressListener, ILrdOperation
    {
        // UIを更新する時に反応させるイベント
        public event UIUpdateHandler UIUpdate;
        // 開始時
        public event UIBeginHandler UIBegin;
        // 終了時
        public event UIEndHander UIEnd;
        // UIを更新する時に反応させるイベント
        public event UIEndHander UIUpdate2;
        //合意と不合意の判定のためのデータをやり取りするイベント
        public event UIUpdateHandler2 UIUpdateForCheck;

        LrdGlobalData GD = LrdGlobalData.GetInstance();

        ILrdMediaDeviceTransferCommand tcmd = null;
        object UserInfo = null;

        ILrdContentDB db = null;

        //ジョブキャンセル要求
        bool bCancel = false;

        // コマンドの保存先
        string stored_path = string.Empty;

        string opeName = string.Empty;

        /// <summary>
        /// Hash code of the Node entry's device node, set in Do; OnProgressChanged raises the
        /// completion check only when it is nonzero, so it stays silent until a Node entry has been
        /// read.
        /// </summary>
        int deviceHash = 0;

        // レーベル
        string nodeName = string.Empty;
        /// <summary>
        /// Display name of the device's root node, filled by the constructor when the Node entry
        /// carries a device.
        /// </summary>
        string deviceName = string.Empty;
        string formatName = string.Empty;
        /// <summary>
        /// Display name of the node Do imports from; it labels the UIUpdate2 progress tuple.
        /// </summary>
        string sDisplayName = string.Empty;

        // simple lock 用
        private object lockObj = new object();

        /// <summary>
        /// Tree node passed as Do's argument; its device node becomes the single transfer target,
        /// while the names and the command come from the Node entry in UserInfo.
        /// </summary>
        JalveRio.FolderTreeViewModel.TreeNode node = null;

        private object tag = null;
        public BulkImporting(string str, object info = null)
        {
            this.opeName = str;
            this.UserInfo = info;
            db = GD.DB;

            // Any exception while reading the device name is swallowed, so construction succeeds
            // and deviceName stays empty.
            try
            {
                Dictionary<LrdCopyParamType, object> dic = UserInfo as Dictionary<LrdCopyParamType, object>;
                if (dic != null && dic.ContainsKey(LrdCopyParamType.Node) == true)
                {
                    JalveRio.FolderTreeViewModel.TreeNode devicenode = dic[LrdCopyParamType.Node] as JalveRio.FolderTreeViewModel.TreeNode;
                    ILrdMediaDevice device = devicenode.device;
                    if (device != null)
                    {
                        using (ILrdMediaDeviceNode dnode = device.GetRootNode())
                        {
                            deviceName = dnode.GetDisplayName();
                        }
                    }
                }
            }
            catch
            {
            }
        }


        #region ILrdOperation メンバ

        /// <summary>
        /// Returns the URI of the Node entry's device node, or null when UserInfo is not such a
        /// dictionary or has no Node key.
        /// </summary>
        public string GetOperationPath()
        {
            Dictionary<LrdCopyParamType, object> dic = UserInfo as Dictionary<LrdCopyParamType, object>;
            if (dic != null && dic.ContainsKey(LrdCopyParamType.Node) == true)
            {
                JalveRio.FolderTreeViewModel.TreeNode TaskNode = dic[LrdCopyParamType.Node] as JalveRio.FolderTreeViewModel.TreeNode;
                return TaskNode.thisNode.GetURI();
            }
            return null;
        }

        public bool IsCancel()
        {
            return this.bCancel;
        }
        #endregion

        #region ILrdOperation メンバ


        public void SetObject(object obj)
        {
            this.tag = obj;
        }

        public object GetObject()
        {
            return this.tag;
        }

        public void Do(object arg)
        {
            node = arg as JalveRio.FolderTreeViewModel.TreeNode;
            bool resExe = false;
            // Collects the tag IDs from the Taglist entry; it is handed to the metadata that is
            // registered with the imported assets.
            ILrdTagIDVector vector = new ILrdTagIDVector();
            try
            {
                // UIBegin is skipped when a cancel came before Do started, but the finally block
                // still raises UIEnd.
                if (this.UIBegin != null && !this.bCancel)
                {
                    this.UIBegin(this.UserInfo, null);
                }
                {
                    ILrdMediaDeviceNode DevRootNode = null;
                    Int32 rating = 0;
                    try
                    {
                        Dictionary<LrdCopyParamType, object> dic = UserInfo as Dictionary<LrdCopyParamType, object>;
                        if (dic != null)
                        {
                            foreach (KeyValuePair<LrdCopyParamType, object> pair in dic)
                            {
                                switch (pair.Key)
                                {
                                    case LrdCopyParamType.Node:
                                        {

                                            object TaskNode = null;
                                            // Looks up the same value as pair.Value by key; a
                                            // value of another type leaves the node fields unset.
                                            dic.TryGetValue(LrdCopyParamType.Node, out TaskNode);
                                            if (TaskNode != null)
                                            {
                                                JalveRio.FolderTreeViewModel.TreeNode thisnode = TaskNode as JalveRio.FolderTreeViewModel.TreeNode;
                                                if (thisnode != null)
                                                {
                                                    nodeName = thisnode.thisNode.GetDisplayName();
                                                    formatName = thisnode.thisNode.GetFormatName();
                                                    deviceHash = thisnode.thisNode.GetHashCode();
                                                    DevRootNode = thisnode.thisNode;
                                                    sDisplayName = DevRootNode.GetDisplayName();
                                                }
                                            }

                                        }
                                        break;
                                    case LrdCopyParamType.Taglist:
                                        {

                                            List<Tuple<LrdImportTag, ulong>> listimportTag = pair.Value as List<Tuple<LrdImportTag, ulong>>;
                                            if(listimportTag != null)
                                            {
                                                foreach (Tuple<LrdImportTag, ulong> item in listimportTag)
                                                {
                                                    // Zero values are ignored. Each nonzero Tags value
                                                    // becomes a tag ID, and the last nonzero Favorites
                                                    // value becomes the rating; for example (Tags,5),
                                                    // (Favorites,3), (Tags,0) gives one tag 5 and rating
                                                    // 3.
                                                    if (item.Item2 != 0)
                                                    {
                                                        if (item.Item1 == LrdImportTag.Tags)
                                                        {
                                                            vector.Add(new LrdTagID((ulong)item.Item2));
                                                        }
                                                        else if (item.Item1 == LrdImportTag.Favorites)
                                                        {
                                                            rating = (Int32)item.Item2;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                }

                            }
                        }

                        // Without a usable Node entry there is no device node to ask for a
                        // command, so Do returns; the finally block still raises UIEnd and shows a
                        // balloon.
                        if (bCancel || DevRootNode == null)
                        {
                            return;
                        }
                        // Setup runs under lockObj, so a concurrent Cancel waits until tcmd is
                        // fully configured. Execute runs outside the lock, so Cancel can reach the
                        // command while it runs.
                        lock (lockObj)
                        {
                            using (ILrdMediaDeviceCommand _cmd = DevRootNode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_BulkImport, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_Internal))
                            {
                                // A node without a bulk-import command ends Do with tcmd still
                                // null, and the finally block then skips disposal.
                                if (_cmd == null)
                                {
                                    return;
                                }

                                // The thumbnail manager is passed only when the global entry
                                // exists; otherwise the setter receives null.
                                ILrdThumbnailManager thm = null;
                                if (GD[LrdGlobalConst.ThumbmailManager] != null)
                                {
                                    thm = (ILrdThumbnailManager)GD[LrdGlobalConst.ThumbmailManager];
                                }
                                tcmd = DaysCore.QueryTransferCommandInterface(_cmd);
                                using (ILrdMediaDeviceCommandRegisterInfoSetter _setter = tcmd.GetRegisterInfoSetter())
                                {
                                    _setter.SetContentDB(GD.DB);
                                    _setter.SetThumbnailManager(thm);
                                    // The import log is labelled with the node's display name and
                                    // format name.
                                    _setter.SetImportLogProperty(nodeName, formatName);
                                }
                            }
                            using (LrdAssetRegistrarMetadata metadata = new LrdAssetRegistrarMetadata())
                            {
                                // A second setter registers the rating and tags collected above as
                                // asset metadata.
                                using (ILrdMediaDeviceCommandRegisterInfoSetter _setter = tcmd.GetRegisterInfoSetter())
                                {
                                    metadata.rating = rating;
                                    metadata.tags = vector;
                                    _setter.SetAssetMetadata(metadata);
                                }
                            }
                            using (ILrdMediaDeviceNodeVector vec = new ILrdMediaDeviceNodeVector())
                            {
                                vec.Add(node.thisNode);
                                tcmd.SetTarget(vec);
                            }
                            using (ILrdMediaDeviceBulkImportCommand bcmd = DaysCore.QueryBulkImportCommandInterface(tcmd))
                            {
                                if (bcmd != null)
                                {
                                    // The verification choice is read from the import page stored
                                    // in global data, and it is applied only when the transfer
                                    // command also exposes the bulk-import interface.
                                    bool bVerifyData = ((ImportPageDlg)GD[LrdGlobalConst.ImportPage]).bVerifyData;
                                    bcmd.SetVerification(bVerifyData);
                                }
                            }
                        }

                        // キャンセル判定
                        if (bCancel)
                        {
                            return;
                        }

                        //ここでバルクインポートの実行開始を吹き出し表示
                        ShowBallon.show(LrdBallonMessage.BulkImport, nodeName);

                        // During execution, progress comes back through OnProgressChanged, and the
                        // returned flag decides whether the completion balloon is shown.
                        resExe = tcmd.Execute(this);
                    }
                    catch (ILrdCoreException ce)
                    {
                        // Core errors from setup or execution are posted to the application's
                        // dispatcher, so the message box is built on the UI thread and Do does not
                        // wait for it. Its text joins the node name and the exception message with
                        // a comma.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorBulkImport, nodeName + "," + ce.Message);
                        }));
                    }
                }
            }
            catch (ILrdCoreException )
            {
            }
            finally
            {
                // Whenever a tag object has been set (the user cancelled the import), ERROR_COPY is
                // set, whatever the result. The entry is overwritten if the key is already present,
                // for example when the same UserInfo is run twice.
                if (this.tag != null)
                {
                    Dictionary<LrdCopyParamType, object> dic = UserInfo as Dictionary<LrdCopyParamType, object>;
                    if (dic != null)
                    {
                        dic[LrdCopyParamType.ERROR_COPY] = true;
                    }
                }
                if (this.UIEnd != null)
                {
                    // UIEnd receives UserInfo, so handlers can read the ERROR_COPY entry written
                    // just above.
                    this.UIEnd(this.UserInfo, null);
                }
                // After a cancel, the cancel balloon is shown whatever Execute returned, and no
                // result counts are computed.
                if (this.bCancel)
                {
                    //吹き出しキャンセル
                    ShowBallon.show(LrdBallonMessage.CancelBulkImport, nodeName);
                }
                else
                {
                    if (resExe)
                    {
                        //吹き出し完了
                        //完了時のメッセージは成功した件数/読み込んだ件数
                        ILrdRegisterResultsMap ResultMap = tcmd.GetRegisterResult();
                        // This is the total asset count. Only REGISTERED_NEW counts as a success,
                        // so assets that were skipped or already existed count as not imported;
                        // for example, 8 new out of 10 read shows 8 imported and 2 not.
                        ulong NumToReg = ResultMap != null ? (UInt64)ResultMap.Count : 0;
                        ulong NumRegSuc = 0;
                        if(ResultMap != null)
                        {
                            foreach (KeyValuePair<ILrdMediaAsset, ILrdRegisterResult> pair in ResultMap)
                            {
                                ILrdRegisterResult.LrdRegisterResultStatus _status = pair.Value.GetResultStatus();
                                if (_status == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultSuccess)
                                {
                                    NumRegSuc++;
                                }
                            }
                        }

                        // The tuple holds the node name, the number of results that were not a
                        // success, and the total; 10 results with 8 successes give (name, 2, 10).
                        Tuple<string, ulong, ulong> msg = new Tuple<string, ulong, ulong>(nodeName, NumToReg - NumRegSuc, NumToReg);
                        ShowBallon.show(LrdBallonMessage.FinishImport, msg);
                    }
                }
                // Disposal happens under lockObj so that it cannot overlap a Cancel call on the
                // same command. Clearing tcmd afterwards means a later Cancel only sets the flag.
                lock (lockObj)
                {
                    if (tcmd != null)
                    {
                        tcmd.Dispose();
                    }
                }
                tcmd = null;
            }
        }

        public void Cancel()
        {
            // When no command exists yet, Cancel only sets bCancel, which Do checks before setup,
            // after setup, and in its finally block.
            lock (lockObj)
            {
                if (tcmd != null)
                {
                    tcmd.Cancel();
                }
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
        #endregion

        #region ILrdMediaCommandProgressListener メンバ

        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg)
        {
            try
            {
                string str = string.Empty;
                // Transfer progress is labelled with the bulk-import string, and every other
                // progress type with the verification string.
                if (type == LrdMediaDeviceCommandProgressType.kLrdMediaDeviceCommandProgress_Transfer)
                {
                    str = Days.Properties.Resources.RES_v03_strBulkImport;
                }
                else
                {
                    str = Days.Properties.Resources.RES_v04_strVerifingData;
                }

                if (this.UIUpdate != null)
                {
                    this.UIUpdate(new Tuple<string, uint, uint>(str, current, total), null);
                }

                if (this.UIUpdate2 != null)
                {
                    UIUpdate2(new Tuple<string, uint, uint>(sDisplayName, current, total), null);
                }

                // The check event fires once progress reaches its total, for example 10 of 10, and
                // also for 0 of 0. It carries the device hash, the node name and an empty string.
                if (current == total && UIUpdateForCheck != null && deviceHash != 0)
                {
                    UIUpdateForCheck(new Tuple<int, string, string>(deviceHash, nodeName, ""), null);
                }
            }
            catch(NullReferenceException)
            {

            }
            
        }

        #endregion
    }
}
