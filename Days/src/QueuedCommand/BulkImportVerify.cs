/*
 * Runs one import-log verification as a queued operation and reports it through three UI events.
 * Do raises UIBegin with the user info and an empty UIUpdate, then takes the import-log ID from
 * the user-info dictionary. It creates a verify command from the core and executes it with this
 * object as progress listener. The verification result, or a core exception, goes to UIEnd. Cancel
 * may be called while Do runs: both share lockObj, and Cancel sets bCancel, which Do checks before
 * creating the command and after executing it.
 */
using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using System.Collections.Generic;

namespace Days.QueuedCommand
{
    public class BulkImportVerify : ILrdMediaCommandProgressListener, ILrdOperation
    {
        // UIを更新する時に反応させるイベント
        public event UIUpdateHandler UIUpdate;
        // 開始時
        public event UIBeginHandler UIBegin;
        // 終了時
        public event UIEndHander UIEnd;

        /// <summary>
        /// Global data singleton; its DB supplies the content database at construction and again
        /// when the verify command is given the import-log ID.
        /// </summary>
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Set in Do under lockObj and read by Cancel under the same lock; Do's finally block
        /// disposes it.
        /// </summary>
        ILrdMediaImportLogVerifyCommand vcmd = null;
        object UserInfo = null;

        ILrdContentDB db = null;

        //ジョブキャンセル要求
        bool bCancel = false;

        string opeName = string.Empty;

        // simple lock 用
        private object lockObj = new object();
        /// <summary>
        /// Filled in Do from the ImportLogID entry; it stays null if the dictionary lacks that key
        /// or holds another type, and is then passed to SetImportLogID as it is.
        /// </summary>
        LrdImportLogID id;
        private object tag = new object();
        bool resExe = false;
        public BulkImportVerify(string str, object info = null)
        {
            this.opeName = str;
            this.UserInfo = info;
            db = GD.DB;
        }


        #region ILrdOperation メンバ

        public string GetOperationPath()
        {
            // Verification has no path to report, so every instance returns null.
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
            if (this.UIBegin != null)
            {
                this.UIBegin(this.UserInfo, null);
            }
            if(this.UIUpdate != null)
            {
                this.UIUpdate(null, null);
            }
            try
            {
                Dictionary<LrdCopyParamType, object> dic = UserInfo as Dictionary<LrdCopyParamType, object>;
                if (dic != null)
                {
                    foreach (KeyValuePair<LrdCopyParamType, object> pair in dic)
                    {
                        switch (pair.Key)
                        {
                            case LrdCopyParamType.ImportLogID:
                                id = pair.Value as LrdImportLogID;
                                break;
                        }

                    }
                }


                // A cancel requested before the command exists ends Do here without UIEnd; the
                // finally block runs with vcmd still null.
                if (bCancel)
                {
                    return;
                }
                using (ILrdMediaCommand cmd = DaysCore.CreateMediaCommand(LrdMediaCommandID.kLrdMediaImportLogVerifyCommandID))
                {
                    // Assigned under the lock so Cancel either sees no verify command yet or sees
                    // a ready one, which it cancels while it runs.
                    lock (lockObj)
                    {
                        vcmd = DaysCore.QueryImportLogVerifyCommandInterface(cmd);
                        vcmd.SetImportLogID(GD.DB, id);
                    }
                    // When the command reports it cannot execute, Execute is skipped, and the
                    // result below is still fetched unless the job was cancelled.
                    if (vcmd.CanExecute())
                    {
                        resExe = vcmd.Execute(this);
                    }
                }
                // キャンセル判定
                if (bCancel)
                {
                    return;
                }
                // UIEnd is raised on a run that was not cancelled, with the result, or with the
                // core's error below. The result is disposed once the handlers return, so they
                // must not keep it.
                using (ILrdImportLogVerifyResult res = vcmd.GetVerifyImportLogResult())
                {
                    if (this.UIEnd != null)
                    {
                        this.UIEnd(res, null);
                    }
                }
            }
            catch (ILrdCoreException ex)
            {
                // The open box is told of the failure, so it stops waiting and shows it.
                if (this.UIEnd != null)
                {
                    this.UIEnd(ex, null);
                }
            }
            finally
            {
                if (vcmd != null)
                {
                    // Runs on every path, including both early returns after a cancel, so the
                    // verify command is released once Do has created it.
                    vcmd.Dispose();
                }
            }
        }

        public void Cancel()
        {
            // Taking the lock means a Cancel during setup waits until vcmd is configured; before
            // Do creates the command, only the flag is set.
            lock (lockObj)
            {
                if (vcmd != null)
                {
                    vcmd.Cancel();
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
    }
}
