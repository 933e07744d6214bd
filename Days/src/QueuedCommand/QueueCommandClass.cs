/*
 * Runs three kinds of queued background jobs and reports on them through UIBegin, UIUpdate and
 * UIEnd events. One job copies a set of assets into a folder and shows a floating status window.
 * One refreshes a device subtree. One opens a player on a device for a URI. Each Do runs its work
 * synchronously on the calling thread and keeps its executer or command in a field guarded by
 * lockObj, so Cancel from another thread can cancel and clear it. Disposal happens in finally
 * blocks, and window changes are posted through the application dispatcher.
 */
using Days.ClientApplication;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Properties;
using Days.QueuedCommand;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

using System.Windows.Threading;


namespace Days.QueuedCommand
{
    /// <summary>
    /// Copies assets into stored_path through a core copy executer and mirrors its progress
    /// callbacks (Update, CopyFinished) into a status window; SetStoreFolder is meant to be called
    /// before Do, otherwise the path stays empty.
    /// </summary>
    public class GarsavelFileCopyClass : ILrdCopyNotifier, Days.ILrdOperation {
        /// <summary>
        /// Only makes the window visible; placing and showing it on screen happens later in
        /// GetSetStatusWindow.
        /// </summary>
        public void Open() {
            if (null != status) {
                status.Visibility = Visibility.Visible;
            }
        }

        #region IGarsavelOperation interface region

        #region event
        public event Days.ClientApplication.UIUpdateHandler UIUpdate;
        public event Days.ClientApplication.UIBeginHandler UIBegin;
        public event Days.ClientApplication.UIEndHander UIEnd;
        #endregion

        // global data mananger
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Destination folder handed to the copy executer and shown in every balloon message.
        /// </summary>
        string stored_path = string.Empty;
        string opeName = string.Empty;
        /// <summary>
        /// Guards exe, which Do, Cancel and the progress path read and clear from different
        /// threads.
        /// </summary>
        object lockObj = new object();
        /// <summary>
        /// Opaque caller object, used only by SetObject and GetObject.
        /// </summary>
        object tag = new object();

        /// <summary>
        /// One status window is built per command, and its Cancel button is wired to UserCancel.
        /// </summary>
        public GarsavelFileCopyClass(string str,ILrdContentDB _db, object info = null)
        {
            this.opeName = str;
            this.UserInfo = info;
            this.db = _db;

            // status window 열기
            this.status = new LrdStatusControl();

            // status window 초기 설정
            this.status.UpThumbanil.Width = 120;
            // 120 x 67.5 is a 16:9 box, the same ratio as the thumbnails requested in
            // GetSetStatusWindow.
            this.status.UpThumbanil.Height = 67.5;


            this.status.TitleDesc = Resources.RES_strCopy;

            this.status.CancelClicked += UserCancel;            
        }
        public void SetStoreFolder(string path) { this.stored_path = path; }

        public string GetOperationPath() { return null; }

        public bool IsCancel() { return bCancel; }

        public void SetObject(object obj) { this.tag = obj; }

        public object GetObject() { return this.tag; }

