/*
 * Scrapes title information for a product code from a site described by an ini file, through a
 * configurable pipeline of regexes and optional scripts. Initialize must run first: it loads the
 * settings and creates the script processors the search methods use. EnterR18 gets past the site's
 * age gate. SearchPackage expands the code into a list, then SearchProductCode walks the search
 * result pages and turns each titlelist match into a TitleDetailVar. GetTitleDetail then fetches
 * each detail page and images in parallel and fills a TitleInfo. Abort sets a shared flag that
 * these loops check, and EnterR18 clears it.
 */
using PluginInterface;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using VCLCompat;

namespace javrenamelib
{

/// <summary>
/// Base site plugin; download, browser and hook methods are virtual, so a derived class supplies
/// the network access and any site-specific steps.
/// </summary>
public class PluginBase : ISitePlugin2
{
	/// <summary>
	/// A new GUID for each instance, returned by GetIdent.
	/// </summary>
	private string Ident = Guid.NewGuid().ToString();
	/// <summary>
	/// Counts requests for RequestCountCheck and is reset to 0 after each throttle pause.
	/// </summary>
	private int RequestCount = 0;
	private SiteSetting SiteSetting;
	/// <summary>
	/// Serial number source for TitleDetailVar.SerialNo; it is never reset, so numbers keep rising
	/// across every search made by this instance.
	/// </summary>
	private int SessionID = 0;
	/// <summary>
	/// Greater than zero once Abort has been called, until ResetAbortFlag runs.
	/// </summary>
	private int Aborted = 0;
	/// <summary>
	/// Shared product code script processor; InitializeSession also uses it as a lock object, so
	/// Initialize must have run before any search.
	/// </summary>
	private SiteProductCodeProcessor pre;
	private TitleInfoPreProcessor post;

	public event EventHandler<EventArgsDebugLog> DebugLog;
	/**
	 * @param param iniファイルへのパス
	 */
	public virtual bool Initialize(string param)
	{
		// Returns false for a null or empty ini name, or when the ini file fails to load; both the
		// ini file and the script files are resolved against the directory of the entry assembly.
		if (null == param || param.Length == 0)
			return false;

		SiteSetting = new SiteSetting();
		if( !SiteSetting.LoadFromIniFile(
			Path.Combine(Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), param)
			, PutDebugMessage
			, false
		) ) return false;

		// The title script processor is only created when a script is configured; a missing file
		// is only logged, and the processor is still created.
		if (this.SiteSetting.TitleInfoPrepareScript.Length > 0) {
			var scriptfile = Path.Combine(Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), this.SiteSetting.TitleInfoPrepareScript);
			PutDebugMessage("TitleInfoPrepareScript " + (File.Exists(scriptfile) ? "" : "not ") +"found : "+scriptfile);
			this.post = new TitleInfoPreProcessor(scriptfile);
		}

		this.pre = new SiteProductCodeProcessor();

		// Passes the overridable LoadCustomSetting hook so a derived class can read its own ini
		// keys into CustomSetting.
		this.SiteSetting.LoadCustomSetting(LoadCustomSetting);

