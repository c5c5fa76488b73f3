using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;

namespace javrenamelib
{
    /// <summary>
    /// Runs a site's AgeCheckPrepareScript. Its first argument names the step:
    ///   nexturl url toppagesource : outputs the gate URL to use;
    ///   headers table             : gets the request headers as a Hashtable, outputs the Hashtable to use;
    ///   cookies url               : outputs cookies for the gate URL, each as "name=value".
    /// A step with no output keeps what there was.
    /// </summary>
    public class SiteAgeCheckPreProcessor : PowerShellWrapper
    {
        private string Script = "";

        public SiteAgeCheckPreProcessor(string scriptfile)
        {
            Script = scriptfile;
        }

        private object[] Call(params object[] args)
        {
            object[] result = new object[] { };
            if (File.Exists(Script))
            {
                Run(ps1 =>
                {
                    ps1.AddCommand(Script);
                    foreach (var a in args)
                    {
                        ps1.AddArgument(a);
                    }
                    result = ps1.Invoke().Where(o => o != null).Select(o => o.BaseObject).ToArray();
                });
            }
            return result;
        }

        public string GetNextURL(string url, string toppagesource)
        {
            return Call("nexturl", url, toppagesource).Select(o => o?.ToString() ?? "").LastOrDefault(s => s.Length > 0) ?? url;
        }

        public Hashtable GetHTTPHeaders(in Hashtable headers)
        {
            var result = Call("headers", headers).OfType<Hashtable>().FirstOrDefault();
            if (result == null)
            {
                return headers;
            }
            // Values stay strings or string arrays, as the browser hooks take them.
            foreach (var key in result.Keys.Cast<object>().ToArray())
            {
                result[key] = result[key] is object[] list ? list.Select(a => a?.ToString() ?? "").ToArray() : (object)(result[key]?.ToString() ?? "");
            }
            return result;
        }

        public void GetCookies(string url, CookieContainer cookies)
        {
            foreach (var cookie in Call("cookies", url).Select(o => o?.ToString() ?? "").Where(s => s.Contains("=")))
            {
                cookies.SetCookies(new Uri(url), cookie);
            }
        }
    }
}
