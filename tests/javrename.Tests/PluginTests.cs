using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using javrenamelib;
using PluginInterface;
using Xunit;

namespace javrename.Tests
{
    /// <summary>
    /// The stub plugin loaded from plugins/stubsite.jrp as the program loads it, against the
    /// stand-in site that the test command serves on 127.0.0.1:8642.
    /// </summary>
    public class PluginTests
    {
        /// <summary>
        /// Full urls in the assertions are built by prefixing paths with this address, and
        /// SearchPackage strips it again with Substring before sorting.
        /// </summary>
        const string Site = "http://127.0.0.1:8642";
        /// <summary>
        /// Holds every debug message of one test; xUnit makes a new instance per test, so each test
        /// starts with an empty log.
        /// </summary>
        readonly StringBuilder Log = new StringBuilder();

        /// <summary>
        /// The jrp names the plugin dll and a default param; a non-null param replaces the jrp's,
        /// so a test can point the plugin at a temporary ini. The result is null when loading fails
        /// or the object is not a PluginBase.
        /// </summary>
        PluginBase Load(string param = null)
        {
            var jrp = new PluginParam(Path.Combine(TestFile.ExeDir, "plugins", "stubsite.jrp"));
            var manager = new javrename.PluginManager();
            // The lock guards the builder in case messages arrive from more than one thread.
            manager.DebugLog += (s, a) => { lock (Log) Log.Append(a.DebugLog); };
            return manager.LoadPlugin(Path.Combine(TestFile.ExeDir, jrp.FileName), param ?? jrp.Param) as PluginBase;
        }

        [Fact]
        public void LoadPlugin_InitializesFromTheJrp()
        {
            var plugin = Load();
            Assert.NotNull(plugin);
            Assert.Equal("StubSite", plugin.GetSiteName());
            Assert.True(((ISitePlugin2)plugin).IsTSVSupported());
            Assert.Contains("StubSitePlugin : Site name is StubSite", Log.ToString());
            Assert.Contains("TitleInfoPrepareScript found", Log.ToString());
        }

        [Fact]
        public void LoadPlugin_FailsWithLogForMissingDllOrTopPage()
        {
            var manager = new javrename.PluginManager();
            manager.DebugLog += (s, a) => Log.Append(a.DebugLog);
            // A dll path that does not exist must give null, not an exception, and log the missing
            // file name.
            Assert.Null(manager.LoadPlugin(Path.Combine(TestFile.ExeDir, "plugins", "none.dll"), "plugins/stubsite.ini"));
            Assert.Contains("none.dll not found", Log.ToString());

            // An ini with a site name but no TopPage fails Initialize, so LoadPlugin returns null
            // and logs both the specific error and the general failure.
            using (new TestFile("plugins/notop.ini", "[generic]\nSiteName=X\n"))
            {
                Assert.Null(Load("plugins/notop.ini"));
                Assert.Contains("[Error] TopPage not set.", Log.ToString());
                Assert.Contains("initialize failure", Log.ToString());
            }
        }