		return true;
	}
	protected virtual void LoadCustomSetting(SiteSetting setting, TMemIniFile ini) { }
	protected Hashtable GetCustomSetting() { return this.SiteSetting.CustomSetting; }
	public virtual void LeaveSite()
	{
		PutDebugMessage("Leave site.");
		this.UniitializeBrowser();
	}
	public virtual void InitializeBrowser()
	{
		PutDebugMessage("Initialize browser.");
	}
	public virtual void UniitializeBrowser()
	{
		PutDebugMessage("Uniitialize browser.");
	}
	/// <summary>
	/// In this class headers and cookies round-trip as empty collections; ProcessEnterR18 reads
	/// them, lets the age check script change them and writes them back.
	/// </summary>
	public virtual Hashtable GetHeadersFromBrowser() { return new Hashtable(); }
	public virtual void SetHeadersToBrowser(Hashtable headers) { }
	public virtual CookieContainer GetCookiesFromBrowser() { return new CookieContainer(); }
	public virtual void SetCookiesToBrowser(CookieContainer cookie) { }

	/// <summary>
	/// Entering the age gate is the point where a previous Abort is cleared.
	/// </summary>
	public virtual void EnterR18() {
		ResetAbortFlag();
		ProcessEnterR18();
	}

	/**
	 * サイト名を返す
	 * マルチスレッドで直列化されずに呼ばれるのでスレッドセーフに実装し副作用なしに提供すること
	 */
	public virtual string GetSiteName() { return null; }
	/**
	 * 常に同じサイト名を返す
	 */
	public virtual string GetSiteName(int dummy) { return this.SiteSetting.SiteName; }

	/**
	 * 並列可否
	 */
	public virtual Boolean AllowAsync()
	{
		//逐次処理が必要ならfalseを返す
		return true;
	}
	/// <summary>
	/// Runs the full search: the session may expand modelno into several codes, and for each code
	/// the search pages are scanned and then every hit's detail page is processed. Results from all
	/// codes are gathered into one array; order within a code depends on parallel completion.
	/// </summary>
	public virtual TitleInfo[] SearchPackage(string modelno)
	{
		var SessionVar = this.InitializeSession(modelno);
		var AllProcVars = new List<SearchProcessVar>();

		// An Abort before this point returns an empty result without any search.
		if (!IsAborted()) {
			foreach(var ProductCode in SessionVar.SearchProductCodeList) {
				// The detail step takes only this code's search results; earlier codes' titles
				// are done already.
				var ProcVars = this.SearchProductCode(ProductCode, SessionVar);
				AllProcVars.AddRange(ProcVars);
				PutDebugMessage(ProductCode + ": Hit urls are below.");
				foreach (var url in ProcVars.SelectMany(a => a.GetTitleDetails()).Where(a => a.TitleInfo.url.Length > 0).Select(a => a.TitleInfo.url))
					PutDebugMessage("  " + url);
				PutDebugMessage(ProductCode + ": Title section process start (Parallel mode: " + this.SiteSetting.MaxParallel + ").");
				// When AllowAsync is false the detail step runs one title at a time; otherwise up
				// to MaxParallel titles are processed at once.
				Parallel.ForEach(ProcVars.SelectMany(a => a.GetTitleDetails()), new ParallelOptions { MaxDegreeOfParallelism = (this.AllowAsync() ? this.SiteSetting.MaxParallel : 1) },
					TitleDetailVar => {
						// Titles are added only when GetTitleDetail reports a non-empty title; the
						// lock is needed because several detail workers add at once.
						if (!IsAborted() && this.GetTitleDetail(TitleDetailVar)) {
							lock (SessionVar.Result) {
								SessionVar.Result.Add(TitleDetailVar.TitleInfo);
							}
						}
					}
				);
				// Abort is checked between codes, so the current code's detail step finishes
				// (skipping remaining titles) before the loop stops.
				if (IsAborted()) {
					break;
				}
				// With InitializeEachModelno the browser is reset and the age gate passed again
				// after every code, including the last.
				if (this.SiteSetting.InitializeEachModelno) {
					this.UniitializeBrowser();
					this.InitializeBrowser();
					this.ProcessEnterR18();
				}
			}
		}

		return SessionVar.Result.ToArray();
	}

	/// <summary>
	/// TSV variant: searches only the given code, with no product code script, no detail page
	/// download and no abort checks, and keeps only search hits whose Title is already filled by
	/// the titlelist regex.
	/// </summary>
	public virtual TitleInfo[] SearchPackageForTSV(string modelno)
	{
		var SessionVar = this.InitializeTSVSession(modelno);
		var AllProcVars = new List<SearchProcessVar>();
		AllProcVars.AddRange(this.SearchProductCode(modelno, SessionVar));
		var result = new List<TitleInfo>();
		// Unlike SearchPackage, no MaxDegreeOfParallelism is set here.
		Parallel.ForEach(AllProcVars.SelectMany(a => a.GetTitleDetails()).Where(a => a.TitleInfo.Title.Length > 0),
			TitleDetailVar => {
				// A package image URL is derived only when the search hit has none.
				// TSVPackageImageInput selects the source: "url" or "thumburl"; any other value
				// leaves it empty and nothing is derived.
				if (TitleDetailVar.TitleInfo.pkgimgurl.Length == 0) {
					string pkgimg = "";
					switch (this.SiteSetting.TSVPackageImageInput) {
						case "url":
							pkgimg = TitleDetailVar.TitleInfo.url;
							break;
						case "thumburl":
							pkgimg = TitleDetailVar.TitleInfo.thumburl;
							break;
					}
					// Both the pattern and the replacement must be set; for example with input
					// "thumburl", the thumbnail URL is rewritten by Regex.Replace into the package
					// image URL.
					if (pkgimg.Length > 0 && this.SiteSetting.TSVPackageImageRegexPattern.Length > 0 && this.SiteSetting.TSVPackageImageOutput.Length > 0) {
						TitleDetailVar.TitleInfo.pkgimgurl = Regex.Replace(pkgimg, this.SiteSetting.TSVPackageImageRegexPattern, this.SiteSetting.TSVPackageImageOutput);
					}
				}
				// The title script may return a different TitleInfo, which replaces the one held
				// by the detail record.
				if (null != post) {
					TitleDetailVar.TitleInfo = post.ProcessTitleInfo(TitleDetailVar.TitleInfo);
				}
				// Results come from parallel workers, so the list is locked and its order is not
				// fixed.
				lock(result) {
					result.Add(TitleDetailVar.TitleInfo);
				}
			});

		return result.ToArray();
	}

	////////////////////////////////////////////////////////////////////////////
	//  作品検索
	////////////////////////////////////////////////////////////////////////////
	protected void RequestCountCheck()
	{
		// MaxRequests of -1 turns throttling off.
		if( -1 != SiteSetting.MaxRequests ) {
			// Parallel path: only the caller whose increment lands exactly on MaxRequests sleeps;
			// for example with MaxRequests 3 the third request pauses ThrottleSeconds, while other
			// threads keep going and their counts are dropped by the reset to 0.
			if (AllowAsync()) {
				if (Interlocked.Increment(ref RequestCount) == SiteSetting.MaxRequests) {
					PutDebugMessage(string.Format("Request count reached to max({0}), now throttling {1} second(s)", SiteSetting.MaxRequests, SiteSetting.ThrottleSeconds));
					System.Threading.Thread.Sleep(1000 * SiteSetting.ThrottleSeconds);
					Interlocked.Exchange(ref RequestCount, 0);
				}
			} else {
				// The serial path holds back its caller as well.
				if (++RequestCount == SiteSetting.MaxRequests) {
					PutDebugMessage(string.Format("Request count reached to max({0}), now throttling {1} second(s)", SiteSetting.MaxRequests, SiteSetting.ThrottleSeconds));
					System.Threading.Thread.Sleep(1000 * SiteSetting.ThrottleSeconds);
					RequestCount = 0;
				}
			}
		}
	}

	/**
	 * HTTP(S)でURLにアクセスしてページソースを取得する
	 * @param url HTTP(S)でアクセスするURL
	 * @param Referer
	 * @return
	 */
	protected virtual string DownloadAsString(string url, string Referer)
	{
		// Returns null in this class; derived classes supply the page download.
		return null;
	}

	/**
	 * HTTP(S)でURLにアクセスして画像としてDLする
	 * @param url
	 * @param Referer
	 * @return
	 */
	protected virtual byte[] DownloadAsData(string url, string Referer)
	{
		return null;
	}

	/**
	 * 絶対URL取得
	 * ほんのりURLライブラリっぽく
	 */
	public static string AbsoluteUrl(string baseurl, string relativeurl) {
		// Absolute http or https values pass through unchanged, matched case-insensitively.
		string url = "";
		if( Regex.IsMatch(relativeurl, "^http[s]?:.*", RegexOptions.IgnoreCase) ){
			url = relativeurl;
		} else if( relativeurl.StartsWith("//") ) {
			url = new Uri(baseurl).Scheme+":"+relativeurl;
		} else {
			// Anything else is resolved by Uri rules; for example "../b" against a base whose path
			// is "/list/p1" gives the path "/b".
			url = new Uri(new Uri(baseurl), relativeurl).AbsoluteUri;
		}
		return url;
	}

	private string RemoveTags(string src) {
		// Tags are replaced with a space rather than removed so that words on either side stay
		// apart; callers HTML-decode after this.
		return Regex.Replace(src, @"<[^<^>]*?>", " ");
	}
	/**
	 * html source encoding
	 */
	protected Encoding GetPageEncoding()
	{
		return this.SiteSetting.PageEncoding;
	}
	/**
	 * プラグイン名
	 */
	public virtual string GetPluginName()
	{
		return "";
	}
	protected void PutDebugMessage(string debugmsg) {
		var pluginname = GetPluginName();
		// Messages are dropped when GetPluginName returns an empty string, as it does in this
		// class.
		if( pluginname.Length > 0 ) {
			this.DebugLog?.Invoke(this, new EventArgsDebugLog(pluginname + " : " + debugmsg + "\r\n"));
		}
	}
	/// <summary>
	/// Only string and string[] values are written, one " key=value" line each; values of other
	/// types are left out.
	/// </summary>
	protected string DumpHashtable( Hashtable tbl ) {
		string result = "";
		foreach( string key in tbl.Keys) {
			if (tbl[key].GetType() == typeof(string) ) {
				result += " "+key+"="+tbl[key]?.ToString()+"\r\n";
			} else if (tbl[key].GetType() == typeof(string[])) {
				result += " "+key+"= { "+ string.Join(" , ", tbl[key] as string[]) +" }\r\n";
			}
		}
		return result;
	}

	/// <summary>
	/// With InitializeEachModelno the browser is reset between codes, so only one search at a time
	/// is reported as possible.
	/// </summary>
	public int SimultaneousCount()
	{
		return (this.SiteSetting.InitializeEachModelno ? 1 : this.SiteSetting.MaxParallel);
	}
	public virtual void ProcessMessages()
	{
	}

	public string GetIdent() { return this.Ident; }

	public bool IsDebugSupported() { return true; }
	
	/// <summary>
	/// Gets past the age gate in order: download the top page, find the gate URL, let the optional
	/// script adjust the URL, headers and cookies, then download the gate page with the top page as
	/// referer. Each intermediate value is kept in the returned EnterR18Var for debugging.
	/// </summary>
	public EnterR18Var ProcessEnterR18()
	{
		EnterR18Var EnterR18Var = new EnterR18Var();

		InitializeBrowser();
		string source = DownloadAsString(this.SiteSetting.TopPage, "");

		// Regex.Unescape turns escape sequences in the source into characters; an invalid
		// sequence, or a null source (ArgumentNullException derives from ArgumentException), keeps
		// the raw value instead.
		try {
			EnterR18Var.TopPageSource = Regex.Unescape(source);
		} catch( ArgumentException ex ) {
			EnterR18Var.TopPageSource = source;
		}

		try {
			// When the pattern has no capture group the whole match is the URL, otherwise the
			// first group is.
			if (this.SiteSetting.AgeCheckURL.RegexPattern.Length > 0) {
				this.PutDebugMessage("Enter R18. Regex=" + this.SiteSetting.AgeCheckURL.ToString());
				Match m = Regex.Match(EnterR18Var.TopPageSource, this.SiteSetting.AgeCheckURL.RegexPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
				if (m.Success) {
					EnterR18Var.OverTheGateURL = AbsoluteUrl(this.SiteSetting.TopPage, m.Groups[m.Groups.Count == 1 ? 0 : 1].Value);
					this.PutDebugMessage("Enter R18 mathed url=" + EnterR18Var.OverTheGateURL);
				} else {
					this.PutDebugMessage("[Warning] Enter R18 Regex has no matching url.");
				}
			} else {
				// With no gate pattern the top page itself is downloaded again as the gate page.
				this.PutDebugMessage("[Warning] Enter R18 Regex is empty. Use TopPage instead of it.");
				EnterR18Var.OverTheGateURL = this.SiteSetting.TopPage;
			}

			// Failures inside the script block are caught here, so the gate page is still
			// downloaded with whatever URL, headers and cookies were set before the failure.
			if( this.SiteSetting.AgeCheckPrepareScript.Length > 0 ) {
				var scriptfile = Path.Combine(Path.GetDirectoryName(new Uri( System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), this.SiteSetting.AgeCheckPrepareScript);

				try	{
					PutDebugMessage("AgeCheckPrepareScript "+ (File.Exists(scriptfile) ? "" : "not ") + "found : " + scriptfile);
					SiteAgeCheckPreProcessor agepre = new SiteAgeCheckPreProcessor(scriptfile);

					EnterR18Var.OverTheGateURL = agepre.GetNextURL(EnterR18Var.OverTheGateURL, EnterR18Var.TopPageSource);
					EnterR18Var.AgeCheckScriptOutput = agepre.GetDebugString();
					PutDebugMessage("AgeCheckPrepareScript output:\r\n" + EnterR18Var.AgeCheckScriptOutput);

					PutDebugMessage("AgeCheckPrepareScript returned.. ");
					PutDebugMessage("nexturl=" + EnterR18Var.OverTheGateURL);

					// Headers before and after the script are both dumped into EnterR18Var so the
					// script's changes can be compared.
					Hashtable headers = GetHeadersFromBrowser();
					EnterR18Var.HttpHeadersBefore = DumpHashtable(headers);
					headers = agepre.GetHTTPHeaders(in headers);
					EnterR18Var.HttpHeadersAfter = DumpHashtable(headers);
					PutDebugMessage("HTTP request headers:");
					PutDebugMessage(DumpHashtable(headers));
					SetHeadersToBrowser(headers);

					// Cookies are read for the gate URL, so a gate URL that is not a valid
					// absolute URI makes the Uri constructor throw into the catch below.
					CookieContainer cookies = GetCookiesFromBrowser();
					EnterR18Var.CookiesBefore = cookies.GetCookies(new Uri(EnterR18Var.OverTheGateURL)).Cast<Cookie>().Select(c => c.Name + "=" + c.Value).ToArray();
					agepre.GetCookies(EnterR18Var.OverTheGateURL, cookies);
					PutDebugMessage("Cookie:");
					foreach(Cookie c in cookies.GetCookies(new Uri(EnterR18Var.OverTheGateURL))) {
						PutDebugMessage(c.Name + "=" + c.Value);
					}
					SetCookiesToBrowser(cookies);
					EnterR18Var.CookiesAfter = cookies.GetCookies(new Uri(EnterR18Var.OverTheGateURL)).Cast<Cookie>().Select(c => c.Name + "=" + c.Value).ToArray();
				}
				catch( Exception ex ) {
					PutDebugMessage("[Error] AgeCheckPrepareScript caused exception. : " + ex.Message);
				}
			} else {
				PutDebugMessage("AgeCheckPrepareScript is not specified.");
			}

			EnterR18Var.OverTheGateSource = DownloadAsString(EnterR18Var.OverTheGateURL, this.SiteSetting.TopPage);
		}catch( Exception ex ) {
			this.PutDebugMessage("[Error] Enter R18 caused exception. : " + ex.Message);
		}

		return EnterR18Var;
	}

	/// <summary>
	/// Starts a search session whose code list is just the given code, unless a product code script
	/// is configured and found.
	/// </summary>
	public SearchSessionVar InitializeSession(string ProductCode)
	{
		var SessionVar = new SearchSessionVar();
		SessionVar.SearchProductCode = ProductCode;
		SessionVar.SearchProductCodeList = new string[] { ProductCode };
		
		InitializeBrowser();

		if (this.SiteSetting.ProductCodePrepareScript.Length > 0) {
			var scriptfile = Path.Combine(Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), this.SiteSetting.ProductCodePrepareScript);
			if (File.Exists(scriptfile)) {
				// The shared processor is locked so that the list returned and the debug text read
				// afterwards belong to the same call when sessions start in parallel.
				lock(this.pre) {
					SessionVar.SearchProductCodeList = pre .ProcessProductCode(scriptfile, ProductCode);
					SessionVar.ProductCodePrepareScriptOutput = pre.GetDebugString();
					PutDebugMessage("ProductCodePrepareScript:" + SessionVar.ProductCodePrepareScriptOutput);
				}
				this.PutDebugMessage("ProductCodePrepareScript returned.. ");
				this.PutDebugMessage(string.Join(",", SessionVar.SearchProductCodeList));
			} else {
				this.PutDebugMessage("ProductCodePrepareScript not found: "+scriptfile);
			}
		}
		
		// Hook for derived classes, called after the code list is final.
		this.CustomInitializeSession(SessionVar);
		
		return SessionVar;
	}
	protected virtual void CustomInitializeSession(SearchSessionVar SessionVar) { }

	/// <summary>
	/// Scans every configured search URL for one code, following next-page links, and returns one
	/// SearchProcessVar per page processed; titles whose URL was already seen in this session are
	/// dropped.
	/// </summary>
	public SearchProcessVar[] SearchProductCode(string ProductCode, SearchSessionVar sessionvar)
	{
		var AllProcVars = new List<SearchProcessVar>();

		PutDebugMessage("Search start: " + ProductCode);

		// Each search URL key selects its own "titlelist.<key>" section when present, else the
		// shared "titlelist" section; with neither, that search URL is skipped.
		foreach (var s in this.SiteSetting.SearchURL.Keys) {

			var url = this.SiteSetting.GetReplacedString(this.SiteSetting.SearchURL[s], ProductCode);
			PutDebugMessage(ProductCode + ":Search " + s + ": URL = " + url);

			//Titlelistセクション名
			var titlelistname = "titlelist";
			if (this.SiteSetting.TitleList.ContainsKey("titlelist." + s)) {
				titlelistname = "titlelist." + s;
			} else if( ! this.SiteSetting.TitleList.ContainsKey("titlelist") ) {
				PutDebugMessage(ProductCode + ":No TitleList section for " + s + ".");
				continue;
			}
			PutDebugMessage(ProductCode + ":TitleList section name : " + titlelistname);

			// StartPageNum is the number of the first page; it is raised before the next-page
			// pattern is built.
			int pageindex = this.SiteSetting.StartPageNum;
			PutDebugMessage(ProductCode + ":Start page number : " + pageindex);
			string referer = this.SiteSetting.TopPage;

			//for nextpage
			string nexturl;
			// Each pass processes one page; the loop ends when no next-page URL was found.
			do {
				nexturl = "";
				var SearchProcVar = new SearchProcessVar();
				SearchProcVar.SearchProductCode = ProductCode;

				SearchProcVar.SearchURL = url;

				SearchProcVar.PageNo = pageindex;
				SearchProcVar.SearchValName = s;

				// The section's "NextPage", "BodyFilter" and "Regex" entries are read by key, so a
				// missing one throws into the catch below and that page's hits are lost.
				try {
					PutDebugMessage(ProductCode + ":Download start: url=" + url);
					string source = DownloadAsString(url, referer);
					try {
						SearchProcVar.PageSource = Regex.Unescape(source);
					}
					catch (ArgumentException ex) {
						SearchProcVar.PageSource = source;
					}
					SearchProcVar.FilteredPageSource = SearchProcVar.PageSource;

					// Copies of the section regexes are stored on the page record for debugging;
					// only the NextPage copy is rewritten below.
					SearchProcVar.AppliedRegex = new Dictionary<string, RegexProperty>();
					foreach (var RegexName in this.SiteSetting.TitleList[titlelistname].Keys) {
						SearchProcVar.AppliedRegex.Add(RegexName, new RegexProperty(this.SiteSetting.TitleList[titlelistname][RegexName]));
					}

					// Incremented first so {PAGENO} names the next page: with StartPageNum 1, the
					// first page's pattern looks for page 2.
					pageindex++;
					var NextPageRegexStr = this.SiteSetting.GetReplacedString(this.SiteSetting.TitleList[titlelistname]["NextPage"].RegexPattern, ProductCode);
					if (NextPageRegexStr.Length > 0) {
						PutDebugMessage(ProductCode + ":Next page regex=" + NextPageRegexStr);
						SearchProcVar.AppliedRegex["NextPage"].RegexPattern = NextPageRegexStr.Replace("{PAGENO}", pageindex.ToString());
						Match match = Regex.Match(SearchProcVar.PageSource, SearchProcVar.AppliedRegex["NextPage"].RegexPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
						if (match.Success) {
							// Relative next-page links are resolved against the current page URL.
							nexturl = AbsoluteUrl(url, match.Groups[match.Groups.Count == 1 ? 0 : 1].Value);
							PutDebugMessage(ProductCode + ":Next page url=" + nexturl);
						} else {
							PutDebugMessage(ProductCode + ":Next page url not matched.");
						}
					}

					var BodyFilter = this.SiteSetting.GetReplacedString(this.SiteSetting.TitleList[titlelistname]["BodyFilter"].RegexPattern, ProductCode);
					if (BodyFilter.Length > 0) {
						PutDebugMessage(ProductCode + ":TitleList body filter regex=" + BodyFilter);
						Match m = Regex.Match(SearchProcVar.PageSource, BodyFilter, RegexOptions.IgnoreCase | RegexOptions.Singleline);
						if (m.Success) {
							SearchProcVar.FilteredPageSource = (m.Groups.Count == 1) ? m.Groups[0].Value : m.Groups[1].Value;
							PutDebugMessage(ProductCode + ":TitleList body filter applied.");
						} else {
							PutDebugMessage(ProductCode + ":TitleList body filter was not applied because regex was not macthed");
							// An unmatched body filter empties the filtered source, so no hits are
							// taken from this page, but the next page is still followed.
							SearchProcVar.FilteredPageSource = "";
						}
					}

					string AppliedRegex = this.SiteSetting.GetReplacedString(this.SiteSetting.TitleList[titlelistname]["Regex"].RegexPattern, ProductCode);
					if (SearchProcVar.FilteredPageSource.Length > 0 && AppliedRegex.Length > 0) {
						PutDebugMessage(ProductCode + ":TitleList regex=" + AppliedRegex);
						// Every titlelist match becomes one detail record; matches are handled in
						// parallel with no degree limit.
						Parallel.ForEach(Regex.Matches(SearchProcVar.FilteredPageSource, AppliedRegex, RegexOptions.IgnoreCase | RegexOptions.Singleline).Cast<Match>(),
							m =>
							{
								TitleDetailVar TitleDetailVar = new TitleDetailVar();
								TitleDetailVar.SearchProductCode = ProductCode;
								TitleDetailVar.SearchURL = url;
								TitleDetailVar.PageSource = SearchProcVar.PageSource;
								// Interlocked keeps serial numbers unique across parallel workers.
								TitleDetailVar.SerialNo = Interlocked.Increment(ref this.SessionID);
								try {
									// searchproductcode gets the session's original code, while
									// the record's SearchProductCode is the code from the expanded
									// list.
									TitleDetailVar.TitleInfo.searchproductcode = sessionvar.SearchProductCode;
									TitleDetailVar.TitleInfo.fixedstr = this.SiteSetting.FixedStr;

									// Known group names fill URL fields (made absolute) or the
									// list fields; every other group, including the whole-match
									// group named "0", goes to SetValueByName as tag-stripped,
									// HTML-decoded text.
									foreach (Group g in m.Groups) {
										var value = g.Value.Trim();
										switch (g.Name) {
											case "url":
												TitleDetailVar.TitleInfo.url = AbsoluteUrl(url, value);
												break;
											case "thumburl":
												TitleDetailVar.TitleInfo.thumburl = AbsoluteUrl(url, value);
												break;
											case "pkgimgurl":
												TitleDetailVar.TitleInfo.pkgimgurl = AbsoluteUrl(url, value);
												break;
											case "cast":
												if (value.Length > 0) {
													TitleDetailVar.cast.Add(WebUtility.HtmlDecode(RemoveTags(value)));
												}
												break;
											case "genre":
												if (value.Length > 0) {
													TitleDetailVar.genre.Add(WebUtility.HtmlDecode(RemoveTags(value)));
												}
												break;
											case "userdef1":
												if (value.Length > 0) {
													TitleDetailVar.userdef1.Add(WebUtility.HtmlDecode(RemoveTags(value)));
												}
												break;
											case "userdef2":
												if (value.Length > 0) {
													TitleDetailVar.userdef2.Add(WebUtility.HtmlDecode(RemoveTags(value)));
												}
												break;
											case "userdef3":
												if (value.Length > 0) {
													TitleDetailVar.userdef3.Add(WebUtility.HtmlDecode(RemoveTags(value)));
												}
												break;
											default:
												TitleDetailVar.TitleInfo.SetValueByName(g.Name, WebUtility.HtmlDecode(RemoveTags(value)));
												break;
										}
									}
									PutDebugMessage(ProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Matched title:\r\n" + DumpHashtable(TitleDetailVar.TitleInfo.ToHashtable()));
								}
								catch (Exception ex) {
									PutDebugMessage(ProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":[Error] Process of TitleList caused exception. : " + ex.Message);
								}

								// Duplicate detection uses the session-wide URL set, so a title
								// found again by a later page, search URL or code is skipped;
								// titles with an empty url are never treated as duplicates.
								bool alreadyvisited = false;
								if( TitleDetailVar.TitleInfo.url.Length > 0) {
									lock( sessionvar.VisitedURLS ) {
										if( sessionvar.VisitedURLS.Contains( TitleDetailVar.TitleInfo.url ) ) {
											alreadyvisited = true;
										}else {
											sessionvar.VisitedURLS.Add( TitleDetailVar.TitleInfo.url );
										}
									}
								}
								if(!alreadyvisited ) {
									SearchProcVar.AddTitleDetail(TitleDetailVar);
								}else {
									PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Already visited, skip.: url="+ TitleDetailVar.TitleInfo.url );
								}
							}
						);
					}

					// A page is recorded even when it produced no hits.
					AllProcVars.Add(SearchProcVar);
				}
				catch(Exception ex) {
					PutDebugMessage(ProductCode + ":[Error] Process of search caused exception. : " + ex.Message);
				}
				finally {
					// Runs even after a failure: paging continues only if the next-page URL was
					// found before the exception.
					referer = url;
					url = nexturl;
				}
			} while (url.Length > 0);
		}

		return AllProcVars.ToArray();
	}

	/// <summary>
	/// Fills one title from its detail page and returns true only when the final TitleInfo has a
	/// non-empty Title; any exception is logged and gives false.
	/// </summary>
	public bool GetTitleDetail(TitleDetailVar TitleDetailVar)
	{
		try {
			// Without a detail URL the search page source stored on the record is parsed instead,
			// and the search URL becomes the title's url.
			if (TitleDetailVar.TitleInfo.url.Length > 0) {
				PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Download start: url=" + TitleDetailVar.TitleInfo.url);
				string source = DownloadAsString(TitleDetailVar.TitleInfo.url, TitleDetailVar.SearchURL);
				try {
					TitleDetailVar.PageSource = Regex.Unescape(source);
				}
				catch (ArgumentException ex) {
					TitleDetailVar.PageSource = source;
				}
			} else {
				TitleDetailVar.TitleInfo.url = TitleDetailVar.SearchURL;
			}

			// Copies of every Title section's regexes are stored on the record for debugging.
			TitleDetailVar.DetailRegex = new Dictionary<string, Dictionary<string, RegexProperty>>();
			foreach (var s in this.SiteSetting.Title.Keys) {
				var RegexProp = new Dictionary<string, RegexProperty>();
				foreach (var r in this.SiteSetting.Title[s].Keys) {
					RegexProp.Add(r, new RegexProperty(this.SiteSetting.Title[s][r]));
				}
				TitleDetailVar.DetailRegex.Add(s, RegexProp);
			}

			if (TitleDetailVar.PageSource.Length > 0) {
				foreach( var sectionname in this.SiteSetting.Title.Keys ) {
					PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Processing Title section : "+sectionname);

					var marker = this.SiteSetting.GetReplacedString(this.SiteSetting.Title[sectionname]["Marker"].RegexPattern, TitleDetailVar.SearchProductCode);
					PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Marker regex=" + marker);
					// A section applies only when its Marker is empty or matches the page;
					// otherwise it is skipped.
					if( marker.Length == 0 || Regex.IsMatch(TitleDetailVar.PageSource, marker, RegexOptions.IgnoreCase | RegexOptions.Singleline)) {
						TitleDetailVar.SectionFilteredPageSource.Add(sectionname, TitleDetailVar.PageSource);

						var BodyFilter = this.SiteSetting.GetReplacedString(this.SiteSetting.Title[sectionname]["BodyFilter"].RegexPattern, TitleDetailVar.SearchProductCode);
						PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Title body filter regex=" + BodyFilter);
						if( BodyFilter.Length > 0) {
							Match m = Regex.Match(TitleDetailVar.PageSource, BodyFilter, RegexOptions.IgnoreCase | RegexOptions.Singleline);
							if (m.Success) {
								TitleDetailVar.SectionFilteredPageSource[sectionname] = (m.Groups.Count == 1) ? m.Groups[0].Value : m.Groups[1].Value;
								PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Title body filter applied");
							} else {
								// An unmatched body filter drops the section entirely, so none of
								// its regexes run.
								TitleDetailVar.SectionFilteredPageSource.Remove(sectionname);
								PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Title body filter was not applied because regex was not macthed");
								continue;
							}
						}

						foreach ( var NamedRegexSetting in this.SiteSetting.Title[ sectionname ].Keys) {
							long number;
							// Only entries whose key parses as a whole number are applied as field
							// regexes; named entries such as Marker and BodyFilter are skipped
							// here.
							if (long.TryParse(NamedRegexSetting, out number)) {
								var AppliedRegex = this.SiteSetting.GetReplacedString(this.SiteSetting.Title[sectionname][NamedRegexSetting].RegexPattern, TitleDetailVar.SearchProductCode);
								PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Processing Title regex(" + NamedRegexSetting + ") regex=" + AppliedRegex);
								if (AppliedRegex.Length > 0) {
									// Single-value fields are overwritten by each later match,
									// while cast, genre and userdef lists keep adding, starting
									// from what the titlelist match already collected.
									foreach (Match m in Regex.Matches(TitleDetailVar.SectionFilteredPageSource[sectionname], AppliedRegex, RegexOptions.IgnoreCase | RegexOptions.Singleline)) {
										foreach (Group g in m.Groups) {
											var value = g.Value.Trim();
											switch (g.Name) {
												case "url":
													TitleDetailVar.TitleInfo.url = AbsoluteUrl(TitleDetailVar.SearchURL, value);
													break;
												case "thumburl":
													TitleDetailVar.TitleInfo.thumburl = AbsoluteUrl(TitleDetailVar.SearchURL, value);
													break;
												case "pkgimgurl":
													TitleDetailVar.TitleInfo.pkgimgurl = AbsoluteUrl(TitleDetailVar.SearchURL, value);
													break;
												case "cast":
													if (value.Length > 0) {
														TitleDetailVar.cast.Add(WebUtility.HtmlDecode(RemoveTags(value)));
													}
													break;
												case "genre":
													if (value.Length > 0) {
														TitleDetailVar.genre.Add(WebUtility.HtmlDecode(RemoveTags(value)));
													}
													break;
												case "userdef1":
													if (value.Length > 0) {
														TitleDetailVar.userdef1.Add(WebUtility.HtmlDecode(RemoveTags(value)));
													}
													break;
												case "userdef2":
													if (value.Length > 0) {
														TitleDetailVar.userdef2.Add(WebUtility.HtmlDecode(RemoveTags(value)));
													}
													break;
												case "userdef3":
													if (value.Length > 0) {
														TitleDetailVar.userdef3.Add(WebUtility.HtmlDecode(RemoveTags(value)));
													}
													break;
												default:
													TitleDetailVar.TitleInfo.SetValueByName(g.Name, WebUtility.HtmlDecode(RemoveTags(value)));
													break;
											}
										}
									}
									TitleDetailVar.TitleInfo.cast = TitleDetailVar.cast.ToArray();
									TitleDetailVar.TitleInfo.genre = TitleDetailVar.genre.ToArray();
									TitleDetailVar.TitleInfo.userdef1 = TitleDetailVar.userdef1.ToArray();
									TitleDetailVar.TitleInfo.userdef2 = TitleDetailVar.userdef2.ToArray();
									TitleDetailVar.TitleInfo.userdef3 = TitleDetailVar.userdef3.ToArray();
									PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Matched title:\r\n" + DumpHashtable(TitleDetailVar.TitleInfo.ToHashtable()));
								}
							}
						}
					} else {
						PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Marker not matched.");
					}
				}
			}

			// Duplicates from multiple matches and sections are removed once all sections are
			// done.
			TitleDetailVar.TitleInfo.cast = TitleDetailVar.cast.Distinct().ToArray();
			TitleDetailVar.TitleInfo.genre = TitleDetailVar.genre.Distinct().ToArray();
			TitleDetailVar.TitleInfo.userdef1 = TitleDetailVar.userdef1.Distinct().ToArray();
			TitleDetailVar.TitleInfo.userdef2 = TitleDetailVar.userdef2.Distinct().ToArray();
			TitleDetailVar.TitleInfo.userdef3 = TitleDetailVar.userdef3.Distinct().ToArray();

			// Images, hooks and scripts run only for a title that was found.
			if (TitleDetailVar.TitleInfo.Title.Length > 0) {
				var tasks = new List<Task>();
				if (TitleDetailVar.TitleInfo.pkgimgurl.Length > 0) {
					// Package and thumbnail images download at the same time, each with the title
					// URL as referer; a null result leaves the image unset.
					tasks.Add(Task.Run(() => {
						PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Package image download url=" + TitleDetailVar.TitleInfo.pkgimgurl);
						TitleDetailVar.TitleInfo.PackageImage = DownloadAsData(TitleDetailVar.TitleInfo.pkgimgurl, TitleDetailVar.TitleInfo.url);
						if (null != TitleDetailVar.TitleInfo.PackageImage) {
							PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Package image downloaded.");
						} else {
							PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ": returned null. Skip.");
						}
					}));
				}
				if( TitleDetailVar.TitleInfo.thumburl.Length > 0 ) {
					tasks.Add(Task.Run(() => {
						PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Thumbnail image download url=" + TitleDetailVar.TitleInfo.thumburl);
						TitleDetailVar.TitleInfo.ThumbnailImage = DownloadAsData( TitleDetailVar.TitleInfo.thumburl, TitleDetailVar.TitleInfo.url);
						if (null != TitleDetailVar.TitleInfo.ThumbnailImage) {
							PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":Thumbnail image downloaded.");
						} else {
							PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ": returned null. Skip.");
						}
					}));
				}
				// Both downloads must finish before the hook and script see the TitleInfo.
				Task.WaitAll(tasks.ToArray());

				CustomProcessTitleInfo( TitleDetailVar.TitleInfo, this.SiteSetting);

				// Differences between the TitleInfo before and after the script are logged field
				// by field, then the script's result replaces it.
				if (null != post) {
					var result = post.ProcessTitleInfo( TitleDetailVar.TitleInfo );
					foreach(var diff in HashtableDiff.Diff( TitleDetailVar.TitleInfo.ToHashtable(), result.ToHashtable())) {
						PutDebugMessage("TitleInfoPreProcessor: rewrited "+diff.key+":");
						PutDebugMessage("\tbefore: "+diff.before);
						PutDebugMessage("\tafter: "+diff.after);
					}
					TitleDetailVar.TitleInfoScriptOutput =  post.GetDebugString();
					PutDebugMessage("TitleInfoPrepareScript output:\r\n" + TitleDetailVar.TitleInfoScriptOutput);

					TitleDetailVar.TitleInfo = result;
				}
				// Uses the parameterless GetSiteName, which returns null in this class.
				TitleDetailVar.TitleInfo.SiteName = this.GetSiteName();

				if (TitleDetailVar.TitleInfo.searchproductcode.Length == 0) {
					TitleDetailVar.TitleInfo.searchproductcode = TitleDetailVar.SearchProductCode;
				}
				// With only a package image, the thumbnail gets its own copy of the same bytes.
				if (null != TitleDetailVar.TitleInfo.PackageImage && null == TitleDetailVar.TitleInfo.ThumbnailImage) {
					TitleDetailVar.TitleInfo.ThumbnailImage = new byte[TitleDetailVar.TitleInfo.PackageImage.Length];
					TitleDetailVar.TitleInfo.PackageImage.CopyTo(TitleDetailVar.TitleInfo.ThumbnailImage, 0);
				}
				// Checked again because the hook or script may have cleared the title.
				if (TitleDetailVar.TitleInfo.Title.Length > 0) {
					TitleDetailVar.ValidData = true;
					return true;
				}
			}
		}
		catch(Exception ex) {
			PutDebugMessage(TitleDetailVar.SearchProductCode + ":" + TitleDetailVar.SerialNo.ToString() + ":[Error] Process of detail caused exception. : " + ex.Message);
		}
		return false;
	}
	protected virtual void CustomProcessTitleInfo(TitleInfo titleinfo, SiteSetting setting) { }

	/// <summary>
	/// Session for the TSV search: the code list is only the given code, and no script or custom
	/// hook runs.
	/// </summary>
	public SearchSessionVar InitializeTSVSession(string ProductCode) {
		var SessionVar = new SearchSessionVar();
		SessionVar.SearchProductCode = ProductCode;
		SessionVar.SearchProductCodeList = new string[] { ProductCode };
		InitializeBrowser();
		return SessionVar;
	}

	bool ISitePlugin2.IsTSVSupported() { return this.SiteSetting.TSVSupport; }

	/// <summary>
	/// Increments rather than sets, so repeated calls still read as aborted until ResetAbortFlag.
	/// </summary>
	public void Abort() {
		PutDebugMessage("Session abort requested.");
		Interlocked.Increment(ref Aborted);
	}
	private void ResetAbortFlag() {
		Interlocked.Exchange(ref Aborted, 0);
	}

	/**
	 * Abort()が呼ばれていたらtrue
	 */
	private bool IsAborted() {
		// Adding 0 atomically reads the current value.
		return Interlocked.Add(ref Aborted, 0) > 0;
	}

}

}
