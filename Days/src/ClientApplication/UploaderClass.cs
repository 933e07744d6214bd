/*
 * Runs an upload through a plugin loaded at runtime. ShowUploader parses a JSON description and
 * loads the plugin assembly. It then creates the plugin instance on the UI thread, binds the
 * plugin's events to this object's handlers by reflection, and gives the plugin a thumbnail and a
 * file list. It then shows the plugin's control in a modal window and prepares the status window.
 * Do must come after a successful ShowUploader, because it uses the instance and status set there:
 * it shows the status window, runs the plugin's Execute and queues the window's close. During the
 * upload the plugin calls back into the start, progress, finish and selection handlers; the finish
 * handler works through status.AssetIDs from the front and reports the outcome once that list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.Reflection;
using System.IO;
using System.Windows.Interop;
using System.Windows.Forms;

using Lib = Days.JalveRio.LrdMessageBox;

namespace Days.ClientApplication
{
    using Days.LrdConstant;
    using Days.LrdGlobalDataName;
    using Days.LrdImageItem;
    using Days.LrdPlugIn;
    using GalsaVia;
    using Days.Properties;
    using Days.Tools;
    using Days.LrdUtility;

    using Application = System.Windows.Application;
    using Bitmap = System.Drawing.Bitmap;
    using Graphics = System.Drawing.Graphics;
    using Image = System.Windows.Controls.Image;
    using ListBox = System.Windows.Controls.ListBox;
    using ListView = System.Windows.Controls.ListView;
    using MessageBox = JalveRio.LrdMessageBox;
    using ListBoxItem = System.Windows.Controls.ListBoxItem;
    using ListViewItem = System.Windows.Controls.ListViewItem;
    using ContextMenu = System.Windows.Controls.ContextMenu;
    using MenuItem = System.Windows.Controls.MenuItem;
    using KeyDownEventArgs = System.Windows.Input.KeyEventArgs;
    using MouseEventArgs = System.Windows.Input.MouseEventArgs;
    using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

    // uploader処理
    public class UploaderClass : ILrdOperation
    {
        /// <summary>
        /// Shared singleton; the database, device manager, thumbnail manager, layout setting and
        /// album page are all read from it by key.
        /// </summary>
        private readonly LrdGlobalData GD = LrdGlobalData.GetInstance();
        private string opeName = string.Empty;
        /// <summary>
        /// Set to the upload window's title and shown in the balloon when more than one file has
        /// finished.
        /// </summary>
        private string SettingName = string.Empty;

        /// <summary>
        /// Raised synchronously on each progress callback, on whatever thread the plugin calls
        /// from.
        /// </summary>
        public event UIUpdateHandler UIUpdate;

        /// <summary>
        /// Raised once per upload, on the first Upload_Started after ShowUploader resets
        /// StatusInfoInitialize.
        /// </summary>
        public event UIBeginHandler UIBegin;

        /// <summary>
        /// Raised when the finish handler leaves status.AssetIDs empty, with LastId passed as the
        /// sender.
        /// </summary>
        public event UIEndHander UIEnd;

        /// <summary>
        /// Fallback thumbnails used when the media yields no picture; the asset type picks which
        /// one.
        /// </summary>
        private readonly BitmapFrame defstill = BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelPhotoImageURI));
        private readonly BitmapFrame defmovie = BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelVideoImageURI));
        private readonly BitmapFrame defaudio = BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelAudioThumbPath));

        private MainWindow main;

        /// <summary>
        /// Name of the file currently shown in the status description and balloons. ShowUploader
        /// takes it from the first asset, and each finish moves it to the next file.
        /// </summary>
        private string FileName;

        /// <summary>
        /// Plugin object created in ShowUploader; being dynamic, each call on it binds at runtime
        /// by name.
        /// </summary>
        private dynamic instance;
        /// <summary>
        /// Number of entries handed to the plugin; above one, the finish balloon uses the
        /// multi-file message.
        /// </summary>
        private int UploadFileCount;
        /// <summary>
        /// Lets Upload_Started react only to its first call after ShowUploader clears it.
        /// </summary>
        private bool StatusInfoInitialize = false;
        
        /// <summary>
        /// Opaque value, stored by SetObject and returned by GetObject.
        /// </summary>
        private dynamic tag = new Object();
        /// <summary>
        /// Created in ShowUploader; its AssetIDs list is the queue of assets still waiting for a
        /// finish callback.
        /// </summary>
        private LrdStatusControl status;
        /// <summary>
        /// Set only by Cancel; once true it stays true for this object.
        /// </summary>
        private bool bUserCancel = false;
        /// <summary>
        /// ID of the asset whose removal emptied the queue; handed to UIEnd.
        /// </summary>
        private ulong LastId=0;

        public UploaderClass(MainWindow m)
        {
            this.main = m;
        }

        // Operarion取り扱い用関数
        public void SetOperaionName(string str)
        {
            opeName = str;
        }

        public string GetOperationName()
        {
            return opeName;
        }

        public string GetOperationPath()
        {
            // This operation has no path, so null is returned.
            return null;
        }

        public bool IsCancel()
        {
            return bUserCancel;
        }

        public void SetObject(dynamic obj)
        {
            this.tag = obj;
        }

        public dynamic GetObject()
        {
            return this.tag;
        }

        /// <summary>
        /// Execute blocks the calling thread. Both the show and the close are queued on the UI
        /// dispatcher in that order, so the window is shown before it is closed.
        /// </summary>
        public void Do(dynamic obj = null)
        {
            // UploadWindow Open
           Application.Current.Dispatcher.BeginInvoke((Action)(() =>
           {
               if (this.main != null)
               {
                   // The working area is in device pixels, while WPF Top and Left are in 96-DPI
                   // units, so each value is divided by DpiX/96. For example, at 144 DPI the scale
                   // is 1.5 and a 1080-pixel height becomes 720 units.
                   Screen curScreen = ScreenClass.CurrentScreen(this.main);
                   System.Drawing.Rectangle rect = curScreen.WorkingArea;
                   WindowInteropHelper interopHelper = new WindowInteropHelper(Application.Current.MainWindow);
                   Graphics g = Graphics.FromHwnd((System.IntPtr)interopHelper.Handle);
                   double scale = 1;
                   // Guards the division so a zero DPI reading keeps a scale of 1.
                   if (g.DpiX != 0)
                   {
                       scale = g.DpiX / 96;
                   }
                   status.Topmost = true;
                   // Show comes before positioning because ActualHeight and ActualWidth are only
                   // measured once the window is shown.
                   status.Show();
                   // Bottom edge of the work area minus the window height and a 40-pixel margin.
                   // With top 0, height 1040, scale 1 and window height 200, this gives 1040 - 200
                   // - 40 = 800.
                   status.Top = ((rect.Top / scale) + ((rect.Height / scale) - status.ActualHeight - (40 / scale)));
                   // Same calculation against the right edge, with a 20-pixel margin.
                   status.Left = ((rect.Left / scale) + ((rect.Width / scale) - status.ActualWidth - (20 / scale)));
                   status.Visibility = Visibility.Visible;
               }
               else
               {
                   // Without a main window, the status window opens at its default placement.
                   status.Show();
               }
           }));

            // 本体処理
            instance.Execute();

            // UploadWindow Close
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                status.Close();
            }));
        }

        /// <summary>
        /// Returns true only when the user confirms the plugin's window. It returns false if the
        /// background task's Item1 is true, if the plugin rejects the file list, or if the plugin
        /// gives no control.
        /// </summary>
        public async Task<bool> ShowUploader(string text,List<LrdAssetID> list)
        {
            // Same list object as the caller's, not a copy: it later becomes status.AssetIDs, so
            // removals in the finish handler also shrink the caller's list.
            List<LrdAssetID> tmplist = list;
            bool bExe = false;
            BitmapSource bs = null;
            var vec = new List<string>();

            var result = await GD.TaskStart(Task.Factory.StartNew((arg) =>
            {
                // The description must carry the ID key; without it the task returns false and no
                // plugin is loaded.
                dynamic o = Json.Parse((string)text);
                
                if (String.IsNullOrEmpty((string)text))
                    return bExe;
                
                // プラグインの取得
                if (o.IsDefined(Days.Properties.Resources.RES_strUpInfo_ID) == false)
                    return bExe;

                LrdPlugInManager m = LrdPlugInManager.GetInstance();
                // Installs the media-copy delegate on the shared plugin manager only if none is
                // set yet.
                if (m.LrdMediaCopyMulti_Plugin == null)
                    m.LrdMediaCopyMulti_Plugin = new LrdMediaCopyMultiDelegate(LrdPlugInDelegate.LrdMediaCopy_FromPlugin);

                dynamic c = m.GetPlugIn(o.Name);
                // The plugin DLL is loaded before its Type is used, so the type's assembly is
                // available in the process.
                Assembly.LoadFrom((string)c[LrdPluginEnum.DllName]);
                // ResourceからプラグインのType情報を取得する
                Type uploaderClass = (Type)c[LrdPluginEnum.Type];

                // プラグインからInstance生成
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // WPF objects belong to the thread that creates them, and the plugin's control
                    // later becomes window content on the UI thread.
                    instance = Activator.CreateInstance(uploaderClass);
                }));

                // イベント登録
                LrdUploaderHelper.SetEventHandlerToUploader(uploaderClass, instance, this);

                // Only the first asset's picture is used as the thumbnail for the whole upload.
                if (tmplist != null && tmplist.Count() > 0)
                {
                    using (var asset = GD.DB.GetAsset(tmplist[0]))
                    {
                        ILrdMedia media = DaysCore.CreateMedia(asset, GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager, main.MediaApplicationSettings);
                        using (media)
                        {
                            var i = int.MinValue;
                            bs = media.GetPix(i, DaysCore.LrdThumbnailSizeS, DaysCore.LrdThumbnailSizeS, 1);
                            if (bs != null)
                            {
                                // A frozen bitmap can be read from threads other than the one that
                                // built it; this one is built on the task thread and shown on the
                                // UI thread.
                                bs.Freeze();
                            }
                            else
                            {
                                // The type only matters when no picture could be produced: audio
                                // and video get their icons, and anything else gets the
                                // still-image icon.
                                if (((ILrdAssetReader)asset).GetAssetType() == LrdAssetType.AUDIO) // 音声
                                {
                                    bs = defaudio;
                                }
                                else if (((ILrdAssetReader)asset).GetAssetType() == LrdAssetType.Video) // 動画
                                {
                                    bs = defmovie;
                                }
                                else   // 静止画
                                {
                                    bs = defstill;
                                }
                            }
                        }
                    }
                }
                
                // サーバー情報(プロパティ)を設定
                instance.Entry(o.VisibleName, Days.Properties.Resources.Culture);

                instance.SetThumbnail(bs);

                instance.SetUsedServicePreset(o.ID);

                // Comment and Duration are optional keys, passed on only when present.
                if (o.IsDefined(Days.Properties.Resources.RES_strUpInfo_Comment) == true)
                {
                    instance.SetComment(o.Comment);
                }

                if (o.IsDefined(Days.Properties.Resources.RES_strUpInfo_Duration) == true)
                {
                    instance.SetDuration(o.Duration);
                }

                Type etype;

                // プログレス更新時に当該オーナーが呼ばれる
                // UIUpdateをuploadopreationの更新関数に登録
                EventInfo e = uploaderClass.GetEvent("UpdateParameter");
                etype = e.EventHandlerType;
                Delegate ce = Delegate.CreateDelegate(etype, this, "UpdateParameter");
                e.AddEventHandler(instance, ce);
                
                EventInfo e1 = uploaderClass.GetEvent("Upload_Started");
                etype = e1.EventHandlerType;
                Delegate ce1 = Delegate.CreateDelegate(etype, this, "Upload_Started");
                e1.AddEventHandler(instance, ce1);
                
                EventInfo e3 = uploaderClass.GetEvent("Upload_ProgressChanged");
                etype = e3.EventHandlerType;
                Delegate ce3 = Delegate.CreateDelegate(etype, this, "Upload_ProgressChangedH");
                e3.AddEventHandler(instance, ce3);
                
                EventInfo e4 = uploaderClass.GetEvent("Upload_Uploadfinished");
                etype = e4.EventHandlerType;
                Delegate ce4 = Delegate.CreateDelegate(etype, this, "Upload_UploadfinishedH");
                e4.AddEventHandler(instance, ce4);
                
                EventInfo e5 = uploaderClass.GetEvent("Upload_SelectedItem");
                etype = e5.EventHandlerType;
                Delegate ce5 = Delegate.CreateDelegate(etype, this, "Upload_SelectedItemH");
                e5.AddEventHandler(instance, ce5);

                // Cleared so that the next Upload_Started shows the start balloon and raises
                // UIBegin.
                this.StatusInfoInitialize = false;
                // One entry per asset. Media that spans several files becomes "PluginXML:"
                // followed by a JSON object with type Folder, the URI and the first path. A single
                // file becomes its plain path. A single-file asset with no file info adds nothing,
                // so vec can be shorter than tmplist.
                foreach (var id in tmplist)
                {
                    using (var asset = GD.DB.GetAsset(id))
                    {
                        var uri = ((ILrdAssetReader)asset).GetURI();

                        var fpath = asset.GetAssetFileInfo();

                        var mdm = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                        if (mdm == null)
                        {
                            // Without a device manager the task returns false before the plugin
                            // receives any file list.
                            return false;
                        }

                        bool isSingle = true;
                        using (var media = DaysCore.CreateMedia(asset))
                        using (var mediaSource = media.GetMediaSource())
                        {
                            isSingle = mediaSource.IsSingleFile();
                        }

                        if (!isSingle)
                        {
                            Dictionary<string, string> xml = new Dictionary<string, string>();
                            xml.Add("type","Folder");
                            xml.Add("uri",uri);
                            xml.Add("path",fpath[0].GetPath());
                            var output = Json.CreateJson(xml).ToString();
                            vec.Add("PluginXML:" + output);
                        }
                        else if (fpath.Count > 0)
                        {
                            vec.Add(fpath[0].GetPath());
                        }
                    }
                }

                // The plugin's answer becomes Item2 of the result, and a false answer stops the
                // dialog from being shown.
                return instance.SetUploadFileName(vec);
            }, text), "");

            if (result.Item1)
                return false;

            if (!result.Item2)
                return false;

            // The text is parsed again here on the calling side, because the parsed object from
            // the task is not kept.
            dynamic info = Json.Parse(text);

            // プラグインの設定画面を取得する
            string upContext = string.Empty;
            // UpContext is optional; without it the plugin gets an empty string when building its
            // control.
            if (info.IsDefined(Days.Properties.Resources.RES_strUpInfo_UpContext))
            {
                upContext = info.UpContext;
            }

            object control = instance.GetControl(upContext);
            if (control == null)
                return false;

            UploadWindow window = new UploadWindow();
            window.ShowInTaskbar = false;
            Assembly asm = Assembly.GetExecutingAssembly();
            asm.GetManifestResourceNames();
            window.Icon = BitmapFrame.Create(asm.GetManifestResourceStream("Days.bmp.days_for_valrinex_neo_sample_16_32_rev2.ico"));
            window.Title = info.VisibleName;
            SettingName = window.Title;
            window.Content = control;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.Topmost = true;
            // Escape closes the dialog without a true result, so bExe stays false.
            window.KeyDown += (sender, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    window.Close();
                }
            };

            // 前回の表示位置を復元する
            object layout = GD[LrdGlobalConst.LayoutSetting];
            if (layout != null)
            {
                LayoutSetting setting = layout as LayoutSetting;
                if (layout != null)
                {
                    window.Left = setting.Uploader_Position_x;
                    window.Top = setting.uploader_Position_y;
                }
            }

            // ステータス画面の準備
            status = new LrdStatusControl();
            status.TitleDesc = instance.GetServiceName();
            status.UploaderName = info.Name;
            status.SettingName = info.ID;
            status.AssetIDs = tmplist;
            UploadFileCount = vec.Count;
            // The status window's cancel button only sets the flag, through UserCancel and Cancel.
            status.CancelClicked += new LrdStatusControl.CancelHandler(UserCancel);

            // Requires at least one asset ID; element 0 is read here without a count check.
            using (var firstAsset = GD.DB.GetAsset(tmplist[0]))
            {
                FileName = ((ILrdAssetReader)firstAsset).GetName();
                // The initial total is the first asset's data size; a later progress callback with
                // a non-zero total replaces it.
                status.SetTotalCount = ((ILrdAssetReader)firstAsset).GetDataSize();
            }

            status.Thumbanil = bs;
            status.Description = string.Format(Days.Properties.Resources.RES_v03_strUploadDesc, FileName, instance.GetServiceName());

            main.EndCircle();

            // Only a true result marks the upload as confirmed.
            bool? dialogResult = window.ShowDialog();
            if (dialogResult == true)
            {
                bExe = true;
            }

            // 表示位置を保存する
            if (layout != null)
            {
                LayoutSetting setting = layout as LayoutSetting;
                if (setting != null)
                {
                    setting.Uploader_Position_x = window.Left;
                    setting.uploader_Position_y = window.Top;
                }
            }

            LrdSerialize serialize = new LrdSerialize();
            serialize.SaveXml();

            return bExe;
        }

        /// <summary>
        /// The plugin calls this for every source file, but only the first call after ShowUploader
        /// shows the balloon and raises UIBegin.
        /// </summary>
        public void Upload_Started(string name) //LrdUploaderHelperから
        {
            // called every origin files
            if (StatusInfoInitialize == false)
            {
                ShowBallon.show(LrdBallonMessage.StartUpload, name);
                StatusInfoInitialize = true;
                if (UIBegin != null)
                {
                    UIBegin(null, null);
                }
            }
        }

        /// <summary>
        /// Makes an existing status window visible again; does nothing before ShowUploader has
        /// created one.
        /// </summary>
        public void Open()
        {
            if (this.status != null)
            {
                this.status.Visibility = Visibility.Visible;
            }
        }

        private void UserCancel(object sender, System.Windows.RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Only sets the flag; the plugin learns of it through bCancel at its next progress
        /// callback.
        /// </summary>
        public void Cancel()
        {
            this.bUserCancel = true;
        }

        // do not modify public signature by manual

        // arg1 : 送信バイト数
        // arg2 : 送信トータルバイト数
        // arg3 : キャンセル要求
        public void Upload_ProgressChangedH(ulong bytesent, ulong bytotal, ref bool bCancel)
        {
            // UI Update
            if (UIUpdate != null)
            {
                UIUpdate(null, null);
            }
            Application.Current.Dispatcher.BeginInvoke((Action<ulong, ulong>)((arg, arg2) =>
            {
                // 総ファイルサイズは与えられている場合にのみ、実行する。
                if (bytotal != 0)
                {
                    status.SetTotalCount = arg2;
                }

                status.SetCurrentCount = arg;
            }), bytesent, bytotal);

            if (this.bUserCancel == true)
            {
                bCancel = true;
            }
            else
            {
                bCancel = false;
            }
        }
        
        //[strContext : サーバーから受取るデータ]
        public void Upload_UploadfinishedH(string context)
        {
            ILrdAssetIDVector assetVector = null;
            try
            {
                // After a cancel nothing is removed from the queue, so the count stays above zero
                // and each later call ends in the cancel branch below.
                if (this.bUserCancel == false)
                {
                    // ContextDB updateを実行する。
                    ILrdContentDB db = GD.DB;
                    LrdAssetID id = status.AssetIDs[0];
                       try
                        {

                            var asset = db.GetAsset(status.AssetIDs[0]);
                            using (asset)
                            {
                                // The reply is stored in the asset's additional info, keyed by
                                // uploader name and then by setting ID, and the asset is tagged
                                // with status.TagName; none of this happens for an empty reply.
                                if ((asset != null) && (context != String.Empty))
                                {
                                    // アセットに情報発信サーバーに返信した情報を登録する
                                    asset.CreateAdditionalInfo(status.UploaderName);
                                    ILrdAssetAdditionalInfo info = asset.GetAdditionalInfo(status.UploaderName);
                                    info.Set(status.SettingName, context);


                                    // タグ付けを行なう
                                    assetVector = new ILrdAssetIDVector();
                                    assetVector.Add(id);
                                    LrdTagID tagID = db.CreateTag(status.TagName, assetVector);
                                    ILrdAssetTag lrdTag = db.GetTag(tagID);

                                    using (lrdTag)
                                    {
                                        lrdTag.AddAsset(id);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Runs even if the database update throws, so the queue always moves
                            // one item forward. LastId is taken from the item that empties it, and
                            // the ID is then disposed.
                            status.AssetIDs.Remove(id);
                            if (status.AssetIDs.Count == 0)
                                LastId = id.id;
                            if (id != null)
                                    id.Dispose();
                        }
                
                    // While assets remain, the status window is switched to the next file's name,
                    // thumbnail and size.
                    if (status.AssetIDs.Count > 0)
                    {
                        var asset = db.GetAsset(status.AssetIDs[0]);
                        using (asset)
                        {
                            try
                            {
                                // ファイル
                                ILrdAssetFileInfoVector fileInfo = asset.GetAssetFileInfo();
                                // Uses the first file of the next asset; FileInfo.Length throws
                                // FileNotFoundException for a missing file, so that case is caught
                                // around the UI update.
                                FileInfo info = new FileInfo(fileInfo[0].GetPath());
                                FileName = info.Name;

                                BitmapSource bs = null;
                                ILrdMedia media = DaysCore.CreateMedia(asset, GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager, main.MediaApplicationSettings);
                                using (media)
                                {
                                    bs = media.GetPix(int.MinValue, DaysCore.LrdThumbnailSizeS, DaysCore.LrdThumbnailSizeS, 1);
                                    if (bs != null)
                                    {
                                        bs.Freeze();
                                    }
                                    else
                                    {
                                        if (((ILrdAssetReader)asset).GetAssetType() == LrdAssetType.AUDIO) // 音声
                                        {
                                            bs = defaudio;
                                        }
                                        else if (((ILrdAssetReader)asset).GetAssetType() == LrdAssetType.Video) // 動画
                                        {
                                            bs = defmovie;
                                        }
                                        else   // 静止画
                                        {
                                            bs = defstill;
                                        }
                                    }
                                }

                                // The thumbnail is built and frozen on the calling thread; only
                                // the assignment to the status window is queued on the UI thread.
                                Application.Current.Dispatcher.BeginInvoke((Action<FileInfo>)((arg) =>  //SNS画面立ち上げ時に実行
                                {
                                    try
                                    {
                                        status.Thumbanil = bs;
                                        status.Description = string.Format(Days.Properties.Resources.RES_v03_strUploadDesc, arg.Name, instance.GetServiceName());
                                        if (info != null)
                                        {
                                            status.SetTotalCount = arg.Length;
                                        }
                                    }
                                    catch (System.IO.FileNotFoundException)
                                    {
                                    }
                                }), info);
                            }
                            catch (System.IO.FileNotFoundException)
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // 残っているアイテムが０の場合には終了する。
                if (status.AssetIDs.Count == 0)
                {
                    if (assetVector != null)
                    {
                        assetVector.Dispose();
                    }

                    if (!this.bUserCancel && context == String.Empty)
                    {
                        ShowBallon.show(LrdBallonMessage.FailUpload, FileName);
                    }
                    else if (!this.bUserCancel)
                    {
                        if (UploadFileCount > 1)
                        {
                            ShowBallon.show(LrdBallonMessage.FinishUploadMulti, SettingName);
                        }
                        else
                        {
                            ShowBallon.show(LrdBallonMessage.FinishUpload, FileName);
                        }
                    }
                    else
                    {
                        ShowBallon.show(LrdBallonMessage.CancelUpload, FileName);
                    }
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        status.Close();
                    }));
                }
                else if (bUserCancel == true)
                {
                    ShowBallon.show(LrdBallonMessage.CancelUpload, FileName);
                }
            }

            // UIEnd fires only once the queue is empty, so it does not fire after a cancel that
            // leaves items queued.
            if(UIEnd!=null && status.AssetIDs.Count==0)
            {
                UIEnd(LastId, null);
            }
        }

        /// <summary>
        /// Looks up the album entry by ID on the album page and returns its token decrypted, or an
        /// empty string when no entry has that ID.
        /// </summary>
        public string GetServiceInformation(string id)
        {
            List<SnsAlbumData> list = ((SnsAlbumPageDlg)GD[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
            SnsAlbumData data = list.Find(p => p.ID == id);
            if (data == null)
            {
                return string.Empty;
            }
            string context = data.Token;
            string decrypt = CryptClass.Decrypt(context);
            return decrypt;
        }

        /// <summary>
        /// Stores the encrypted context as the token; an unknown ID leaves every entry unchanged.
        /// </summary>
        public void SetServiceInformation(string id,string context)
        {
            string encrypt = CryptClass.Encrypt(context);
            List<SnsAlbumData> list = ((SnsAlbumPageDlg)GD[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
            SnsAlbumData data = list.Find(p => p.ID == id);
            if (data == null)
            {
                return;
            }
            data.Token = encrypt;
        }

        /// <summary>
        /// The plugin sends JSON containing the entry ID. The ID key is removed, and the rest of
        /// the object replaces the matching entry's UploadContext. Without the key or a matching
        /// entry, nothing changes.
        /// </summary>
        public void UpdateParameter(string json)
        {
            dynamic o = Json.Parse((string)json);
            
            List<SnsAlbumData> sns = ((SnsAlbumPageDlg)GD[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
            if (o.IsDefined(Days.Properties.Resources.RES_strUpInfo_ID) == true)
            {
               SnsAlbumData data = sns.Find(p => p.ID == o.ID);
               if (data != null)
               {
                  o.Delete(Days.Properties.Resources.RES_strUpInfo_ID);
                  data.UploadContext = o.ToString();
               }
            }
        }

        /// <summary>
        /// Maps the file path the plugin reports to an asset through its URI, then scrolls the
        /// current view to that asset. A ListBox-based view is tried first, then a ListView-based
        /// one.
        /// </summary>
        private void Upload_SelectedItemH(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                using (var acc = GD.DB.GetAssetCriteriaCreator())
                using (var ids = acc.URI(DaysCore.ConvertFilePathToURI((string)path)))
                using (var assets = GD.DB.GetAssetIDs(ids))
                {
                    // Only the first matching asset is used; a path with no match does nothing.
                    if (assets.Count > 0)
                    {
                        var id = assets[0].id;

                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Errors from the view while scrolling are ignored, so a failed scroll
                            // leaves the upload unaffected.
                            try
                            {
                                var listbox = main.GetCurrentViewObject() as ISelectedAssetList<ListBoxItem, ListBox>;
                                if (listbox != null)
                                {
                                    listbox.ScrollIntoView(id);
                                }
                                else
                                {
                                    var listview = main.GetCurrentViewObject() as ISelectedAssetList<ListViewItem, ListView>;
                                    if (listview != null)
                                    {
                                        listview.ScrollIntoView(id);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // 何もしない
                                return;
                            }
                        }));
                    }
                }
            }
            catch (NullReferenceException)
            {
                // リソースファイルが壊れているとき、スルーする
            }
            catch (ArgumentException)
            {
                // 不正なパスが来たとき
            }
            catch (ILrdCoreException)
            {
                // 何もしない
            }
        }
    }
}
