// Stand-in for the Vimeo.API client library (a .NET wrapper of Vimeo's "advanced API" v2), with only the
// members the Vimeo plug-in calls. Each call is an HTTP POST of a form (method=vimeo.…, format=json, the
// consumer key, the token and the method's parameters) to the address that the application setting
// "VimeoApiAddress" gives (appSettings of the program's .config); the reply is JSON with "stat":"ok" and
// the method's fields. Requests are not OAuth-signed. Sign-in: a request token, the page
// "authorize?oauth_token=…" beside the address, then the verifier the browser brings back. With no
// address set every call fails: Login gives false, the other calls throw WebException or give null.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace Vimeo.API
{
    /// <summary>An upload ticket: the address the video file is PUT to.</summary>
    public class Ticket
    {
        public string id;
        public string endpoint;
    }

    public class VimeoClient
    {
        public class vimeo_videos_upload_getQuotaResponse
        {
            public long free;
            public bool hd_quota;
            public bool sd_quota;
        }

        private readonly string consumerKey;
        private readonly string consumerSecret;
        private string token = string.Empty;
        private string tokenSecret = string.Empty;

        public VimeoClient(string consumerKey, string consumerSecret)
        {
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
        }

        /// <summary>The signed-in user's id, set by Login.</summary>
        public string UserId { get; private set; }

        /// <summary>The current token pair (the request token during the browser sign-in).</summary>
        public string Token { get { return token; } }
        public string TokenSecret { get { return tokenSecret; } }

        /// <summary>Signs in with a stored token pair.</summary>
        public bool Login(string token, string tokenSecret)
        {
            this.token = token ?? string.Empty;
            this.tokenSecret = tokenSecret ?? string.Empty;
            return Login();
        }

        /// <summary>Checks the current token with vimeo.test.login; false on any failure.</summary>
        public bool Login()
        {
            try
            {
                var user = Child(Call("vimeo.test.login"), "user");
                UserId = Text(user, "id");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a request token (vimeo.oauth.getRequestToken, the callback being the API address)
        /// and gives the address of the page where the user allows it: "authorize?oauth_token=…"
        /// beside the API address. Null on any failure.
        /// </summary>
        public string GetAuthorizeUrl()
        {
            try
            {
                string address = ConfigurationManager.AppSettings["VimeoApiAddress"];
                var reply = Call("vimeo.oauth.getRequestToken", "oauth_callback", address);
                token = Text(reply, "oauth_token");
                tokenSecret = Text(reply, "oauth_token_secret");
                return new Uri(new Uri(address), "authorize?oauth_token=" + HttpUtility.UrlEncode(token)).AbsoluteUri;
            }
            catch (WebException)
            {
                return null;
            }
        }

        /// <summary>
        /// Exchanges the verifier of the browser sign-in for the access token pair; on failure the
        /// token stays as it was, and Login tells.
        /// </summary>
        public void GetAccessToken(string verifier)
        {
            try
            {
                var reply = Call("vimeo.oauth.getAccessToken", "oauth_verifier", verifier);
                token = Text(reply, "oauth_token");
                tokenSecret = Text(reply, "oauth_token_secret");
            }
            catch (WebException)
            {
            }
        }

        public Ticket vimeo_videos_upload_getTicket()
        {
            try
            {
                var ticket = Child(Call("vimeo.videos.upload.getTicket"), "ticket");
                return new Ticket { id = Text(ticket, "id"), endpoint = Text(ticket, "endpoint") };
            }
            catch (WebException)
            {
                return null;
            }
        }

        public vimeo_videos_upload_getQuotaResponse vimeo_videos_upload_getQuota()
        {
            try
            {
                var user = Child(Call("vimeo.videos.upload.getQuota"), "user");
                return new vimeo_videos_upload_getQuotaResponse
                {
                    free = Convert.ToInt64(Child(user, "upload_space")["free"]),
                    hd_quota = Flag(user, "hd_quota"),
                    sd_quota = Flag(user, "sd_quota")
                };
            }
            catch (WebException)
            {
                return null;
            }
        }

        /// <summary>Ends the upload of a ticket and gives the new video's id.</summary>
        public string vimeo_videos_upload_complete(string filename, Ticket ticket)
        {
            var reply = Call("vimeo.videos.upload.complete", "ticket_id", ticket.id, "filename", Path.GetFileName(filename));
            return Text(Child(reply, "ticket"), "video_id");
        }

        public bool vimeo_videos_setTitle(string video_id, string title)
        {
            return Call("vimeo.videos.setTitle", "video_id", video_id, "title", title) != null;
        }

        public bool vimeo_videos_setDescription(string video_id, string description)
        {
            return Call("vimeo.videos.setDescription", "video_id", video_id, "description", description) != null;
        }

        public bool vimeo_videos_addTags(string tags, string video_id)
        {
            return Call("vimeo.videos.addTags", "video_id", video_id, "tags", tags) != null;
        }

        public bool vimeo_videos_setDownloadPrivacy(string video_id, bool download)
        {
            return Call("vimeo.videos.setDownloadPrivacy", "video_id", video_id, "download", download ? "1" : "0") != null;
        }

        public bool vimeo_videos_setPrivacy(string video_id, string privacy, string users, string password)
        {
            return Call("vimeo.videos.setPrivacy", "video_id", video_id, "privacy", privacy, "users", users, "password", password) != null;
        }

        /// <summary>
        /// Posts one method call with its name/value pairs and gives the reply; a reply whose stat is
        /// not "ok" throws WebException, as does a missing address.
        /// </summary>
        private Dictionary<string, object> Call(string method, params string[] args)
        {
            string address = ConfigurationManager.AppSettings["VimeoApiAddress"];
            if (string.IsNullOrEmpty(address))
                throw new WebException("VimeoApiAddress is not set");

            var form = new List<string> { "method=" + method, "format=json", "oauth_consumer_key=" + HttpUtility.UrlEncode(consumerKey), "oauth_token=" + HttpUtility.UrlEncode(token) };
            for (int i = 0; i + 1 < args.Length; i += 2)
                form.Add(args[i] + "=" + HttpUtility.UrlEncode(args[i + 1] ?? string.Empty));
            byte[] body = Encoding.UTF8.GetBytes(string.Join("&", form));

            var req = (HttpWebRequest)WebRequest.Create(address);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = body.Length;
            using (Stream s = req.GetRequestStream())
                s.Write(body, 0, body.Length);

            string text;
            using (var res = req.GetResponse())
            using (var reader = new StreamReader(res.GetResponseStream(), Encoding.UTF8))
                text = reader.ReadToEnd();

            var reply = new JavaScriptSerializer().DeserializeObject(text) as Dictionary<string, object>;
            if (reply == null || Text(reply, "stat") != "ok")
                throw new WebException(method + " failed");
            return reply;
        }

        private static Dictionary<string, object> Child(Dictionary<string, object> obj, string name)
        {
            object o;
            if (obj.TryGetValue(name, out o) && o is Dictionary<string, object>)
                return (Dictionary<string, object>)o;
            throw new WebException("no " + name + " in the reply");
        }

        private static string Text(Dictionary<string, object> obj, string name)
        {
            object o;
            return obj.TryGetValue(name, out o) && o != null ? Convert.ToString(o) : string.Empty;
        }

        private static bool Flag(Dictionary<string, object> obj, string name)
        {
            string s = Text(obj, name);
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