        string name = string.Empty;
        /// <summary>
        /// Accepts either LrdAssetID[] or ulong[] ids. An empty array returns before UIBegin, so it
        /// raises no events and shows no balloon.
        /// </summary>
        public void Do(object arg) {
            LrdAssetID[] arr = arg as LrdAssetID[];
            if (null == arr) {
                ulong[] ids = arg as ulong[];
                arr = ids.Select(p => new LrdAssetID(p)).ToArray();
            }            
            int cnt = arr.Count();
            if (cnt == 0) return;
            if (null != this.UIBegin) {
                UIBegin(this.UserInfo, null);
            }

            ShowBallon.show(LrdBallonMessage.StartCopy, stored_path);
            ILrdCopyExecuteResult xx = null;
            // Holds one media per asset in input order; GetSetStatusWindow indexes it by the
            // executer's processed-file count, so the two orders must match.
            this.vec = new ILrdMediaVector();
            try {
                ILrdThumbnailManager tm = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;

                foreach (LrdAssetID id in arr) {
                    ILrdAsset asset = GD.DB.GetAsset(id);
                    ILrdMedia media = DaysCore.CreateMedia(asset, tm);
                    vec.Add(media);
                }
                exe = DaysCore.GetMediaCopyExecuter(vec, this.stored_path) as ILrdCopyExecuter;
                // From here on the executer may call Update and CopyFinished on this object.
                exe.SetProgressUpdater(this);
                // 취소
                if (bCancel) return;
                // Blocks until the copy ends; xx carries the failed and total counts for the
                // finish balloon.
                xx = exe.Execute();
                
                // The window must be closed on the UI thread, so the close is posted and Do does
                // not wait for it.
                Application.Current.Dispatcher.BeginInvoke(new Action(()=> {
                    this.status.Close();
                    
                }));
                
                // copy 끝난 것을 notify
                if( null != this.UIEnd) {  UIEnd(xx, null);  }
            }
            catch (ILrdCoreException)
            {
                // A failed copy closes the status window and ends the job; below, every file is reported failed.
                Application.Current.Dispatcher.BeginInvoke(new Action(this.CloseStatus));
                if( null != this.UIEnd) {  UIEnd(null, null);  }
            }
            finally {
                
                // dispose
                if(null != this.vec) {
                    // Each media is disposed before the vector that holds it.
                    foreach(ILrdMedia media in this.vec) { media.Dispose(); }
                    this.vec.Dispose();
                }
                // The executer is disposed and nulled under the lock so a concurrent progress tick
                // or Cancel sees null rather than a disposed object.
                lock (this.lockObj) {
                    if (null != this.exe) {
                        this.exe.Dispose();
                        this.exe = null;
                    }

                }
                // Cancel takes priority, then the real result counts; with no result and 5 assets
                // the tuple is (stored_path, 5, 5).
                if (bCancel) {
                    ShowBallon.show(LrdBallonMessage.CancelCopy, stored_path);
                }
                else if (null != xx) {
                    ShowBallon.show(LrdBallonMessage.FinichCopy, new Tuple<string, ulong, ulong>(this.stored_path, xx.GetNumberOfFailedFile(), xx.GetNumberOfFile())); }
                else {
                    ShowBallon.show(LrdBallonMessage.FinichCopy, new Tuple<string, ulong, ulong>(this.stored_path, (ulong)cnt, (ulong)cnt)); }
                if( null != xx) { xx.Dispose(); }
                // Disposes the ids, including those built from ulong input.
                if (null != arr) { foreach (LrdAssetID each in arr) { each.Dispose(); } }
            }
        }
        /// <summary>
        /// Runs on each progress tick; it snapshots the processed count and current file name under
        /// the lock, picks a thumbnail, then posts the window update. It is async void, so Update
        /// does not wait for it.
        /// </summary>
        async private void GetSetStatusWindow()
        {
            int i = 0;
            lock(this.lockObj) {
                if (null != this.exe) {
                    i = (int)this.exe.GetNumberOfProcessedFile();
                    // name is a field shared across ticks; its value is passed into the posted
                    // lambda as an argument.
                    name = this.exe.GetCurrentCopiedFileName();
                }
                else { return; }
            }

            // 미디어가 없으면 hide
            if (vec.Count <= i) {
                 await Application.Current.Dispatcher.BeginInvoke(new Action(this.CloseStatus));

                return;
            }

            // 이미지 뷰
            ILrdMedia m = vec[i];

            // A thumbnail is fetched only when i differs from preIndex; otherwise the bip from an
            // earlier tick is reused.
            if (i != this.preIndex) {
                try {
                    // The height is 9/16 of the small size in integer arithmetic; for example, a
                    // size of 160 gives 90.
                    bip = m.GetThumbnailPix(Int32.MinValue, DaysCore.LrdThumbnailSizeS, (int)(DaysCore.LrdThumbnailSizeS * 9 / 16), true);
                    if( null != bip) {
                        // Freezing lets a bitmap made on this worker thread be used on the UI
                        // thread. A null thumbnail falls back to the audio icon.
                        bip.Freeze();
                    }
                    else { bip = BitmapFrame.Create(new Uri(GalsaVia.GarsavelIconResources.GarsavelAudioThumbPath)); }
                }
                catch(ILrdCoreException){ }
            }


            // 스레드 기다리지 않는다.
            await Application.Current.Dispatcher.BeginInvoke(new Action<BitmapSource, string, int>((arg1, arg2, arg3) => {
                try { 
                    if (null == this.status) return;

                    this.status.Thumbanil = arg1;
                    this.status.Description = string.Format(Resources.RES_v03_strCopyFileDesc, arg2);

                    lock (this.lockObj) {
                        if( null != exe) {
                            // Byte totals are read under the lock because Cancel or Do's finally
                            // may clear exe at any moment.
                            this.status.SetTotalCount = exe.GetFileSize();
                            this.status.SetCurrentCount = exe.GetCopiedFileSize();
                            // Percent with one decimal; for example, 250 copied of 1000 gives
                            // "25.0 %".
                            this.status.Progress = ((double)exe.GetCopiedFileSize() / (double)exe.GetFileSize() * 100).ToString("0.0") + " %";
                        }
                    }


                    // 화면 보이기
                    if (i != this.preIndex  && i == 0) {
                        ++cnt;
                        if ( cnt < 2) { return ; }
                        if (null == Application.Current) return;
                        var mm = Application.Current.MainWindow;
                        var s = LrdUtility.ScreenClass.CurrentScreen(mm);
                        var d = s.WorkingArea;
                        var hPtr = new WindowInteropHelper(Application.Current.MainWindow);
                        var g = System.Drawing.Graphics.FromHwnd(hPtr.Handle);
                        // Working-area values are in device pixels; dividing by DpiX/96 converts
                        // them to WPF units, so 144 DPI gives a scale of 1.5.
                        var scale = 1.0;
                        if (0 != g.DpiX) {
                            scale = g.DpiX / 96.0;
                        }
                        this.cnt = 0;
                        this.status.Topmost = true;
                        this.status.Show();
                        // Puts the window in the bottom-right of the working area with 40 and 20
                        // device-pixel margins; for example, at scale 1 with a height of 1080 and
                        // a window 200 high, Top = 1080 - 200 - 40 = 840.
                        this.status.Top = d.Top / scale + (d.Height / scale - this.status.ActualHeight - 40 / scale);
                        this.status.Left = d.Left / scale + (d.Width / scale - this.status.ActualWidth - 20 / scale);
                        this.status.Visibility = Visibility.Visible;

                        this.preIndex = i;
                    }
                }
                catch(ILrdCoreException) { }                
            }), this.bip, name, i);
        }