        [Fact]
        public void AgeCheck_GateRequestCarriesTheScriptsHeaderAndCookie()
        {
            // For "/" the site serves a page with the gate link, and for any other path the gate
            // text. AgeCheckURL captures the link's href, and the prepare script is expected to
            // add the header and cookie checked below.
            using (var site = new RecordingSite("<a class=\"agegate\" href=\"/agecheck.html\">18</a>", "gate passed"))
            using (new TestFile("plugins/gate.ini", "[generic]\nSiteName=Gate\nTopPage=" + site.Url + "\nAgeCheckURL=<a class=\"agegate\" href=\"([^\"]+)\"\nAgeCheckPrepareScript=plugins/stubsite_agecheck.ps1\n"))
            {
                var plugin = Load("plugins/gate.ini");
                var vars = plugin.ProcessEnterR18();

                // The captured href /agecheck.html is resolved against the top page url.
                Assert.Equal(site.Url + "agecheck.html", vars.OverTheGateURL);
                Assert.Contains("gate passed", vars.OverTheGateSource);
                Assert.Contains("X-Age-Verified", vars.HttpHeadersAfter);
                Assert.DoesNotContain("X-Age-Verified", vars.HttpHeadersBefore);
                Assert.Equal(new[] { "age_verified=1" }, vars.CookiesAfter);
                // Single also proves that the gate page was fetched exactly once.
                string gate = site.Requests.Single(r => r.StartsWith("GET /agecheck.html"));
                Assert.Contains("X-Age-Verified: 1", gate);
                Assert.Contains("age_verified=1", gate);
                // The first request is the top page, sent before the script set the cookie.
                Assert.DoesNotContain("age_verified", site.Requests.First());

                // After EnterR18 the site has recorded four requests in all, counting those of
                // ProcessEnterR18 above.
                plugin.EnterR18();
                Assert.Equal(4, site.Requests.Count);
            }
        }

        [Fact]
        public void InitializeSession_ScriptTurnsOneCodeIntoTwo()
        {
            // The prepare script turns ABC-001 into the hyphenated and unhyphenated codes, in that
            // order.
            var session = Load().InitializeSession("ABC-001");
            Assert.Equal(new[] { "ABC-001", "ABC001" }, session.SearchProductCodeList);
            Assert.Contains("ProductCodePrepareScript returned.. ", Log.ToString());
        }

        [Fact]
        public void SearchProductCode_FollowsNextPage_FiltersBody_KeepsAUrlOnce()
        {
            var plugin = Load();
            // One result object comes back per search page, the second reached through the
            // next-page link.
            var pages = plugin.SearchProductCode("ABC-001", plugin.InitializeSession("ABC-001"));

            Assert.Equal(new[] { 1, 2 }, pages.Select(p => p.PageNo));
            Assert.Equal(Site + "/search/ABC-001_p2.html", pages[1].SearchURL);
            // The body filter must have taken the おすすめ text out of the page source.
            Assert.DoesNotContain("おすすめ", pages[0].FilteredPageSource);
            var titles = pages.SelectMany(p => p.GetTitleDetails()).Select(t => t.TitleInfo).ToArray();
            // A url already seen is skipped ("Already visited, skip."), so the two pages give two
            // distinct detail urls.
            Assert.Equal(new[] { Site + "/detail/ABC-001.html", Site + "/detail/ABC-001-DX.html" }, titles.Select(t => t.url));
            // The search result keeps the raw title with its 【限定】 prefix; GetTitleDetail later
            // replaces it with the script's version.
            Assert.Equal("【限定】最初の作品", titles[0].Title);
            Assert.Equal(Site + "/img/abc-001ps.png", titles[0].thumburl);
            Assert.Contains("Already visited, skip.", Log.ToString());
        }

        [Fact]
        public void GetTitleDetail_ReadsFieldsImagesAndRunsScript()
        {
            var plugin = Load();
            var detail = plugin.SearchProductCode("ABC-001", plugin.InitializeSession("ABC-001"))[0].GetTitleDetails()[0];

            // GetTitleDetail fills the TitleInfo in place and reports success with true.
            Assert.True(plugin.GetTitleDetail(detail));
            var ti = detail.TitleInfo;
            Assert.Equal("最初の作品", ti.Title);
            Assert.Equal("abc001", ti.siteproductcode);
            Assert.Equal("2021/4/1", ti.releasedate);
            Assert.Equal(new[] { "山田花子", "鈴木一郎" }, ti.cast);
            Assert.Equal(new[] { "ドラマ", "新作" }, ti.genre);
            // Series, seller and label are compared as one array so that a mismatch shows all
            // three at once.
            Assert.Equal(new[] { "はじめてシリーズ", "スタブ映像", "スタブレーベル" }, new[] { ti.Series, ti.seller, ti.label });
            Assert.Equal(Site + "/img/abc-001pl.png", ti.pkgimgurl);
            // The package image bytes were downloaded, and their header is detected as PNG.
            Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, JAVRenameMethods.DetectImageType(ti.PackageImage));
            Assert.NotNull(ti.ThumbnailImage);
            Assert.Equal("StubSite", ti.SiteName);
            Assert.Equal("stub", ti.fixedstr);
            // Section sources are keyed by section name; this page yields only Title.1.
            Assert.Equal(new[] { "Title.1" }, detail.SectionFilteredPageSource.Keys);
            Assert.StartsWith("\n<h1>", detail.SectionFilteredPageSource["Title.1"]);
            // This rewrite is why Title here lacks the 【限定】 prefix seen in the search result.
            Assert.Contains("TitleInfoPreProcessor: rewrited title:", Log.ToString());
        }

