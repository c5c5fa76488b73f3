/*
 * Holds one title found on a site and moves it in and out of a Hashtable. ToHashtable names most
 * fields by lowercase keys, and SetValueByName maps those keys back onto the fields; CopyFrom uses
 * both, so a field added to one of them must be added to the other. The site name, sort score and
 * the two images have no key, so CopyFrom copies them separately. GetDisplayString gives the label
 * for a key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PluginInterface
{
    /// <summary>
    /// One title found on a site. ToHashtable's keys, which SetValueByName takes back, are the
    /// group names a site INI's regexes may use.
    /// </summary>
    public class TitleInfo
    {
        /// <summary>
        /// Text fields start as "" and list fields as empty arrays, so a fresh instance gives
        /// ToHashtable no nulls.
        /// </summary>
        public string searchproductcode = "";
        public string siteproductcode = "";
        public string Title = "";
        public string Series = "";
        public string seller = "";
        public string label = "";
        public string releasedate = "";
        public string url = "";
        public string pkgimgurl = "";
        public string thumburl = "";
        public string fixedstr = "";
        /// <summary>
        /// SiteName, SortScore and the image bytes are not in ToHashtable, so SetValueByName and a
        /// script given the table never see or change them.
        /// </summary>
        public string SiteName = "";
        public string[] cast = new string[] { };
        public string[] genre = new string[] { };
        public string[] userdef1 = new string[] { };
        public string[] userdef2 = new string[] { };
        public string[] userdef3 = new string[] { };
        public double SortScore = 0;
        public byte[] PackageImage = null;
        public byte[] ThumbnailImage = null;

        // 一覧の列名(Setting.ColumnDisplayStrings)にないキーの表示名
        private static readonly Dictionary<string, string> DisplayStrings = new Dictionary<string, string>
        {
            { "url", "詳細ページ" },
            { "pkgimgurl", "パッケージ画像" },
            { "thumburl", "サムネイル画像" },
            { "fixedstr", "固定文字列" },
            { "userdef1", "ユーザ定義1" },
            { "userdef2", "ユーザ定義2" },
            { "userdef3", "ユーザ定義3" },
        };

        public TitleInfo() { }

        /// <summary>
        /// TitleInfoPreProcessor copies its argument through this constructor, so it can change the
        /// copy and leave the original alone.
        /// </summary>
        public TitleInfo(TitleInfo src)
        {
            CopyFrom(src);
        }

        /// <summary>
        /// Copies every field; the arrays are copied, so the two never share one.
        /// </summary>
        public void CopyFrom(TitleInfo src)
        {
            // Each key goes through SetValueByName, so the copy gets new arrays rather than shared
            // ones.
            foreach (DictionaryEntry e in src.ToHashtable())
            {
                SetValueByName((string)e.Key, e.Value);
            }
            // These four have no ToHashtable key, so the loop above skips them and they are set
            // here.
            SiteName = src.SiteName;
            SortScore = src.SortScore;
            PackageImage = src.PackageImage == null ? null : (byte[])src.PackageImage.Clone();
            ThumbnailImage = src.ThumbnailImage == null ? null : (byte[])src.ThumbnailImage.Clone();
        }

        public Hashtable ToHashtable()
        {
            // Two keys differ from their field names: siteproductcode is stored as "productcode"
            // and Title as "title". Each list is stored as a new array, so changing the table does
            // not change this object.
            return new Hashtable
            {
                { "searchproductcode", searchproductcode },
                { "productcode", siteproductcode },
                { "title", Title },
                { "series", Series },
                { "seller", seller },
                { "label", label },
                { "releasedate", releasedate },
                { "url", url },
                { "pkgimgurl", pkgimgurl },
                { "thumburl", thumburl },
                { "fixedstr", fixedstr },
                { "cast", cast.ToArray() },
                { "genre", genre.ToArray() },
                { "userdef1", userdef1.ToArray() },
                { "userdef2", userdef2.ToArray() },
                { "userdef3", userdef3.ToArray() },
            };
        }

        /// <summary>
        /// Sets the field of a ToHashtable key: a list field takes an array (one string becomes a
        /// list of one), the others take text. Other names are ignored.
        /// </summary>
        public void SetValueByName(string name, object value)
        {
            // Text form: a string stays as it is, a list is joined with commas, and any other
            // value uses ToString; null gives "". For example, {"A","B"} given for "title" becomes
            // "A,B".
            string text = value as string ?? (value is IEnumerable list ? string.Join(",", list.Cast<object>()) : value?.ToString() ?? "");
            // List form: null gives an empty array, and a string or a single value becomes a
            // one-item array, so "Foo" for "cast" becomes ["Foo"]. A list has each item converted
            // with ToString, and null items become "".
            string[] items = value == null ? new string[] { } : value is string || !(value is IEnumerable l) ? new[] { text } : l.Cast<object>().Select(a => a?.ToString() ?? "").ToArray();
            // Names are matched case-sensitively, so "Title" sets nothing; only the lowercase keys
            // work.
            switch (name)
            {
                case "searchproductcode": searchproductcode = text; break;
                case "productcode": siteproductcode = text; break;
                case "title": Title = text; break;
                case "series": Series = text; break;
                case "seller": seller = text; break;
                case "label": label = text; break;
                case "releasedate": releasedate = text; break;
                case "url": url = text; break;
                case "pkgimgurl": pkgimgurl = text; break;
                case "thumburl": thumburl = text; break;
                case "fixedstr": fixedstr = text; break;
                case "cast": cast = items; break;
                case "genre": genre = items; break;
                case "userdef1": userdef1 = items; break;
                case "userdef2": userdef2 = items; break;
                case "userdef3": userdef3 = items; break;
            }
        }

        /// <summary>
        /// The label shown for a ToHashtable key; "" for a key it does not know.
        /// </summary>
        public static string GetDisplayString(string key)
        {
            // Setting.ColumnDisplayStrings is checked first, so an entry there overrides the local
            // table for the same key.
            return javrenamelib.Setting.ColumnDisplayStrings.TryGetValue(key, out var s) || DisplayStrings.TryGetValue(key, out s) ? s : "";
        }

        /// <summary>
        /// For example, product code "ABC-123" with title "Foo" gives "ABC-123: Foo".
        /// </summary>
        public override string ToString()
        {
            return siteproductcode + ": " + Title;
        }
    }
}