        /// <summary>
        /// Can be called from any thread. Nulling exe under the lock also makes later progress
        /// ticks return without updating the window.
        /// </summary>
        public void Cancel() {
            lock (this.lockObj) {
                if (null != this.exe) {
                    this.exe.Cancel();
                }
                this.bCancel = true;
                this.exe = null;
            }
        }

        // status window에서 발생시키는 cancel eventHandler
        protected void UserCancel(object sender, RoutedEventArgs e) {
            this.Cancel();
            this.status.Close();
        }

        #region IGarsavelOPeration Interface
        /// <summary>
        /// The name set here becomes the first element of the UIUpdate payload.
        /// </summary>
        public void SetOperaionName(string str) { this.opeName = str; }

        // operation 이름을 반환하는 fct
        public string GetOperationName() { return this.opeName; }

        ILrdCopyExecuter exe;

        object UserInfo;
        ILrdContentDB db;

        bool bCancel = false;

        LrdStatusControl status;
        ILrdMediaVector vec;
        /// <summary>
        /// Counts placement attempts for GetSetStatusWindow; it is separate from the local cnt in
        /// Do.
        /// </summary>
        int cnt = 0;
        BitmapSource bip;

        // 진행 과정을 알려주는 fct
        public override void Update() {
            try {
                if( null != this.UIUpdate) { this.UIUpdate(new Tuple<string, ILrdCopyExecuter>(this.opeName, this.exe), null); }
                GetSetStatusWindow();
            }
            catch(ILrdCoreException) { }
            catch(ApplicationException) { }
        }

        // 일이 끝낫을 때 알려주는 fct
        public override void CopyFinished(string str) {
            if( null != this.UIEnd) { this.UIEnd(null, null); }
            
        }