        [Fact]
        public void GetTitleDetail_KeepsTheTitleWhenThePackageImageIsMissing()
        {
            // The pkgimgurl group now has to stop before a literal .png, so the captured url loses
            // its extension (…/img/abc-001pl) and its download returns null.
            string ini = File.ReadAllText(Path.Combine(TestFile.ExeDir, "plugins", "stubsite.ini"))
                .Replace("(?<pkgimgurl>[^\"]+)", "(?<pkgimgurl>[^\"]+)[.]png");
            using (new TestFile("plugins/noimage.ini", ini))
            {
                var plugin = Load("plugins/noimage.ini");
                var detail = plugin.SearchProductCode("ABC-001", plugin.InitializeSession("ABC-001"))[0].GetTitleDetails()[0];

                // A missing package image is no failure: the detail still succeeds and keeps its
                // thumbnail.
                Assert.True(plugin.GetTitleDetail(detail));
                Assert.Equal(Site + "/img/abc-001pl", detail.TitleInfo.pkgimgurl);
                Assert.Null(detail.TitleInfo.PackageImage);
                Assert.NotNull(detail.TitleInfo.ThumbnailImage);
                Assert.Contains(": returned null. Skip.", Log.ToString());
            }
        }

        [Fact]
        public void SearchPackage_FindsEachTitleOnce_AndThrottles()
        {
            var plugin = Load();
            var watch = Stopwatch.StartNew();
            var titles = plugin.SearchPackage("ABC-001");

            // Three distinct detail pages are found across the session's codes. Ordinal sorting
            // removes any dependence on finish order: '-' (0x2D) sorts before '.' (0x2E) and '0'
            // (0x30), which gives the order shown.
            Assert.Equal(new[] { "/detail/ABC-001-DX.html", "/detail/ABC-001.html", "/detail/ABC001.html" },
                titles.Select(t => t.url.Substring(Site.Length)).OrderBy(u => u, StringComparer.Ordinal));
            // Every title records the code that was asked for, whichever variant found it.
            Assert.All(titles, t => Assert.Equal("ABC-001", t.searchproductcode));
            // Each detail page is fetched once, by the code that found it.
            Assert.Single(Log.ToString().Split('\n'), l => l.Contains("Download start: url=" + Site + "/detail/ABC-001.html"));
            Assert.DoesNotContain("[Error]", Log.ToString());
            // More than ten requests trigger a one-second pause, which the stopwatch confirms.
            Assert.Contains("Request count reached to max(10), now throttling 1 second(s)", Log.ToString());
            Assert.True(watch.ElapsedMilliseconds >= 1000);

            // A code with no hits gives an empty result, not null.
            Assert.Empty(plugin.SearchPackage("NOHIT-999"));
        }

        /// <summary>
        /// A plugin that asks for its requests one at a time.
        /// </summary>
        class SerialPlugin : PluginBase
        {
            /// <summary>
            /// Returning false sends RequestCountCheck down the path for plugins that don't run
            /// requests in parallel.
            /// </summary>
            public override bool AllowAsync() { return false; }
            /// <summary>
            /// Exposes the protected check so the test can call it directly.
            /// </summary>
            public void Request() { RequestCountCheck(); }
        }

