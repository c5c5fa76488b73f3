/*
 * Holds the state of one search request: code, URL, page source, page number and the regexes
 * applied. Title details go into a private list under a lock. GetTitleDetails returns an array
 * snapshot, so adding and reading can overlap across threads.
 */
using javrenamelib;
using PluginInterface;
using System.Collections.Generic;

namespace javrenamelib
{
    /// <summary>
    /// 検索処理の途中結果を保持するクラス
    /// </summary>
    public class SearchProcessVar
    {
        List<TitleDetailVar> TitleDetailList = new List<TitleDetailVar>();

        public string SearchProductCode = "";
        public string SearchValName = "";
        public string SearchURL = "";
        public string PageSource = "";
        public string FilteredPageSource = "";
        public Dictionary<string, RegexProperty> AppliedRegex = new Dictionary<string, RegexProperty>();
        public int PageNo = 0;

        public void AddTitleDetail (TitleDetailVar titleDetail)
        {
            lock (TitleDetailList)
            {
                TitleDetailList.Add(titleDetail);
            }
        }

        public TitleDetailVar[] GetTitleDetails()
        {
            lock (TitleDetailList)
            {
                return TitleDetailList.ToArray();
            }
        }
    }
}
