/*
 * Signs a user in to a web service with OAuth 2.0 and keeps the resulting tokens in a static table
 * shared by every instance. Oauth2 loads saved tokens through the host's GetServiceInfo hook and
 * checks them, renewing from the refresh token when needed. When nothing is saved, or renewal
 * fails, it opens a browser window on its own thread to get an authorization code and exchanges it
 * for tokens. New tokens go back to the host through SetServiceInfo. The Google entry then feeds
 * an authenticator that other code gets from the static getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using DotNetOpenAuth.OAuth2;

using Google.Apis.Authentication;
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;

using System.Windows;
using System.Windows.Navigation;
using System.Windows.Controls;
using System.Windows.Threading;

using Days.Tools;


namespace PritaRex
{
    public class GarsavelOauth2
    {
        /// <summary>
        /// Host hooks for persistent storage, keyed by preset name. The payload is a JSON object
        /// with ID, email, refresh_token and access_token. When a hook is unset, nothing is loaded
        /// or saved.
        /// </summary>
        public delegate string GetServiceInfoHanlder(string name);
        public GetServiceInfoHanlder GetServiceInfo;
        public delegate void SetServiceInfoHanlder(string name, string context);
        public SetServiceInfoHanlder SetServiceInfo;
        public class ServiceInformation
        {
            public String Server_uri;	          //認証URI
            public String Token_uri;              //トークンURI
            public String Valid_token_uri;        //トークン有効性確認URI
            public String UserInfo_uri;           //ユーザー情報取得URI
            public String Revoke_uri;             //トークン無効化URI
            public String scope;                  //API使用許可範囲
            public String redirect_uri;           //リダイレクトURI
            public String client_id;              //クライアントID
            public String client_secret;          //クライアントIDのシークレット
            public String refresh_token;	      //リフレッシュトークン
            public String access_token;		      //アクセストークン
            public String userId;                 //ユーザーID
            public String email;                  //メールアドレス
        }

        /// <summary>
        /// Per-service settings and tokens keyed by "Google" or "Vimeo", shared by all instances
        /// and static methods. Entries are only added, never replaced, so tokens stay between
        /// calls.
        /// </summary>
        static Dictionary<string, ServiceInformation> ServiceInfo = new Dictionary<string, ServiceInformation>();

        /// <summary>
        /// Signals the end of the browser sign-in: either a code was found in the page title or the
        /// window closed. GetAuthorizationCode resets it and waits on it, and StartNaviGation sets
        /// it.
        /// </summary>
        static AutoResetEvent auReset = new AutoResetEvent(false);

        /// <summary>
        /// Order matters: InitializeServiceInfo picks entries by index, and GetAuthorization uses
        /// all five.
        /// </summary>
        static string[] SCOPES = {
            "https://www.googleapis.com/auth/userinfo.profile",  // ユーザープロフィールへのアクセス権限
            "https://www.googleapis.com/auth/drive",  // 書き込みも含めたGoogle ドライブへのアクセス権限
            "https://www.googleapis.com/auth/userinfo.email",  // メールアドレスへのアクセス権限
            "https://www.googleapis.com/auth/youtube",  // 書き込みも含めたYoutubeへのアクセス権限
            "https://www.googleapis.com/auth/youtube.upload"  // 書き込みも含めたYoutubeサービスへの動画アップロード権限
        };

        static string[] MSSCOPES = {
            "wl.basic",
            "wl.skydrive",
            "wl.signin",
            "wl.offline_access"
        };

        private object syncObj = new object();

        public GarsavelOauth2()
        {
        }

        /// <summary>
        /// If the host has stored data for preset_name, the tokens are loaded and checked, and
        /// renewed from the refresh token when the check fails. Otherwise, or when the refresh
        /// token is refused, the browser consent flow runs. Either way the Google authenticator is
        /// rebuilt at the end.
        /// </summary>
        public void Oauth2(String service_name,string preset_name)
        {
            // Holds syncObj for the whole sign-in so two calls cannot run the browser flow or
            // token renewal at the same time. The lock is released in the finally block.
            System.Threading.Monitor.Enter(syncObj);
            try
            {

            // Runs on every call but only fills missing entries, so a repeat call keeps the tokens
            // already held.
            InitializeServiceInfo();

            bool OauthFlg = false;

            string json = String.Empty;
            if (GetServiceInfo != null)
            {
                json = GetServiceInfo(preset_name);
            }
            // Any non-empty string from the hook counts as saved sign-in data, and each key it
            // lacks leaves the current value as it was.
            if (json != String.Empty)
            {
                // service_name must be "Google" or "Vimeo"; any other name throws
                // KeyNotFoundException, which only the finally block sees.
                var si = ServiceInfo[service_name];

                var item = Json.Parse(json);
                if (item.IsDefined("ID"))
                {
                    si.userId = item.ID;
                }
                if (item.IsDefined("email"))
                {
                    si.email = item.email;
                }
                if (item.IsDefined("refresh_token"))
                {
                    si.refresh_token = item.refresh_token; ;
                }
                if (item.IsDefined("access_token"))
                {
                    si.access_token = item.access_token;
                }

                OauthFlg = true;
            }
            // Target of the goto below. The consent path swallows its own exceptions and never
            // jumps, so the retry happens at most once.
            SignIn:
            if (!OauthFlg)
            {
                try
                {
                    // The token exchange runs only when a code came back. A failed exchange leaves
                    // the old tokens and skips the save.
                    if (GetAuthorizationCode(service_name))
                    {
                        GetAccessTokenFromAuthorizationCode(service_name);
                        GetUserInformation(service_name);

                        var si = ServiceInfo[service_name];
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ID",si.userId.ToString());
                        dic.Add("email", si.email);
                        dic.Add("refresh_token", si.refresh_token);
                        dic.Add("access_token", si.access_token);
                        string result = Json.CreateJson(dic).ToString();
                        if (SetServiceInfo != null)
                        {
                            SetServiceInfo(preset_name, result);
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                bool Valid = false;

                try
                {
                    // An exception here counts as an invalid token, and the refresh path runs.
                    Valid = CheckValidToken(service_name);
                }
                catch
                {
                }

                if (!Valid)
                {
                    try
                    {
                        GetAccessTokenFromRefreshToken(service_name);
                        GetUserInformation(service_name);

                        var si = ServiceInfo[service_name];
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("ID", si.userId.ToString());
                        dic.Add("email", si.email);
                        dic.Add("refresh_token", si.refresh_token);
                        dic.Add("access_token", si.access_token);

                        string result = Json.CreateJson(dic).ToString();
                        if (SetServiceInfo != null)
                        {
                            SetServiceInfo(preset_name, result);
                        }
                    }
                    catch
                    {
                        // The refresh token was refused (revoked or expired): the user signs in
                        // again through the consent window.
                        OauthFlg = false;
                        goto SignIn;
                    }
                }
            }

            // Runs on every path, even after a failed sign-in, so the authenticator is built from
            // whatever tokens are held now.
            GetCredential(service_name);
            }
            finally
            {
            System.Threading.Monitor.Exit(syncObj);
            }
        }

        /// <summary>
        /// Shared authenticator built by GetCredential and returned by both static getters. It
        /// stays null until Oauth2 has run for "Google".
        /// </summary>
        static IAuthenticator credi;

        static private void InitializeServiceInfo()
        {
            if (!ServiceInfo.ContainsKey("Google"))
            {
                // Server_uri opens Google's logout page, and its continue parameter points to the
                // auth endpoint. That is why GetAuthorizationCode percent-encodes the separators
                // it appends: they stay part of the continue value. The scope is joined with
                // "%2B", an encoded '+', and uses SCOPES 0, 3, 2 and 4, which leaves out drive.
                // The redirect URI selects the out-of-band flow, which shows the code in the page
                // title.
                ServiceInfo.Add(
                    "Google",
                    new ServiceInformation
                    {
                        Server_uri = "https://accounts.google.com/o/logout?continue=https://accounts.google.com/o/oauth2/auth",
                        Token_uri = "https://accounts.google.com/o/oauth2/token",
                        Valid_token_uri = "https://www.googleapis.com/oauth2/v1/tokeninfo",
                        UserInfo_uri = "https://www.googleapis.com/oauth2/v1/userinfo",
                        Revoke_uri = "https://accounts.google.com/o/oauth2/revoke",
                        scope = SCOPES[0] + "%2B" + SCOPES[3] + "%2B" + SCOPES[2] + "%2B" + SCOPES[4],
                        redirect_uri = "urn:ietf:wg:oauth:2.0:oob",
                        client_id = "YOUR_GOOGLE_CLIENT_ID",
                        client_secret = "YOUR_GOOGLE_CLIENT_SECRET",
                        refresh_token = "",
                        access_token = "",
                        userId = ""
                    }
                );
            }

            if (!ServiceInfo.ContainsKey("Vimeo"))
            {
                ServiceInfo.Add(
                    "Vimeo",
                    new ServiceInformation
                    {
                        Server_uri = "https://api.vimeo.com/oauth/authorize",
                        Token_uri = "https://api.vimeo.com/oauth/request_token",
                        Valid_token_uri = "https://api.vimeo.com/oauth/access_token",
                        UserInfo_uri = "",
                        Revoke_uri = "",
                        scope = "",
                        redirect_uri = "https://oauth.live.com/desktop",
                        client_id = "YOUR_VIMEO_CLIENT_ID",
                        client_secret = "YOUR_VIMEO_CLIENT_SECRET",
                        refresh_token = "",
                        access_token = "",
                        userId = ""
                    }
                );
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException unless InitializeServiceInfo has run, that is, unless Oauth2
        /// was called first.
        /// </summary>
        public static string GetGoogleClientID()
        {
            return ServiceInfo["Google"].client_id;
        }

        public static IAuthenticator GetGoogleAuthenticator()
        {
            return credi;
        }

        public static IAuthenticator GetGoogleAuthenticatorSt()
        {
            return credi;
        }

        /// <summary>
        /// Returns the token last stored for the service. GetAuthorization updates it each time the
        /// authenticator refreshes.
        /// </summary>
        public static string GetAccessToken(string service_name)
        {
            var si = ServiceInfo[service_name];
            return si.access_token;
        }

        /// <summary>
        /// Only "Google" builds an authenticator. Every other name returns false and leaves credi
        /// as it was.
        /// </summary>
        public bool GetCredential(string service_name)
        {
            var si = ServiceInfo[service_name];

            if (service_name == "Google")
            {
                var provider = new NativeApplicationClient(GoogleAuthenticationServer.Description);
                provider.ClientIdentifier = si.client_id;
                provider.ClientSecret = si.client_secret;

                // GetAuthorization is the callback the authenticator calls when it needs
                // authorization state.
                credi = new OAuth2Authenticator<NativeApplicationClient>(provider, GetAuthorization);
                if (credi == null)
                    return false;
                else
                    return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Seeds the state with the stored access and refresh tokens and all five SCOPES, asks the
        /// client for a new access token, and writes it back into the shared entry so
        /// GetAccessToken returns it too.
        /// </summary>
        private DotNetOpenAuth.OAuth2.IAuthorizationState GetAuthorization(NativeApplicationClient arg)
        {
            var move = from i in SCOPES select i;
            IEnumerable<string> scopes = move.AsEnumerable<string>();

            IAuthorizationState state = new AuthorizationState(scopes);

            var si = ServiceInfo["Google"];

            state.AccessToken = si.access_token;
            state.RefreshToken = si.refresh_token;

            arg.RefreshToken(state);
            si.access_token = state.AccessToken;
            return state;
        }

        private bool GetAuthorizationCode(string DName)
        {
            var si = ServiceInfo[DName];

            string url;
            // Services with an empty scope, such as the Vimeo entry, get no scope parameter. %3D
            // and %26 stand for '=' and '&'.
            if (si.scope != "")
            {
                url = si.Server_uri + "?response_type%3Dcode%26scope%3D" + si.scope + "%26";
                url += "redirect_uri%3D" + si.redirect_uri + "%26";
                url += "client_id%3D" + si.client_id;
            }
            else
            {
                url = si.Server_uri + "?response_type%3Dcode%26";
                url += "redirect_uri%3D" + si.redirect_uri + "%26";
                url += "client_id%3D" + si.client_id;
            }

            // Cleared before the thread starts, so an earlier Set cannot end this wait at once.
            auReset.Reset();

            StartNaviGation st = new StartNaviGation(url, DName);
            Thread th = new Thread(st.Run);
            // A WPF window needs an STA thread. As a foreground thread it keeps the process alive
            // until its dialog closes.
            th.IsBackground = false;
            th.Name = DName + "Oauth2";
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
            // Polls every 100 ms and pumps the caller's dispatcher in between, so the calling UI
            // keeps responding while the sign-in window is open.
            while (!auReset.WaitOne(System.TimeSpan.FromMilliseconds(100)))
            {
                DispatcherHelper.DoEvents();
            }
            // Closes the window when the wait ended because a code was found rather than because
            // the user closed it.
            st.Close();

            _auth_code = st._auth_code;

            // An empty code means no code was found on the last page load.
            if (_auth_code == "")
                return false;

            return true;
        }

        public string _auth_code;

        /// <summary>
        /// Hosts a browser window on its own thread and takes the authorization code from the page
        /// title.
        /// </summary>
        public class StartNaviGation
        {
            private Window win;
            private WebBrowser wb;
            /// <summary>
            /// Static, so the constructor's value is what Run navigates to.
            /// </summary>
            static private Uri ur;
            private string Dname;
            public string _auth_code;

            public StartNaviGation(string uri, string service)
            {
                ur = new Uri(uri);
                Dname = service;
            }

            public void Run()
            {
                win = new Window();
                win.SizeToContent = SizeToContent.WidthAndHeight;
                win.Topmost = true;

                Grid grid = new Grid();
                wb = new WebBrowser();
                grid.Width = 700;
                grid.Height = 700;
                grid.Children.Add(wb);
                win.Content = grid;

                wb.Navigate(ur);
                wb.LoadCompleted += new LoadCompletedEventHandler(LoadCompletedEvent_Navi);
                // Blocks this thread until the window closes. Then Set releases the waiting caller
                // even if no code was ever found.
                win.ShowDialog();

                auReset.Set();
            }

            public void Close()
            {
                if (win.IsVisible)
                {
                    // Setting DialogResult on a window shown with ShowDialog closes it. Invoke
                    // runs the change on the window's own thread.
                    win.Dispatcher.Invoke(new Action(()=>
                    {
                        win.DialogResult = true;
                    }));
                }
            }

            public void LoadCompletedEvent_Navi(Object sender, NavigationEventArgs e)
            {
                // Only Google pages are scanned. For other services the wait ends only when the
                // user closes the window.
                if (Dname == "Google")
                {
                    WebBrowser webBrowser = (WebBrowser)sender;
                    mshtml.HTMLDocument doc2 = webBrowser.Document as mshtml.HTMLDocument;
                    string title = (string)doc2.title;

                    // The code is everything after "code=" up to the end of the title. For a title
                    // "Success code=4/xy" the index is 8, so the substring starts at 13 and gives
                    // "4/xy".
                    int index = title.IndexOf("code=");
                    // Each load clears the previous result, so a later page without the marker
                    // empties the code.
                    _auth_code = "";
                    if (index >= 0)
                    {
                        _auth_code = title.Substring(index + 5, title.Length - (index + 5));
                        auReset.Set();
                    }
                }
            }
        }

        public class DispatcherHelper
        {
            /// <summary>
            /// Queues ExitFrame at Background priority, then runs a nested dispatcher frame. Work
            /// with a higher priority, such as input and rendering, runs first, and then ExitFrame
            /// ends the frame.
            /// </summary>
            public static void DoEvents()
            {
                DispatcherFrame df = new DispatcherFrame();
                DispatcherOperation op = System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, exitFrameCallback, df);

                System.Windows.Threading.Dispatcher.PushFrame(df);

                // Aborts the queued callback if the frame ended some other way, so it cannot run
                // later against a finished frame.
                if (op.Status != System.Windows.Threading.DispatcherOperationStatus.Completed)
                {
                    op.Abort();
                }
            }

            private static object ExitFrame(object state)
            {
                DispatcherFrame f = state as DispatcherFrame;
                f.Continue = false;

                return null;
            }
            private static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);
        }

        /// <summary>
        /// Exchanges _auth_code, set by GetAuthorizationCode, for tokens at Token_uri. Errors from
        /// Request are not caught here but by the caller in Oauth2.
        /// </summary>
        private void GetAccessTokenFromAuthorizationCode(string name)
        {
            var si = ServiceInfo[name];

            string reqData = "code=" + _auth_code + "&";
            reqData += "client_id=" + si.client_id + "&";
            reqData += "client_secret=" + si.client_secret + "&";
            reqData += "redirect_uri=" + si.redirect_uri + "&";
            reqData += "grant_type=authorization_code";

            //バイト型配列に変換
            byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(reqData);

            Uri ur = new Uri(si.Token_uri);

            //HttpWebRequest
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(ur);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = postDataBytes.Length;
            req.AllowAutoRedirect = false;

            FriendInfo friend = new FriendInfo();
            Request<FriendInfo>(postDataBytes, req, out friend);

            si.access_token = friend.access_token;
            // Both tokens are replaced with what the server returned, including a null refresh
            // token if the response has none.
            si.refresh_token = friend.refresh_token;
        }

        /// <summary>
        /// Posts the access token to Valid_token_uri and returns true when the response has no
        /// error field. Any failure, including an error HTTP status that makes the request throw,
        /// returns false.
        /// </summary>
        public bool CheckValidToken(string name)
        {
            try
            {
                var si = ServiceInfo[name];
                string reqData = "access_token=" + si.access_token;

                //バイト型配列に変換
                byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(reqData);

                Uri ur = new Uri(si.Valid_token_uri);

                //HttpWebRequest
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(ur);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = postDataBytes.Length;
                req.AllowAutoRedirect = false;

                ValidInfo valid = new ValidInfo();
                Request<ValidInfo>(postDataBytes, req, out valid);

                Console.WriteLine("{0}", valid.error == null ? "OK" : "error");

                return valid.error == null ? true : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only the access token is replaced, and the stored refresh token stays. Exceptions reach
        /// the caller, which in Oauth2 triggers the consent flow.
        /// </summary>
        public void GetAccessTokenFromRefreshToken(string name)
        {
            var si = ServiceInfo[name];

            string reqData = "refresh_token=" + si.refresh_token + "&";
            reqData += "client_id=" + si.client_id + "&";
            reqData += "client_secret=" + si.client_secret + "&";
            reqData += "grant_type=refresh_token";

            //バイト型配列に変換
            byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(reqData);

            Uri ur = new Uri(si.Token_uri);

            //HttpWebRequest
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(ur);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = postDataBytes.Length;
            req.AllowAutoRedirect = false;

            FriendInfo friend = new FriendInfo();
            Request<FriendInfo>(postDataBytes, req, out friend);

            si.access_token = friend.access_token;
        }

        /// <summary>
        /// Posts the refresh token to Revoke_uri. The response body and any error are ignored.
        /// </summary>
        private void RevokeByRefreshToken(string name)
        {
            try
            {
                var si = ServiceInfo[name];
                string reqData = "token=" + si.refresh_token;

                //バイト型配列に変換
                byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(reqData);

                Uri ur = new Uri(si.Revoke_uri);

                //HttpWebRequest
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(ur);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = postDataBytes.Length;
                req.AllowAutoRedirect = false;

                var st = req.GetRequestStreamAsync();
                st.Wait();
                st.Result.Write(postDataBytes, 0, postDataBytes.Length);
                st.Result.Close();

                var tr = req.GetResponseAsync();
                tr.Wait();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads id and email from the user-info endpoint, with the access token in the query
        /// string. On failure the previous userId and email are kept.
        /// </summary>
        private void GetUserInformation(string name)
        {
            try
            {
                var si = ServiceInfo[name];

                Uri ur = new Uri(si.UserInfo_uri + "?access_token=" + si.access_token);

                //HttpWebRequest
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(ur);
                req.Method = "GET";

                WebResponse wr = req.GetResponse();
                using (Stream stream = wr.GetResponseStream())
                {
                    var json = Json.Parse(stream);
                    si.userId = json.id;
                    si.email = json.email;
                }
            }
            catch (Exception)
            {
            }
        }

        // Requestの定型部分を切り出し
        private void Request<Type>(byte[] postDataBytes, HttpWebRequest req, out Type t)
        {
            try
            {
                //ストリームを開いてデータを書き出す
                var st = req.GetRequestStreamAsync();
                st.Wait();
                st.Result.Write(postDataBytes, 0, postDataBytes.Length);
                st.Result.Close();

                var tr = req.GetResponseAsync();
                tr.Wait();

                // The body is read in full and the response closed before parsing, so the
                // connection is released even if parsing fails.
                Stream resSt = tr.Result.GetResponseStream();
                StreamReader sr = new StreamReader(resSt, Encoding.GetEncoding("UTF-8"));
                String responseResult = sr.ReadToEnd();
                sr.Close();

                tr.Result.Close();

                DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(Type));
                // The text is re-encoded as UTF-16, and DataContractJsonSerializer detects that
                // encoding from the bytes.
                byte[] bytesArray = Encoding.Unicode.GetBytes(responseResult);
                MemoryStream memStreamObj = new MemoryStream(bytesArray);
                t = (Type)deserializer.ReadObject(memStreamObj);
                return;
            }
            catch (System.Net.WebException)
            {
                Console.WriteLine("req Error!");
                // Every failure, whether network, HTTP status or parsing, reaches callers as a new
                // WebException with no details of the cause.
                throw new System.Net.WebException();
            }
            catch (Exception)
            {
                Console.WriteLine("req Error!");
                throw new System.Net.WebException();
            }
        }

        /// <summary>
        /// Token endpoint response. Members that are missing from the JSON stay null.
        /// </summary>
        [DataContract]
        public class FriendInfo
        {
            [DataMember]
            public string access_token { get; set; }
            [DataMember]
            public string token_type { get; set; }
            [DataMember]
            public string expires_in { get; set; }
            [DataMember]
            public string id_token { get; set; }
            [DataMember]
            public string refresh_token { get; set; }
        }

        /// <summary>
        /// Token-check response. A null error is what CheckValidToken treats as valid.
        /// </summary>
        [DataContract]
        public class ValidInfo
        {
            [DataMember]
            public string audience { get; set; }
            [DataMember]
            public string scope { get; set; }
            [DataMember]
            public string user_id { get; set; }
            [DataMember]
            public string expires_in { get; set; }
            [DataMember]
            public string error { get; set; }
        }
    }
}
