// Stand-in for a site plugin DLL, which users bring: the browser hooks of PluginBase over
// AltScript.CHttpClient; everything else is PluginBase's, driven by the site INI.
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Http;
using AltScript;
using javrenamelib;

namespace SitePlugin
{
    public class StubSitePlugin : PluginBase
    {
        private CHttpClient Client;

        public override string GetPluginName()
        {
            return "StubSitePlugin";
        }

        public override string GetSiteName()
        {
            return GetSiteName(0);
        }

        /// <summary>
        /// Keeps the client of an earlier call, so the age check's cookies last into the search.
        /// </summary>
        public override void InitializeBrowser()
        {
            base.InitializeBrowser();
            if (Client == null)
            {
                Client = new CHttpClient { Encoding = GetPageEncoding() };
            }
        }

        public override void UniitializeBrowser()
        {
            base.UniitializeBrowser();
            Client?.Dispose();
            Client = null;
        }

        protected override string DownloadAsString(string url, string Referer)
        {
            RequestCountCheck();
            Client.Referer = Referer;
            return Client.DownloadString(new Uri(url));
        }

        /// <summary>
        /// An image that cannot be downloaded gives null, which PluginBase skips, keeping the title.
        /// </summary>
        protected override byte[] DownloadAsData(string url, string Referer)
        {
            RequestCountCheck();
            Client.Referer = Referer;
            try
            {
                return Client.DownloadData(new Uri(url));
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }

        public override Hashtable GetHeadersFromBrowser()
        {
            var headers = Client.GetRequestHeaders();
            foreach (var key in headers.Keys.Cast<object>().ToArray())
            {
                headers[key] = ((System.Collections.Generic.IEnumerable<string>)headers[key]).ToArray();
            }
            return headers;
        }

        public override void SetHeadersToBrowser(Hashtable headers)
        {
            Client.SetRequestHeaders(headers);
        }

        public override CookieContainer GetCookiesFromBrowser()
        {
            return Client.Cookie;
        }

        /// <summary>
        /// PluginBase hands back the container that GetCookiesFromBrowser gave, the client's own,
        /// so its cookies are in place already.
        /// </summary>
        public override void SetCookiesToBrowser(CookieContainer cookie)
        {
        }
    }
}
