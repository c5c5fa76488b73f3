/*
 * Holds one search plugin's site settings, read from a plugin INI file by LoadFromIniFile. A file
 * may name another file in generic/Include. That file is read first, from the same folder, and
 * then this file's keys override it, because most reads pass the current value as the fallback.
 * Dictionaries are filled by adding missing keys and updating existing ones, so the included and
 * including files merge. IncludeChain tracks the files read within one top-level call, and
 * LoadCustomSetting later reopens the top-level file for plugin-specific keys.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace javrenamelib
{
    /// <summary>
    /// 検索プラグインの動作設定クラス
    /// </summary>
    public class SiteSetting
    {
        /// <summary>
        /// Set only by a top-level call, so it always names the file given without isInclude.
        /// </summary>
        string INIFile = "";
        // The files of the include chain being read, so a chain that loops back is cut.
        HashSet<string> IncludeChain = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 全般設定
        /// </summary>
        public string SiteName = "";
        public string FixedStr = "";
        public bool InitializeEachModelno = false;
        public Int32 MaxParallel = 3;
        /// <summary>
        /// At -1, ThrottleSeconds is not read from the file. Any other value also makes
        /// LoadFromIniFile read ThrottleSeconds.
        /// </summary>
        public Int32 MaxRequests = -1;
        public Int32 ThrottleSeconds = 15;

        /// <summary>
        /// リクエスト設定
        /// </summary>
        public string TopPage = "";
        /// <summary>
        /// Only RegexPattern is loaded from the file. The name and AfterFilter stay as set here.
        /// </summary>
        public RegexProperty AgeCheckURL = new RegexProperty("AgeCheckURL", "", false);
        public string AgeCheckPrepareScript = "";
        public string ProductCodePrepareScript = "";
        public string TitleInfoPrepareScript = "";
        public int StartPageNum = 1;
        public Hashtable CustomSetting = new Hashtable();

        /// <summary>
        /// 検索URLリスト
        /// </summary>
        public Dictionary<string, string> SearchURL = new Dictionary<string, string>();

        /// <summary>
        /// タイトル一覧取得用HTML属性
        /// </summary>
        public Dictionary<string, Dictionary<string, RegexProperty>> TitleList = new Dictionary<string, Dictionary<string, RegexProperty>>();

        /// <summary>
        /// タイトル詳細取得用HTML属性
        /// </summary>
        public Dictionary<string, Dictionary<string, RegexProperty>> Title = new Dictionary<string, Dictionary<string, RegexProperty>>();


        /// <summary>
        /// ページエンコード
        /// </summary>
        public Encoding PageEncoding = Encoding.UTF8;

        // [TSVパッケージ画像情報設定]
        public bool TSVSupport = false;
        public string TSVPackageImageInput = "";
        public string TSVPackageImageRegexPattern = "";
        public string TSVPackageImageOutput = "";

        /// <summary>
        /// INIファイルの読み込み
        /// </summary>
        /// <param name="file">プラグインのINIファイル名</param>
        /// <returns>読み込み成功:true/読み込み失敗:false</returns>
        public bool LoadFromIniFile(string file, Action<string> PutDebugMessage, bool isInclude = false)
        {
            // A top-level call resets the chain and records the file for LoadCustomSetting. Fields
            // and dictionaries are not cleared, so a second top-level load on the same instance
            // merges onto the first.
            if (!isInclude)
            {
                INIFile = file;
                IncludeChain.Clear();
            }
            // Paths are stored in full form and compared ignoring case, so the same file reached
            // through another spelling is still caught.
            IncludeChain.Add(Path.GetFullPath(file));
            VCLCompat.TMemIniFile inifile = new VCLCompat.TMemIniFile(file, false);

            // The include is read before any key of this file, so this file's values win over the
            // included ones.
            string incfile = inifile.ReadString("generic", "Include", "");
            if (incfile.Length > 0)
            {
                PutDebugMessage("Include file specified:" + incfile);
                // Only the include's file name is kept, resolved in this file's folder, so it
                // cannot point elsewhere. A file already in the chain is not read again.
                string incpath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), Path.GetFileName(incfile)));
                if (IncludeChain.Contains(incpath))
                {
                    PutDebugMessage("[Error] Include file loops back, skipped:" + incfile);
                }
                else
                {
                    // The return value of the include's load is not used.
                    LoadFromIniFile(incpath, PutDebugMessage, true);
                }
            }

            SiteName = inifile.ReadString("generic", "SiteName", SiteName);
            PutDebugMessage("Site name is " + SiteName);
            FixedStr = inifile.ReadString("generic", "FixedStr", FixedStr);
            PutDebugMessage("FixedStr is " + FixedStr);
            TopPage = inifile.ReadString("generic", "TopPage", TopPage);
            StartPageNum = inifile.ReadInteger("generic", "StartPageNum", StartPageNum);
            AgeCheckURL.RegexPattern = inifile.ReadString("generic", "AgeCheckURL", AgeCheckURL.RegexPattern);
            AgeCheckPrepareScript = inifile.ReadString("generic", "AgeCheckPrepareScript", AgeCheckPrepareScript);

            // 検索URL
            foreach (string key in inifile.ReadSection("search"))
            {
                // Keys from an include are kept and keys repeated here are overwritten. For
                // example, if the include has a=x and this file has a=y and b=z, the result is a=y
                // and b=z.
                if (!SearchURL.ContainsKey(key))
                {
                    SearchURL.Add(key, "");
                }
                SearchURL[key] = inifile.ReadString("search", key, SearchURL[key]);
            }

            // 汎用および各検索設定に対応したタイトル一覧取得設定
            foreach (string sec in SearchURL.Keys.Select(src => "titlelist." + src).Append("titlelist"))
            {
                // Checks titlelist.<key> for every search key collected so far, plus the plain
                // titlelist section. A section absent from this file leaves any entry from an
                // include untouched.
                if (inifile.SectionExists(sec))
                {
                    if (!TitleList.ContainsKey(sec))
                    {
                        TitleList.Add(sec, new Dictionary<string, RegexProperty>());
                    }
                    // Each of the three keys is created empty if missing, so every section read
                    // ends up with all three.
                    foreach (string key in new string[] { "NextPage" ,"BodyFilter", "Regex" })
                    {
                        if (!TitleList[sec].ContainsKey(key))
                        {
                            TitleList[sec].Add(key, new RegexProperty(sec + "/" + key, "", false));
                        }
                        TitleList[sec][key].RegexPattern = inifile.ReadString(sec, key, TitleList[sec][key].RegexPattern);
                    }
                    // Only Regex is marked AfterFilter. NextPage and BodyFilter stay false.
                    TitleList[sec]["Regex"].AfterFilter = true;
                }
            }

            // 各検索設定に対応したタイトル詳細取得設定
            for (Int32 i = 1; i <= 99; ++i)
            {
                // Only sections Title.1 to Title.99 are checked. A gap such as a missing Title.2
                // does not stop Title.3 from being read.
                string sec = "Title." + i;
                if (inifile.SectionExists(sec))
                {
                    if (!Title.ContainsKey(sec))
                    {
                        Title.Add(sec, new Dictionary<string, RegexProperty>());
                    }
                    foreach (string key in new string[] { "Marker", "BodyFilter" })
                    {
                        if (!Title[sec].ContainsKey(key))
                        {
                            Title[sec].Add(key, new RegexProperty(sec + "/" + key, "", false));
                        }
                        Title[sec][key].RegexPattern = inifile.ReadString(sec, key, Title[sec][key].RegexPattern);
                    }
                    foreach (string key in inifile.ReadSection(sec))
                    {
                        Int64 num;
                        // Besides Marker and BodyFilter, every key that parses as a 64-bit
                        // integer, e.g. 1 or 20, becomes an AfterFilter entry. Other keys are
                        // ignored here.
                        if ( Int64.TryParse(key, out num ) )
                        {
                            if (!Title[sec].ContainsKey(key))
                            {
                                Title[sec].Add(key, new RegexProperty(sec + "/" + key, "", true));
                            }
                            Title[sec][key].RegexPattern = inifile.ReadString(sec, key, Title[sec][key].RegexPattern);
                        }
                    }
                }
            }


            // 共通設定
            ProductCodePrepareScript = inifile.ReadString("generic", "ProductCodePrepareScript", ProductCodePrepareScript);
            // An empty value keeps the current encoding, which is UTF-8 by default or whatever an
            // include set. An unknown name is logged and also keeps the current encoding.
            string enc = inifile.ReadString("generic", "PageEncoding", "");
            if (enc.Length > 0)
            {
                try
                {
                    PageEncoding = System.Text.Encoding.GetEncoding(enc);
                }
                catch (Exception ex)
                {
                    PutDebugMessage("[Error] PageEncoding is invalid: " + ex.Message);
                }
            }

            InitializeEachModelno = inifile.ReadBool("generic", "InitializeEachModelno", InitializeEachModelno);

            MaxRequests = inifile.ReadInteger("generic", "MaxRequests", MaxRequests);
            // For example, MaxRequests=10 with ThrottleSeconds=30 logs 30 second(s) per 10
            // request(s).
            if ( MaxRequests != -1)
            {
                ThrottleSeconds = inifile.ReadInteger("generic", "ThrottleSeconds", ThrottleSeconds);
                PutDebugMessage(string.Format("Throttle to request {0} second(s) per {1} request(s)", ThrottleSeconds, MaxRequests));
            }

            PutDebugMessage("PageEncoding is " + PageEncoding.ToString());
            TitleInfoPrepareScript = inifile.ReadString("generic", "TitleInfoPrepareScript", TitleInfoPrepareScript);

            // An include may leave TopPage to the file that includes it, so only the top-level file
            // fails without it; returning here leaves its tsv section unread.
            if (TopPage.Length == 0 && !isInclude)
            {
                PutDebugMessage("[Error] TopPage not set.");
                return false;
            }

            // [TSVパッケージ画像情報設定]
            TSVSupport = inifile.ReadBool("tsv", "TSVSupport", TSVSupport);
            TSVPackageImageInput = inifile.ReadString("tsv", "TSVPackageImageInput", TSVPackageImageInput);
            TSVPackageImageRegexPattern = inifile.ReadString("tsv", "TSVPackageImageRegexPattern", TSVPackageImageRegexPattern);
            TSVPackageImageOutput = inifile.ReadString("tsv", "TSVPackageImageOutput", TSVPackageImageOutput);

            // Reached by every include call, and by a top-level file whose TopPage is set here or
            // by an include.
            return true;
        }

        /// <summary>
        /// プラグイン用のカスタム設定を読み込む
        /// </summary>
        public void LoadCustomSetting(Action<SiteSetting, VCLCompat.TMemIniFile> callback)
        {
            // Opens a new reader on the top-level file on each call, so LoadFromIniFile must have
            // run first. The callback does not see keys that exist only in included files.
            callback(this, new VCLCompat.TMemIniFile(INIFile, false));
        }

        public string GetReplacedString(string src, string ProductCode)
        {
            // Placeholders are replaced case-sensitively and the code is substituted first. For
            // example, TopPage T and code abc-123 turn {TOPPAGE}/{PRODUCTCODE} into T/abc-123.
            return src.Replace("{PRODUCTCODE}", ProductCode).Replace("{TOPPAGE}", TopPage);
        }


    }
}