        /// <summary>
        /// -1 means nothing has been shown yet, so the first tick with i == 0 counts as a new
        /// index.
        /// </summary>
        private int preIndex = -1;

        #endregion

        #region Private Method
        /// <summary>
        /// Touches the window, so it must run on the dispatcher thread.
        /// </summary>
        private void CloseStatus() {
            this.status.Close();
        }
        #endregion

        #endregion
    }    
    /// <summary>
    /// Runs the device's refresh-entire-subtree command for one tree node; progress reaches
    /// listeners as bare UIUpdate ticks, and UIEnd receives the node.
    /// </summary>
    public class LrddDeviceRefreshCommand : ILrdMediaDeviceCommandProgressListener, Days.ILrdOperation {

        #region IGarsavelOperation interface region

        #region event
        public event Days.ClientApplication.UIUpdateHandler UIUpdate;
        public event Days.ClientApplication.UIBeginHandler UIBegin;
        public event Days.ClientApplication.UIEndHander UIEnd;
        #endregion

        // global data mananger
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        object lockObj = new object();
        object tag = new object();



        FolderTreeViewModel.TreeNode in_node;
        public LrddDeviceRefreshCommand(JalveRio.FolderTreeViewModel.TreeNode node) {
            this.in_node = node;
        }

        public string GetOperationPath() { return null; }

        public bool IsCancel() { return bCancel; }

        public void SetObject(object obj) { this.tag = obj; }

        public object GetObject() { return this.tag; }

        public void Do(object arg) {
            if (null != this.UIBegin) {    UIBegin(null, null); }
            try {
                ILrdMediaDeviceNode device = in_node.thisNode;
                // cmd is assigned under the lock so a concurrent Cancel can reach the live
                // command.
                lock(this.lockObj) {
                    this.cmd = device.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_RefreshEntireSubtree, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_UI);
                }
                // Runs only if the command allows it and no cancel has arrived; Execute receives
                // this object as its progress listener.
                if (cmd.CanExecute() && false == this.bCancel) {
                    this.cmd.Execute(this);
                }
            }
            catch (NullReferenceException)
            {
            }
            catch(ILrdCoreException)
            {
            }
            finally {
                // The command is disposed and cleared under the lock so Cancel never calls into a
                // disposed command.
                lock(this.lockObj) {
                    if (null != cmd) { this.cmd.Dispose(); }
                    this.cmd = null;
                }                
            }            
            // Raised after success, failure or cancel alike, carrying the node that was refreshed.
            if( null != this.UIEnd) { UIEnd(this.in_node, null); };
        }

        bool bCancel = false;
        public void Cancel() {
            lock (this.lockObj) {
                if (null != this.cmd) {
                    this.cmd.Cancel();
                }
                this.bCancel = true;
            }
        }
        #region IGarsavelOPeration Interface
        /// <summary>
        /// The name is ignored, and GetOperationName always returns null for this command.
        /// </summary>
        public void SetOperaionName(string str) { ; }

        // operation 이름을 반환하는 fct
        public string GetOperationName() { return null; }

        ILrdMediaDeviceCommand cmd;

