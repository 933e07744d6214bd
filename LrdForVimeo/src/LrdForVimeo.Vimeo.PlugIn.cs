/*
 * A WPF control collects a title, description, tags, privacy level and download setting for one
 * local video file, then uploads that file to Vimeo and applies those settings to the new video.
 * Click_Upload signs in, either with a token pair read through GetServiceInformation or through an
 * interactive OAuth window. It then checks the quota and ticket, prepares a PUT request and a Task
 * that streams the file, and closes the host window with DialogResult true. Execute must run after
 * that click, because it starts the timer and runs the task that the click created. While Execute
 * runs, a DispatcherTimer reads the shared FileStream position to report progress.
 * VideoInsert_RespsonseReceived ends every path by disposing that stream and raising
 * Upload_Uploadfinished.
 */
using System;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;
using System.Net;
using Vimeo.API;
using System.IO;
using System.Windows.Navigation;
using Days.JalveRio;
using Days.LrdPlugIn;
using Days.Tools;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Media;
using System.Linq;
using System.Threading.Tasks;
using Properties = LrdForVimeo.Properties;

namespace LrdForVimeoAPI
{
    public partial class LrdVimeoUploader : UserControl
    {
        public delegate void PlugInStartCommande(object obj);
        public PlugInStartCommande PlugInSCommand;
        public event GetServiceInfomationHandler GetServiceInformation = null;
        public event SetServiceInfomationHandler SetServiceInformation = null;
        public event UpdateParameterHandler UpdateParameter = null;
        public event Upload_StartedHandler Upload_Started = null;
        public event Upload_ProgressChangedHandler Upload_ProgressChanged = null;
        public event Upload_UploadfinishedHandler Upload_Uploadfinished = null;

        /// <summary>
        /// Key under which the sign-in token JSON is read and stored, and the "ID" value sent in
        /// the parameter JSON.
        /// </summary>
        private string presetid = String.Empty;
        /// <summary>
        /// Full path of the file to upload; the content-type checks below test this whole path.
        /// </summary>
        private string VideoName;
        private string SettingName;
        /// <summary>
        /// Opened inside the upload task, read by the progress timer, and disposed in
        /// VideoInsert_RespsonseReceived, so that method needs the task to have started first.
        /// </summary>
        private FileStream filestream;

        /// <summary>
        /// Created again on each upload click; the task checks its token after every chunk, and the
        /// progress handlers cancel it.
        /// </summary>
        CancellationTokenSource tokenSource = null;