        [Fact]
        public void RequestCountCheck_HoldsBackASerialPluginToo()
        {
            // With MaxRequests=1 the very first request already reaches the limit and waits
            // ThrottleSeconds.
            using (new TestFile("plugins/serial.ini", "[generic]\nTopPage=" + Site + "/\nMaxRequests=1\nThrottleSeconds=1\n"))
            {
                var plugin = new SerialPlugin();
                // Initialize is called directly with a path relative to the exe folder, without
                // going through the manager.
                Assert.True(plugin.Initialize("plugins/serial.ini"));
                var watch = Stopwatch.StartNew();
                plugin.Request();
                Assert.True(watch.ElapsedMilliseconds >= 1000);
            }
        }

        [Fact]
        public void Abort_StopsTheSearchUntilEnterR18()
        {
            var plugin = Load();
            bool aborted = false;
            // Aborts once, at the first "Hit urls" message in the middle of the search; the flag
            // stops later messages from aborting again.
            plugin.DebugLog += (s, a) => { if (!aborted && a.DebugLog.Contains("Hit urls")) { aborted = true; plugin.Abort(); } };
            Assert.Empty(plugin.SearchPackage("ABC-001"));
            Assert.Contains("Session abort requested.", Log.ToString());

            // EnterR18 clears the abort, so the next search runs normally.
            plugin.EnterR18();
            Assert.NotEmpty(plugin.SearchPackage("ABC001"));
        }

        [Fact]
        public void SearchPackageForTSV_MakesPackageImageUrlFromThumbnail()
        {
            // The TSV search builds titles from the search pages without downloading images.
            var titles = Load().SearchPackageForTSV("ABC-001");
            var first = titles.Single(t => t.url.EndsWith("/detail/ABC-001.html"));
            Assert.Equal(2, titles.Length);
            // The thumbnail /img/abc-001ps.png becomes the package url /img/abc-001pl.png.
            Assert.Equal(Site + "/img/abc-001pl.png", first.pkgimgurl);
            Assert.Equal("最初の作品", first.Title);
            Assert.Null(first.PackageImage);
        }
    }

    /// <summary>
    /// A one-page site on loopback that records every request: "/" serves the top page, any
    /// other path the gate page.
    /// </summary>
    sealed class RecordingSite : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port, which is read back after Start.
        /// </summary>
        readonly TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Each entry is the raw request line and headers of one connection, in arrival order.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        public readonly string Url;

        public RecordingSite(string top, string gate)
        {
            Listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)Listener.LocalEndpoint).Port + "/";
            // Connections are handled one at a time on a background thread, which does not keep
            // the test process alive.
            new Thread(() =>
            {
                // Stopping the listener makes AcceptTcpClient throw, and the empty catch ends the
                // loop.
                try
                {
                    while (true)
                    {
                        using (var client = Listener.AcceptTcpClient())
                        {
                            var stream = client.GetStream();
                            var request = new StringBuilder();
                            var buffer = new byte[4096];
                            // Reads until the blank line that ends the headers; a request body is
                            // not read.
                            while (!request.ToString().Contains("\r\n\r\n"))
                            {
                                int n = stream.Read(buffer, 0, buffer.Length);
                                // Zero bytes means the client closed the connection before the
                                // headers ended.
                                if (n == 0) break;
                                request.Append(Encoding.UTF8.GetString(buffer, 0, n));
                            }
                            lock (Requests) Requests.Add(request.ToString());
                            // Only a request line starting "GET / " gets the top page; "GET
                            // /agecheck.html" and any other path get the gate text.
                            byte[] body = Encoding.UTF8.GetBytes(request.ToString().StartsWith("GET / ") ? top : gate);
                            // Content-Length counts the UTF-8 bytes, and Connection: close tells
                            // the client that the response ends with the connection.
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(body, 0, body.Length);
                        }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Ends the accept loop and frees the port.
            Listener.Stop();
        }
    }
}