        // 진행 과정을 알려주는 fct
        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg) {

            try {
                if( null != this.UIUpdate ) {
                    UIUpdate(null, null);
                }                
            }
            catch {
            }
        }
        #endregion
        #endregion
    }
    /// <summary>
    /// Opens a player on a device node for the URI passed to Do, then reports the resulting media
    /// asset through UIEnd.
    /// </summary>
    public class LrddDevicePlayerOpenCommand : ILrdMediaDeviceCommandProgressListener, Days.ILrdOperation {
        /// <summary>
        /// When non-null, this replaces bForce as the second item of the UIEnd tuple.
        /// </summary>
        object UIImageObject;

        #region IGarsavelOperation interface region

        #region event
        public event Days.ClientApplication.UIUpdateHandler UIUpdate;
        public event Days.ClientApplication.UIBeginHandler UIBegin;
        public event Days.ClientApplication.UIEndHander UIEnd;
        #endregion

        // global data mananger
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        object lockObj = new object();
        object tag = new object();



        FolderTreeViewModel.TreeNode in_node;
        public LrddDevicePlayerOpenCommand(bool bF, FolderTreeViewModel.TreeNode node, object im) {
            in_node = node;            
            this.bForce = bF;
            this.UIImageObject = im;            
        }

        public string GetOperationPath() { return null; }

        public bool IsCancel() { return bCancel; }

        public void SetObject(object obj) { this.tag = obj; }

        public object GetObject() { return this.tag; }
        bool bForce = false;
        /// <summary>
        /// bSetTarget becomes true only when Execute returns true, and UIEnd is raised only in that
        /// case.
        /// </summary>
        public void Do(object arg) {
            bool bSetTarget = false;
            if(bCancel) {
                return;
            }
            string str_Uri = arg as string;
            try {
                ILrdMediaDeviceNode device = in_node.thisNode;
                                
                lock(this.lockObj) {
                    // Checked again inside the lock because Cancel may have run after the first
                    // check.
                    if (bCancel) {
                        return;
                    }
                    // zz is only used to obtain the player command; it is disposed even if the
                    // query throws, while cmd lives until Do's finally.
                    var zz = device.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_OpenPlayer, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_Playlist);
                    try {
                        cmd = DaysCore.QueryOpenPlayerCommandInterface(zz);
                    }
                    finally {
                        if( null != zz) { zz.Dispose();}
                    }
                    // UIBegin receives cmd before its null check, so listeners may receive null.
                    if(null != UIBegin) {
                        UIBegin(this.cmd, null);
                    }
                    if (null == cmd) return ;
                }

                // The source and the vector are disposed right after SetTarget, once the command
                // has been given its target.
                using(var targetMediaSource = new ILrdMediaAssetVector())
                {
                    using (var mediaAsset = LrdMediaSourceResolver.CreateSource(str_Uri))
                        {
                            targetMediaSource.Add(mediaAsset);
                            // set uri
                            this.OpeUri = str_Uri;
                            
                            // set target
                            this.cmd.SetTarget(targetMediaSource);
                        }
                    
                }
                // execute
                if (cmd.CanExecute()) {
                    if (false == bCancel) {
                        bSetTarget = this.cmd.Execute(this);
                    }
                }
                else {
                    // Returning here still runs finally, which disposes cmd; UIEnd is skipped
                    // because bSetTarget is false.
                    return;                    
                }    
            }
            catch (NullReferenceException)
            {
            }
            catch (ILrdCoreException)
            {
            }
            finally {
                // The asset comes from cmd.GetResult, which is why this runs before cmd is
                // disposed below.
                if( null != this.UIEnd) {
                    if (true == bSetTarget) {
                        if (null == this.UIImageObject) {
                            UIEnd(new Tuple<ILrdMediaAsset, Object>(GetMediaSourceUri(), (object)bForce), null);
                        }
                        else {
                            UIEnd(new Tuple<ILrdMediaAsset, Object>(GetMediaSourceUri(), UIImageObject), null);
                        }
                    }
                }
                lock(this.lockObj) {
                    if (null != cmd) {
                        this.cmd.Dispose();
                    }
                    this.cmd = null;
                }
            }            
        }
        string OpeUri = string.Empty;
        bool bCancel = false;
        public void Cancel() {
            lock (this.lockObj) {
                if (null != this.cmd) {
                    this.cmd.Cancel();
                }
                this.bCancel = true;
            }
        }

        /// <summary>
        /// Returns null after a cancel. Otherwise it reads the command's result, which needs cmd to
        /// still be set.
        /// </summary>
        public ILrdMediaAsset GetMediaSourceUri() {
            if (false == this.bCancel) {
                var msbUri = cmd.GetResult();                
                return msbUri;                
            }
            return null;
        }
        

        #region IGarsavelOPeration Interface
        public void SetOperaionName(string str) { ; }

        // operation 이름을 반환하는 fct
        public string GetOperationName() { return null; }

        ILrdMediaDeviceOpenPlayerCommand cmd;

        // 진행 과정을 알려주는 fct
        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg) {

            try {
                if (null != this.UIUpdate) { UIUpdate(null, null); }
            }
            catch {
            }
        }
        #endregion
        #endregion
    }
}