        /// <summary>
        /// setting is the JSON that SectedChanged produced earlier; an empty string leaves every
        /// control at its default.
        /// </summary>
        public LrdVimeoUploader(string id, String set, string _vname, BitmapSource _Thumbnail, string comment, string duration, string setting)
        {
            InitializeComponent();

            presetid = id;
            SettingName = set;
            VideoName = _vname;

            System.IO.FileInfo info = new System.IO.FileInfo(VideoName);
            FileNameLabel.Text = info.Name;
            TimeLabel.Text = duration;
            VimeoTitle.Text = info.Name;
            thumbImage.Source = _Thumbnail;

            this.VimeoDescription.Text = comment;
            dynamic dpsetting = null;
            // A non-empty setting is parsed once here and read only for its "privates" and
            // "downloadable" keys.
            if (setting != String.Empty) dpsetting = Json.Parse(setting);
            // The order of these items fixes the privacy index from 0 to 4 that the upload task's
            // switch maps to API parameters.
            this.Private.Items.Add(Properties.Resources.RES_strPrivacy_AnyOne);
            this.Private.Items.Add(Properties.Resources.RES_strPrivacy_Onlyme);
            this.Private.Items.Add(Properties.Resources.RES_strPrivacy_OnlypeopleIfollow);
            this.Private.Items.Add(Properties.Resources.RES_strPrivacy_OnlypeopleIchoose);
            this.Private.Items.Add(Properties.Resources.RES_strPrivacy_Onlypeoplewithapassword);

            Downloadable.Content = Properties.Resources.RES_strDownloadableDesc;

            // With no stored value the index is "0", the first privacy item; a stored "4" selects
            // the password option.
            string private_svalue = "0";
            if (dpsetting != null)
                if (dpsetting.IsDefined("privates"))
                    private_svalue = dpsetting.privates;
            Private.SelectedIndex = int.Parse(private_svalue);

            string download_svalue = "0";
            if (dpsetting != null)
                if (dpsetting.IsDefined("downloadable"))
                    download_svalue = dpsetting.downloadable;

            // SectedChanged writes bool?.ToString(), which gives "True", so the case is ignored.
            Downloadable.IsChecked = string.Equals(download_svalue, "true", StringComparison.OrdinalIgnoreCase);


            this.Filename.Text = Properties.Resources.RES_strFileName;
            this.TimeLabe.Text = Properties.Resources.RES_strDuration;
            this.TitleLabel.Content = Properties.Resources.RES_strTitle;
            this.DescLabel.Content = Properties.Resources.RES_strDesc;
            this.TagsLabel.Content = Properties.Resources.RES_strTags;
            this.PrivateLabel.Content = Properties.Resources.RES_strPrivateLable;
            // Index 3 shows a warning in place of the password prompt, matching what SectedChanged
            // does for that index.
            if (Private.SelectedIndex == 3)
                this.PassLabel.Text = Properties.Resources.RES_strWarningChoose;
            else
                this.PassLabel.Text = Properties.Resources.RES_strPassword;
            this.DownloadableLabel.Content = Properties.Resources.RES_strDownloadable;
            this.CancelLabel.Tex = Properties.Resources.RES_strCancel;
            this.UploadLabel.Tex = Properties.Resources.RES_strUpload;
            this.rulelink.Text = Properties.Resources.RES_strTerms;

            this.ruletext.Text = Properties.Resources.RES_strTermsRule;
        }


        /// <summary>
        /// Ticket from the upload API; its endpoint is the URL the file is PUT to, and it is passed
        /// again when the upload is completed.
        /// </summary>
        Vimeo.API.Ticket ticket = null;
        AutorizationWindow win = null;
        /// <summary>
        /// Stays empty until the upload completes, so the error handler can tell whether an id was
        /// ever obtained.
        /// </summary>
        string video_id = string.Empty;
        /// <summary>
        /// File length in bytes; the progress timer compares the stream position against it.
        /// </summary>
        long total = 0;
        DispatcherTimer timer = null;


        /// <summary>
        /// Returns an empty string when no handler is attached; Click_Upload treats that like
        /// having no stored credentials and starts authorization.
        /// </summary>
        internal string GetService(string name)
        {
            string ret = string.Empty;
            if (GetServiceInformation != null)
                ret = GetServiceInformation(name);
            return ret;
        }
        /// <summary>
        /// Does nothing without a handler, so the new tokens are then not kept for the next upload.
        /// </summary>
        internal void SetService(string name, string context)
        {
            if (SetServiceInformation != null)
                SetServiceInformation(name, context);
        }

        string oauth_token = string.Empty;
        string oauth_token_secret = string.Empty;
        /// <summary>
        /// Set only in the task's WebException handler; Execute returns its negation.
        /// </summary>
        bool uploadFailed = false;

        /// <summary>
        /// Relies on Click_Upload having already built timer and task; the upload runs to
        /// completion on the calling thread before this returns.
        /// </summary>
        public bool Execute()
        {
            if (Upload_Started != null)
                Upload_Started(VideoName);
            timer.Start();
            task.RunSynchronously();
            // VideoInsert_RespsonseReceived may already have stopped and cleared the timer, which
            // is why it is tested for null here.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            return !uploadFailed;
        }


