/*
 * Holds the state of a whole search: the searched code and code list, prepare-script output, URLs
 * already visited and the collected results. There is no locking.
 */
using javrenamelib;
using PluginInterface;
using System.Collections.Generic;

namespace javrenamelib
{
    /// <summary>
    /// 検索処理の全体結果を保持するクラス
    /// </summary>
    public class SearchSessionVar
    {
        public string SearchProductCode = "";
        public string[] SearchProductCodeList = new string[] { };
        public string ProductCodePrepareScriptOutput = "";
        public List<string> VisitedURLS = new List<string>();
        public List<TitleInfo> Result = new List<TitleInfo>();
    }
}
