using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Days.Tools;
using Vimeo.API;

namespace LrdForVimeoAPI
{
    /// <summary>
    /// The Vimeo sign-in of the upload dialog: holds the client (consumer key and secret from the
    /// appSettings VimeoConsumerKey and VimeoConsumerSecret), opens the browser window on the
    /// authorization page and gives the signed-in token pair as JSON for the host to store.
    /// </summary>
    public class AutorizationWindow
    {
        private StartNaviGation window;

        public AutorizationWindow()
        {
            Vimeo_Client = new VimeoClient(ConfigurationManager.AppSettings["VimeoConsumerKey"], ConfigurationManager.AppSettings["VimeoConsumerSecret"]);
        }

        public VimeoClient Vimeo_Client { get; private set; }

        public StartNaviGation GetWindow()
        {
            window = new StartNaviGation();
            return window;
        }

        /// <summary>Shows the sign-in window on the authorization page (blank when no page could be had).</summary>
        public void oauthStart()
        {
            string url = Vimeo_Client.GetAuthorizeUrl();
            if (url != null)
                window.Navigate(new Uri(url));
            window.Show();
        }

        public string MakeOauthJson()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("token", Vimeo_Client.Token);
            dic.Add("token_secret", Vimeo_Client.TokenSecret);
            return Json.CreateJson(dic).ToString();
        }
    }

    /// <summary>
    /// The browser window of the sign-in. When the service sends the browser back with an
    /// oauth_verifier, it keeps the verifier and closes; closed is raised however it closes.
    /// </summary>
    public class StartNaviGation : Window
    {
        private WebBrowser browser = new WebBrowser();

        public event RoutedEventHandler closed;

        public string VerifierKey { get; private set; }

        public StartNaviGation()
        {
            Width = 700;
            Height = 700;
            Topmost = true;
            Content = browser;
            browser.Navigating += new NavigatingCancelEventHandler(Browser_Navigating);
            Closed += (sender, e) =>
            {
                if (closed != null)
                    closed(this, new RoutedEventArgs());
            };
        }

        public void Navigate(Uri uri)
        {
            browser.Navigate(uri);
        }

        private void Browser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            string verifier = HttpUtility.ParseQueryString(e.Uri.Query)["oauth_verifier"];
            if (string.IsNullOrEmpty(verifier))
                return;
            VerifierKey = verifier;
            e.Cancel = true;
            Close();
        }
    }
}