        /// <summary>
        /// Ends without uploading when the file is missing, sign-in fails, or the quota check
        /// fails; otherwise it only prepares the task and closes the dialog, and Execute later
        /// performs the transfer.
        /// </summary>
        private async void Click_Upload(object sender, RoutedEventArgs e)
        {
            if (File.Exists(VideoName) == false) return;
            FileInfo info = new FileInfo(VideoName);
            win = new AutorizationWindow();

            string json = string.Empty;
            json = GetService(presetid);

            if (json != String.Empty)
            {
                dynamic obj = Json.Parse(json);
                // If either key is present the stored pair is used; only when neither exists does
                // the OAuth window open.
                if (obj.IsDefined("token") == true || obj.IsDefined("token_secret"))
                {
                    if (win.Vimeo_Client.Login(obj.token, obj.token_secret) == false)
                    {
                        LrdMessageBox box = new LrdMessageBox(
                        Properties.Resources.RES_strApp,
                        Properties.Resources.RES_strErrorUpload,
                        Properties.Resources.RES_v03_strErrorConnectDssc,
                        System.Drawing.SystemIcons.Error,
                        MessageBoxButton.OK, string.Empty,
                        Properties.Resources.Culture, null);
                        box.Owner = this.Parent as Window;
                        box.Show();
                        (this.Parent as Window).DialogResult = false;
                        return;
                    }
                }
                else
                {
                    if (await AuthrizeProc(presetid, win) == false) return;
                }
            }
            else
            {
                // On success AuthrizeProc has already saved the new tokens under presetid.
                if (await AuthrizeProc(presetid, win) == false) return;
            }

            ticket = win.Vimeo_Client.vimeo_videos_upload_getTicket();
            Vimeo.API.VimeoClient.vimeo_videos_upload_getQuotaResponse quota = win.Vimeo_Client.vimeo_videos_upload_getQuota();
            // A null quota response ends the click silently, with no message shown.
            if (quota == null)
                return;
            FileInfo file = new FileInfo(VideoName);
            // Rejects when free space is smaller than the file, when neither HD nor SD quota is
            // available, or when no ticket was issued. For example, 500 MB free against a 600 MB
            // file shows the capacity warning.
            if (quota.free < file.Length || ((quota.hd_quota == false) && (quota.sd_quota == false)) || ticket == null)
            {
                LrdMessageBox box = new LrdMessageBox(
                    Properties.Resources.RES_strApp,
                    Properties.Resources.RES_strWaringCapa,
                    Properties.Resources.RES_strWaringCapaDesc,
                    System.Drawing.SystemIcons.Error,
                    MessageBoxButton.OK, string.Empty,
                    Properties.Resources.Culture, null);
                box.Owner = this.Parent as Window;
                box.Show();
                return;

            }

            tokenSource = new CancellationTokenSource();

            Uri uploadEndpoint = new Uri(ticket.endpoint);
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(uploadEndpoint);
            HttpWebResponse wr = null;
            req.Method = "PUT";
            req.ContentType = "video/*";
            if (VideoName.Contains(".avi") || VideoName.Contains(".mpg") || VideoName.Contains(".mpeg") ||
                VideoName.Contains(".AVI") || VideoName.Contains(".MPG") || VideoName.Contains(".MPEG"))
                req.ContentType = "video/mpeg";
            else if (VideoName.Contains(".wmv") || VideoName.Contains(".WMV"))
                req.ContentType = "video/x-ms-wmv";
            else if (VideoName.Contains(".mov") || VideoName.Contains(".MOV"))
                req.ContentType = "video/quicktime";
            else if (VideoName.Contains(".mp4") || VideoName.Contains(".MP4"))
                req.ContentType = "video/mp4";
            else if (VideoName.Contains(".swf"))
                req.ContentType = "application/x-shockwave-flash";
            else if (VideoName.Contains(".flv"))
                req.ContentType = "video/x-flv";
            else if (VideoName.Contains(".3gp") || VideoName.Contains(".3GP"))
                req.ContentType = "video/3gpp";
            else if (VideoName.Contains(".mts") || VideoName.Contains(".MTS") ||
                     VideoName.Contains(".m2ts") || VideoName.Contains(".M2TS"))
                req.ContentType = "video/*";
            // ContentLength is fixed to the file size and write buffering is off, so the body goes
            // straight to the network and must match that length.
            req.ContentLength = info.Length;
            req.Timeout = int.MaxValue;
            req.AllowAutoRedirect = false;
            req.AllowWriteStreamBuffering = false;
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += new EventHandler(Timer_tick_Progress);

            total = info.Length;

            // The control values are copied into a tuple here and passed to the task as its state,
            // so the task body never reads the controls.
            string title = VimeoTitle.Text;
            string desc = VimeoDescription.Text;
            string tags = VimeoTags.Text;
            bool isdownloadable = (bool)Downloadable.IsChecked;
            int index = Private.SelectedIndex;
            string password = passwordbox.Password;
            Tuple<string,string,string,bool,string,int> param = 
                new Tuple<string,string,string,bool,string,int>(title,desc,tags,isdownloadable,password,index);


            // Writes the file to the ticket endpoint, then completes the upload and applies title,
            // description, tags, download setting and privacy, in that order.
            task = new Task((t) =>
            {
                filestream = new System.IO.FileStream(VideoName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                Tuple<string, string, string, bool, string, int> p = t as Tuple<string, string, string, bool, string, int>;

                using (Stream stream = req.GetRequestStream())
                {
                    int buffsize = 32768;
                    byte[] data = new byte[buffsize];

                    // The loop runs length/32768 + 1 times. A 100000-byte file gives 4 passes:
                    // three of 32768 bytes and a last one of 1696. A 65536-byte file gives 3
                    // passes, and the last reads 0 bytes and writes nothing.
                    for (int i = 0; i < (info.Length / buffsize) + 1; i++)
                    {
                        data = new byte[buffsize];
                        int read = filestream.Read(data, 0, buffsize);
                        if (read == -1)
                        {
                            break;
                        }
                        stream.Write(data, 0, read);
                        // When cancelled, the method returns before GetResponse, so no completion
                        // call or metadata update follows.
                        if (tokenSource.Token.IsCancellationRequested) return;
                    }
                }

                try
                {
                    wr = (HttpWebResponse)req.GetResponse();


                    video_id = win.Vimeo_Client.vimeo_videos_upload_complete(VideoName, ticket);

                    // Upload_Uploadfinished is raised with the video URL here, before the title,
                    // description, tags and privacy are applied.
                    VideoInsert_RespsonseReceived(video_id);

                    win.Vimeo_Client.vimeo_videos_setTitle(video_id, p.Item1);
                    win.Vimeo_Client.vimeo_videos_setDescription(video_id, p.Item2);


                    // Each ';'-separated part is sent as its own tag. For example, "a;b;" sends
                    // "a", "b" and an empty string.
                    string[] strtag = p.Item3.Split(';');
                    foreach (string tag in strtag)
                    {
                        win.Vimeo_Client.vimeo_videos_addTags(tag, video_id);
                    }

                    win.Vimeo_Client.vimeo_videos_setDownloadPrivacy(video_id, p.Item4);


                    // Any index outside 0–4, such as -1 when nothing is selected, falls back to
                    // the only-me parameter.
                    string purl = Properties.Resources.RES_strPrivacy_Onlyme_param;
                    string uid = null;
                    switch (p.Item6)
                    {
                        case 0:
                            purl = Properties.Resources.RES_strPrivacy_Anyone_param;
                            break;
                        case 1:
                            purl = Properties.Resources.RES_strPrivacy_Onlyme_param;
                            break;
                        case 2:
                            purl = Properties.Resources.RES_strPrivacy_OnlypeopleIfollow_param;
                            break;
                        case 3:
                            purl = Properties.Resources.RES_strPrivacy_OnlypeopleIchoose_param;
                            uid = win.Vimeo_Client.UserId;
                            break;
                        case 4:
                            purl = Properties.Resources.RES_strPrivacy_Onlypeoplewithapassword_param;
                            break;
                    }
                    // The password from the tuple is passed whatever privacy option was chosen.
                    win.Vimeo_Client.vimeo_videos_setPrivacy(video_id, purl, uid, p.Item5);

                }
                catch (WebException we)
                {

                    // Only WebException is handled here. When no video id was obtained, finished
                    // is reported with an empty URL.
                    wr = (HttpWebResponse)we.Response;
                    uploadFailed = true;
                    if (video_id == string.Empty)
                        VideoInsert_RespsonseReceived(null);
                }
            }, param, tokenSource.Token);

            (this.Parent as Window).DialogResult = true;

        }


        /// <summary>
        /// Throttling counter for VideoInsert_ProgressChanged.
        /// </summary>
        int counter = 0;
        /// <summary>
        /// Runs every 100 ms while Execute runs, reporting how many bytes have been read from the
        /// file so far.
        /// </summary>
        private void Timer_tick_Progress(object sender, EventArgs e)
        {
            bool isCancelled = false;

            long position = filestream.Position;
            if (position > total)
            {
                timer.Stop();
                if (Upload_Uploadfinished != null)
                    Upload_Uploadfinished(string.Empty);
                return;
            }

            // The handler can set isCancelled through the ref argument to ask for the upload to
            // stop.
            if (Upload_ProgressChanged != null)
                Upload_ProgressChanged((ulong)position, 0, ref isCancelled);
            if (isCancelled)
            {
                tokenSource.Cancel();
                if (task != null)
                {
                    try
                    {
                        // Waits up to 5 seconds for the task. Exceptions from the wait are
                        // ignored, and the finally block always clears the task and reports an
                        // empty result.
                        task.Wait(new TimeSpan(0, 0, 5));
                    }
                    catch
                    {

                    }
                    finally
                    {
                        task = null;
                        VideoInsert_RespsonseReceived(null);
                    }
                }
            }

        }




        Task task = null;
        /// <summary>
        /// Manual-reset event that Authorize waits on and that the authorization window's closed
        /// event sets.
        /// </summary>
        ManualResetEvent auReset3 = new ManualResetEvent(false);
        /// <summary>
        /// Returns true only if login succeeds after the OAuth exchange. The token JSON is then
        /// stored under presetid, not under id.
        /// </summary>
        async Task<bool> AuthrizeProc(string id, AutorizationWindow win)
        {
            await Authorize(win);

            if (win.Vimeo_Client.Login())
            {
                string json = win.MakeOauthJson();
                this.SetService(this.presetid, json);
                return true;
            }

            LrdMessageBox box = new LrdMessageBox(
                Properties.Resources.RES_strError,
                Properties.Resources.RES_strErrorAuth,
                Properties.Resources.RES_strErrorAuthDesc,
                System.Drawing.SystemIcons.Error,
                MessageBoxButton.OK, string.Empty,
                Properties.Resources.Culture, null);
            // The message box has no owner, unlike the other error boxes in Click_Upload.
            box.Show();

            return false;
        }


        /// <summary>
        /// Reports only on every 20th call: counter 0 reports and becomes 1, it then counts up to
        /// 20 and resets to 0, so calls 1, 21, 41 and so on report. The total parameter hides the
        /// field of the same name.
        /// </summary>
        void VideoInsert_ProgressChanged(int current, int total)
        {
            bool isCancelled = false;
            // current at or above total counts as finished and skips both reporting and the cancel
            // check.
            if (current >= total)
            {
                if (Upload_Uploadfinished != null)
                    Upload_Uploadfinished(String.Empty);
                return;
            }

            if (counter == 0)
            {
                if (Upload_ProgressChanged != null)
                    Upload_ProgressChanged((ulong)current, 0, ref isCancelled);
                counter++;
            }
            else
            {
                counter++;
                if (counter == 20)
                    counter = 0;
            }
            if (isCancelled)
            {
                tokenSource.Cancel();
                if (task != null)
                {
                    try
                    {
                        // Same cancel sequence as the timer handler, but the wait is limited to 3
                        // seconds.
                        task.Wait(new TimeSpan(0, 0, 3));
                    }
                    catch
                    { 
                    }
                    finally
                    {
                        task = null;
                        VideoInsert_RespsonseReceived(null);
                    }
                }
            }
        }


        void VideoInsert_RespsonseReceived(string obj)
        {
            // Clearing the timer lets Execute's null check skip stopping it a second time.
            if (timer != null) timer.Stop();
            timer = null;
            filestream.Dispose();

            if (Upload_Uploadfinished != null)
                Upload_Uploadfinished(obj == null ? string.Empty : "https://vimeo.com/" + obj);

            task = null;

        }

        /// <summary>
        /// Closing the dialog with false means no task is created, so Execute is not expected to
        /// run.
        /// </summary>
        private void Click_Cancel(object sender, RoutedEventArgs e)
        {
            (this.Parent as Window).DialogResult = false;
        }

        /// <summary>
        /// The closed handler is attached before OAuth starts, so the event cannot be missed. The
        /// blocking WaitOne runs on a pool thread, keeping the caller's thread free.
        /// </summary>
        async Task Authorize(AutorizationWindow win)
        {
            auReset3.Reset();
            StartNaviGation nav = win.GetWindow();
            nav.closed += new RoutedEventHandler(Auhorize_Window_Closed);
            win.oauthStart();

            await Task.Run(
                () =>
                {
                    return auReset3.WaitOne();
                }
                );
            // The verifier is read only after the window has closed, then exchanged for the access
            // token.
            string VerifierKey = nav.VerifierKey;
            win.Vimeo_Client.GetAccessToken(VerifierKey);
        }
        private void Auhorize_Window_Closed(object sender, RoutedEventArgs e)
        {
            auReset3.Set();
        }


        /// <summary>
        /// Updates password controls for the chosen privacy and sends the current choices as JSON
        /// through UpdateParameter; the constructor reads that JSON back as its setting argument.
        /// </summary>
        private void SectedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // Index 4 (password) shows the password box, index 3 shows only the warning text,
                // and every other index hides both.
                if (this.Private.SelectedIndex == 4)
                {
                    this.PassLabel.Text = Properties.Resources.RES_strPassword;
                    this.PassLabel.Visibility = Visibility.Visible;
                    this.passwordbox.Visibility = Visibility.Visible;
                }

                else if (this.Private.SelectedIndex == 3)
                {
                    this.PassLabel.Text = Properties.Resources.RES_strWarningChoose;
                    this.PassLabel.Visibility = Visibility.Visible;
                    this.passwordbox.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.PassLabel.Visibility = Visibility.Hidden;
                    this.passwordbox.Visibility = Visibility.Hidden;

                }


                // With nothing selected, "privates" is left out and the constructor then defaults
                // to index 0.
                if (this.Private.SelectedIndex != -1)
                    dic.Add("privates", this.Private.SelectedIndex.ToString());
                // bool?.ToString() gives "True" or "False", or an empty string when the box is
                // unchecked-null.
                dic.Add("downloadable", this.Downloadable.IsChecked.ToString());
                dic.Add("ID", presetid);


                string json = Json.CreateJson(dic).ToString();

                if (UpdateParameter != null)
                    UpdateParameter(json);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens the clicked link through the shell instead of inside the control, and shows a
        /// failure message if that fails.
        /// </summary>
        private void req_navigation(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));

            }
            catch (Exception ex)
            {
                LrdMessageBox box = new LrdMessageBox(
                    Properties.Resources.RES_strError,
                    Properties.Resources.RES_strError,
                    ex.Message,
                    System.Drawing.SystemIcons.Error,
                    MessageBoxButton.OK, null,
                    Properties.Resources.Culture, null);
                box.Show(true);
            }
            // Marking the event handled stops the hyperlink from also trying to navigate on its
            // own.
            e.Handled = true;
        }

    }

}
