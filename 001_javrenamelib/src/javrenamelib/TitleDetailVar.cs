/*
 * Carries the result of fetching one title's details: the searched code and URL, the TitleInfo
 * built, string lists named cast, genre and userdef1 to userdef3, the regexes per section, and the
 * raw and per-section filtered page source. It has no locking.
 */
using System.Collections.Generic;
using PluginInterface;

namespace javrenamelib
{
    /// <summary>
    /// 詳細取得の結果を保持するクラス
    /// </summary>
    public class TitleDetailVar
    {
        public int SerialNo = 0;
        public bool ValidData = false;
        public string SearchProductCode = "";
        public string SearchURL = "";
        public TitleInfo TitleInfo = new TitleInfo();
        public List<string> cast = new List<string>();
        public List<string> genre = new List<string>();
        public List<string> userdef1 = new List<string>();
        public List<string> userdef2 = new List<string>();
        public List<string> userdef3 = new List<string>();
        public Dictionary<string, Dictionary<string, RegexProperty>> DetailRegex = new Dictionary<string, Dictionary<string, RegexProperty>>();
        public string TitleInfoScriptOutput = "";

        public string PageSource = "";
        public Dictionary<string, string> SectionFilteredPageSource = new Dictionary<string, string>();
    }
}
