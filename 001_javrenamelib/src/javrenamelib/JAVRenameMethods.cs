/*
 * Static helpers that turn file paths into TargetFile entries and prepare title metadata for
 * renaming. ProcessTitleInfo normalizes the product code, strips cast names from the title and
 * converts full-width characters. RewriteTitleInfoPostSearch applies user regex and replace rules
 * plus an optional PowerShell script, and ApplyTagRemap applies the entries read by LoadTagRemap.
 * ProcessForFileName flattens a record into the hashtable that ApplyFileNamePolicy reads to build
 * a sanitized file name. ExportTitleInfo writes a record to an INI file, and the image helpers
 * detect a package image format and re-encode it as JPEG.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using VCLCompat;
using TagCommon;

using MyCommonLib;

namespace javrenamelib
{
    public class JAVRenameMethods
    {
        /// <summary>
        /// Returns one entry per path in input order. A single ProductCodePreProcessor serves every
        /// path, so the removal list is set once before the loop and its debug string is logged
        /// right after each ProcessPath call.
        /// </summary>
        public static TargetFile[] FilesToTargetFiles(string[] files, string[] FileNameRemoval, Action<string> WriteDebugLog)
        {
            List<TargetFile> res = new List<TargetFile>();

            ProductCodePreProcessor proc = new ProductCodePreProcessor();
            proc.SetFileNameRemoval(FileNameRemoval);
            foreach (string path in files) {
                TargetFile f = proc.ProcessPath(path);

                WriteDebugLog(proc.GetDebugString() + "\r\n");
                WriteDebugLog(path + " added as " + f.ModelNo + "\r\n");
                res.Add(f);
            }

            return res.ToArray();
        }

        //正規化した品番を取得する
        public static string GetNormalizedProductCode(string productcode, bool RemoveLeadingNumeric, bool AddHyphen)
        {
            string result = productcode;

            //数字付き文字が先に来ていたら除去する(080shkd-306hodv等)
            if(RemoveLeadingNumeric){
                // The match must reach the end of the code and the leftmost match wins, so
                // everything before the first digit run that is followed by letters and trailing
                // digits is dropped: "118abp-123" gives base "abp-" and num "123", and "ab12cd-34"
                // becomes "cd-34". A code with no such digit run, or one ending in letters, is
                // left alone.
                Match m = Regex.Match(productcode, @"[0-9]+(?<base>[a-zA-Z]+[-_]?)(?<num>[0-9]+)$");    //末尾の数字列に着目して正規表現にかける
                if(m.Success) {
                    result = m.Groups["base"].Value + m.Groups["num"].Value;
                }
            }

            //hyphen付けて無かったら無理やり付ける
            if (AddHyphen && (result.IndexOf("-") == -1)) {
                // Works on the result of the step above, so digits it removed stay removed; an
                // underscore is replaced by the hyphen.
                Match m = Regex.Match(result, @"(?<base>[0-9]*[a-zA-Z]+)[-_]?(?<num>[0-9]+)$");    //末尾の数字列に着目して正規表現にかける
                // Digits in front of the letters stay in base here, so "080shkd123" becomes
                // "080shkd-123" and "abp123" becomes "abp-123".
                if (m.Success) {
                    result = m.Groups["base"].Value + "-" + m.Groups["num"].Value;
                }
            }
            // Upper-casing happens last and regardless of the flags, so with both flags off the
            // code is only upper-cased.
            return result.ToUpper();
        }

        //ファイル名中で使用できない特殊文字を全角の類似文字に変換する
        public static string Sanitize(string src)
        {
            // None of the full-width replacement characters is itself searched for, so the order
            // of the Replace calls does not change the result.
            return src.Replace("\\", "￥")
                .Replace("/", "／")
                .Replace(":", "：")
                .Replace(";", "；")
                .Replace("*", "＊")
                .Replace("?", "？")
                .Replace("\"", "”")
                .Replace("<", "＜")
                .Replace(">", "＞")
                .Replace("|", "｜");
        }

        //asciiコードの文字を半角に戻す
        public static string Zen2Han(string src, bool passthough)
        {
            // With passthough set, the input is returned exactly as given, without trimming.
            if (passthough) return src;

            // s1 and s2 are parallel tables of 70 characters each: a character found at index i of
            // s1 becomes s2[i], so both must keep the same length and order. Characters missing
            // from s1 pass through, so "ＡＢＣ－１２" becomes "ABC－12".
            string s1 = "１２３４５６７８９０\u3000" //全角空白文字→半角空白文字
                + "ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ"
                + "ａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ"
                + "！＃＄＆（）．"
            ;

            string s2 = "1234567890 "       //16進数で20=末尾空白文字
                + "ABCDEFGHIJKLMNOPQRSTUVWXYZ"
                + "abcdefghijklmnopqrstuvwxyz"
                + "!#$&()."
            ;

            string res = "";
            for(int i=0;i<src.Length;i++)
            {
                int index = s1.IndexOf(src[i]);
                if(index != -1) {
                    res += s2[index].ToString();
                } else {
                    res += src[i].ToString();
                }
            }

            return res;
        }

        /// <summary>
        /// subindex is zero-based and shown one-based in the numeric styles (0 gives " 01", 11
        /// gives " 12"). The letter styles count from 'A' by character code (0 gives "A", 2 gives
        /// "C"). Any style not listed falls to the spaced-letter form.
        /// </summary>
        public static string GetSubIndexString(int subindex, SubIndexStyle SubIndexStyle)
        {
            switch (SubIndexStyle)
            {
                case SubIndexStyle.Number:
                    return string.Format(" {0:00}", subindex + 1);
                case SubIndexStyle.NumberWithUnderbar:
                    return string.Format("_{0:00}", subindex + 1);
                case SubIndexStyle.AlphabetWithoutSpace:
                    return ((char)((int)'A' + subindex)).ToString();
                case SubIndexStyle.Alphabet:
                default:
                    return " " + ((char)((int)'A' + subindex)).ToString();
            }
        }

        //日付文字列を統一の形式にする
        public static string UniformDate(string src)
        {
            // Each pattern is anchored at both ends, so a date with surrounding text is not
            // recognized. The first matching pattern wins, and month and day are parsed to int so
            // they can be zero-padded: "2020/3/7" and "2020年 3月 7日" both become "2020.03.07".
            // Input matching no pattern is returned unchanged.
            string[] datepatterns = {
                        @"^(?<year>[0-9]{4})\.(?<month>[0-9]{1,2})\.(?<day>[0-9]{1,2})$"
                        ,@"^(?<year>[0-9]{4})\/(?<month>[0-9]{1,2})\/(?<day>[0-9]{1,2})$"
                        ,@"^(?<year>[0-9]{4})-(?<month>[0-9]{1,2})-(?<day>[0-9]{1,2})$"
                        ,@"^(?<year>[0-9]{4})\s*年\s*(?<month>[0-9]{1,2})\s*月\s*(?<day>[0-9]{1,2})\s*日$"
                    };

            foreach(string p in datepatterns)
            {
                Match m = Regex.Match(src, p);
                if(m.Success)
                {
                    return string.Format("{0}.{1:00}.{2:00}", m.Groups["year"].Value, int.Parse(m.Groups["month"].Value), int.Parse(m.Groups["day"].Value));
                }
            }

            return src;
        }

        //テーブル色分け用の品番比較用文字列を形成する
        public static string ProductCodeForCompare(string s)
        {
            // Separators are removed first, then only the first letters-then-digits run is kept,
            // with its digits left-padded to ten places. So "ABP-0123", "abp_123" and "Abp123" all
            // give "abp0000000123", and text before or after that run is dropped. Without such a
            // run, the separator-free string is only lower-cased.
            string tmp = s.Replace("-", "").Replace("_", "");
            var m = Regex.Match(tmp, @"(?<base>[A-Za-z]+)(?<num>[0-9]+)");
            if(m.Success)
            {
                string basestr = m.Groups["base"].Value;
                string numstr = m.Groups["num"].Value;
                while(numstr.Length<10) {
                    numstr = "0" + numstr;
                }
                tmp = basestr + numstr;
            }
            return tmp.ToLower();
        }

        /// <summary>
        /// Each pair is [pattern, replacement] and is applied case-insensitively, in order, to the
        /// result of the earlier pairs. Pairs that are not exactly two long or have an empty
        /// pattern are skipped. A pattern that fails to parse is skipped by the catch.
        /// </summary>
        public static string ProductCodeStaticConversion(string productcode
                            , string[][] ProductCodeStaticConversion
                            , Action<string> WriteDebugLog)
        {
            string result = productcode;
            foreach (string[] pair in ProductCodeStaticConversion)
            {
                if (pair.Length == 2 && pair[0].Length > 0)
                {
                    try
                    {
                        // The test is unanchored, but the rewrite wraps the pattern in ^ and $, so
                        // the code changes only when the pattern matches all of it: pair
                        // ("ABP(\d+)", "ABP-$1") turns "abp123" into "ABP-123".
                        if (Regex.IsMatch(result, pair[0], RegexOptions.IgnoreCase))
                        {
                            result = Regex.Replace(result, "^" + pair[0] + "$", pair[1]
                                                        , RegexOptions.IgnoreCase);
                            WriteDebugLog("ProductCodeStaticConversion: productcode edited by before/after: " + pair[0] + "/" + pair[1] + "\r\n");
                            // The before line shows the method's input, not the value just before
                            // this pair.
                            WriteDebugLog("\tbefore: " + productcode + "\r\n");
                            WriteDebugLog("\tafter: " + result + "\r\n");
                        }
                    }
                    catch (Exception)
                    {
                        //無視
                    }
                }
            }
            return result;
        }


        public static void ExportTitleInfo(PluginInterface.TitleInfo titleinfo, string file, string imgfile, string[] mediafiles )
        {
            TMemIniFile fini = new TMemIniFile(file,true);
            fini.Encoding = Encoding.UTF8;

            // A titleid is created only when the file has none, so exporting to the same file
            // again keeps its id.
            if (!fini.ValueExists("tag", "titleid"))
            {
                fini.WriteString("tag", "titleid", Guid.NewGuid().ToString());
            }
            // With an empty imgfile the packageimage key is not written; otherwise only the file
            // name is stored, not the full path.
            if (imgfile.Length > 0)
            {
                fini.WriteString("tag", "packageimage", Path.GetFileName(imgfile));
            }

            fini.WriteString("titleinfo", "productcode", titleinfo.siteproductcode);
            fini.WriteString("titleinfo", "title", titleinfo.Title);
            fini.WriteString("titleinfo", "releasedate", titleinfo.releasedate);
            // List fields are stored as JSON text through JSONUtil.Serialize.
            fini.WriteString("titleinfo", "cast", JSONUtil.Serialize(titleinfo.cast));
            fini.WriteString("titleinfo", "genre", JSONUtil.Serialize(titleinfo.genre));
            fini.WriteString("titleinfo", "seller", titleinfo.seller);
            fini.WriteString("titleinfo", "label", titleinfo.label);
            fini.WriteString("titleinfo", "series", titleinfo.Series);

            fini.WriteString("javrename", "SourceSite", titleinfo.SiteName);
            fini.WriteString("javrename", "FixedStr", titleinfo.fixedstr);
            fini.WriteString("javrename", "userdef1", JSONUtil.Serialize(titleinfo.userdef1));
            fini.WriteString("javrename", "userdef2", JSONUtil.Serialize(titleinfo.userdef2));
            fini.WriteString("javrename", "userdef3", JSONUtil.Serialize(titleinfo.userdef3));
            

            // The files section is cleared before being rewritten as keys "1" to "n" holding bare
            // file names, so entries from an earlier, longer list do not survive.
            fini.EraseSection("files");
            
            for (int i = 0; i < mediafiles.Length; i++)
            {
                fini.WriteString("files", (i + 1).ToString(), Path.GetFileName(mediafiles[i]));
            }

            fini.UpdateFile();
        }

        //画像タイプを検知する
        public static ImageFormat DetectImageType(byte[] data)
        {
            // Only leading signature bytes are checked: PNG has "PNG" at offsets 1 to 3, GIF
            // starts with "GIF" and BMP with "BM". Null, short or unrecognized data is reported as
            // Jpeg without any JPEG check, so ConvertToJpeg returns such data as it is.
            if (data != null)
            {
                if (data.Length > 4 && (data[1] == 'P' && data[2] == 'N' && data[3] == 'G'))
                {
                    return ImageFormat.Png;
                }
                if (data.Length > 3 && (data[0] == 'G' && data[1] == 'I' && data[2] == 'F'))
                {
                    return ImageFormat.Gif;
                }
                if (data.Length > 2 && (data[0] == 'B' && data[1] == 'M'))
                {
                    return ImageFormat.Bmp;
                }
            }
            return ImageFormat.Jpeg;
        }

        /// <summary>
        /// Covers the formats DetectImageType can return; any other format maps to ".jpg".
        /// </summary>
        public static string ImageExtension(ImageFormat format)
        {
            if (format == ImageFormat.Gif)
            {
                return ".gif";
            }
            if (format == ImageFormat.Bmp)
            {
                return ".bmp";
            }
            if (format == ImageFormat.Png)
            {
                return ".png";
            }
            return ".jpg";
        }

        //Jpeg以外の形式の場合はJpegに変換して返します
        public static byte[] ConvertToJpeg(byte[] data, ImageFormat format)
        {
            // Only non-JPEG input is re-encoded, by decoding it with System.Drawing and saving it
            // as JPEG. JPEG input, and any data that fails to decode or encode, comes back as the
            // original array.
            try
            {
                if (format != ImageFormat.Jpeg)
                {
                    using (MemoryStream mss = new MemoryStream(data))
                    {
                        using (System.Drawing.Image img = System.Drawing.Image.FromStream(mss))
                        {
                            using (MemoryStream mst = new MemoryStream())
                            {
                                img.Save(mst, System.Drawing.Imaging.ImageFormat.Jpeg);
                                // ToArray copies the encoded bytes out before the using blocks
                                // dispose the stream and image.
                                return mst.ToArray();
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            //もし失敗したら元データを返す
            return data;
        }

        /// <summary>
        /// Edits each TitleInfo object in place and returns those same objects, in input order, in
        /// a new array.
        /// </summary>
        public static PluginInterface.TitleInfo[] RewriteTitleInfoPostSearch(PluginInterface.TitleInfo[] titleinfo
                                    , string[] TitleRemoval
                                    , string[][] TitleReplace
                                    , Action<string> WriteDebugLog)

        {
            List<PluginInterface.TitleInfo> resultlist = new List<PluginInterface.TitleInfo>();
            // One preprocessor, pointed at TitleInfo_Prepare.ps1 beside the entry executable,
            // serves every record; its debug string is read after each record.
            TitleInfoPreProcessor titleinfolistpreproc =
                new TitleInfoPreProcessor(
                    Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath)
                    + "\\TitleInfo_Prepare.ps1");

            //titlerewriteカスタマイズ つぎのラインから
            foreach (var eachinfotbl in titleinfo)
            {
                // Each TitleRemoval entry is a regex whose matches are deleted, applied in turn to
                // the already edited title. A pattern that throws, for example one that does not
                // parse, is skipped, and the remaining patterns still run.
                foreach(var removestr in TitleRemoval)
                {
                    try
                    {
                        string editedtitle = Regex.Replace(eachinfotbl.Title, removestr, "");
                        if(!eachinfotbl.Title.Equals(editedtitle))
                        {
                            WriteDebugLog("TitleRemoval: title edited by regex: " + removestr + "\r\n");
                            WriteDebugLog("\tbefore: " + eachinfotbl.Title + "\r\n");
                            WriteDebugLog("\tafter: " + editedtitle + "\r\n");
                            eachinfotbl.Title = editedtitle;
                        }
                    }
                    catch(Exception)
                    {
                        //スルー
                    }
                }

                // These pairs are literal text handled by string.Replace, not regex. Pairs not
                // exactly two long, or with an empty search text, are skipped, since Replace
                // rejects an empty old value.
                foreach (var replacepair in TitleReplace)
                {
                    if(replacepair.Length==2 && replacepair[0].Length>0)
                    {
                        string editedtitle = eachinfotbl.Title.Replace(replacepair[0], replacepair[1]);
                        if (!eachinfotbl.Title.Equals(editedtitle))
                        {
                            WriteDebugLog("TitleRemoval: title edited by before/after: " + replacepair[0] + "/" + replacepair[1] + "\r\n");
                            WriteDebugLog("\tbefore: " + eachinfotbl.Title + "\r\n");
                            WriteDebugLog("\tafter: " + editedtitle + "\r\n");
                            eachinfotbl.Title = editedtitle;
                        }
                    }
                }


                //次のラインでカスタマイズが適用される
                try
                {
                    // Script changes are logged key by key through HashtableDiff before CopyFrom
                    // takes them over. If anything here throws, the record keeps only the removal
                    // and replace edits.
                    var res = titleinfolistpreproc.ProcessTitleInfo(eachinfotbl);

                    //変更点を比較する
                    foreach (var diff in HashtableDiff.Diff(eachinfotbl.ToHashtable(), res.ToHashtable()))
                    {
                        WriteDebugLog("TitleInfoPreProcessor: rewrited " + diff.key + ":\r\n\tbefore: " + diff.before + "\r\n\tafter: " + diff.after + "\r\n");
                    }

                    eachinfotbl.CopyFrom(res);
                }
                catch (Exception)
                {
                    //無視(nothing)
                }

                // The record is added whether or not the script step succeeded.
                resultlist.Add(eachinfotbl);

                string debuglog = titleinfolistpreproc.GetDebugString().Trim();
                if (debuglog.Length > 0)
                {
                    WriteDebugLog("TitleInfoPreProcessor: \r\n" + debuglog + "\r\n");
                }

            }
            return resultlist.ToArray();
        }

        /// <summary>
        /// Mutates titleinfo and returns the same object. Normalization runs before the static
        /// conversion, so conversion patterns see the upper-cased, optionally hyphenated code.
        /// </summary>
        public static PluginInterface.TitleInfo ProcessTitleInfo(PluginInterface.TitleInfo titleinfo
                            , string[][] ssProductCodeStaticConversion
                            , bool RemoveLeadingNumeric
                            , bool AddHyphen
                            , bool DisableZen2Han
                            , Action<string> WriteDebugLog)
        {
            //品番正規化
            WriteDebugLog("ProductCode Normalize\r\n Before: " + titleinfo.siteproductcode + "\r\n");
            titleinfo.siteproductcode = GetNormalizedProductCode(titleinfo.siteproductcode, RemoveLeadingNumeric, AddHyphen);
            WriteDebugLog(" After: " + titleinfo.siteproductcode + "\r\n");

            //siteproductcode静的置換ツール
            WriteDebugLog("ProductCode Static Conversion\r\n Before: " + titleinfo.siteproductcode + "\r\n");
            titleinfo.siteproductcode = JAVRenameMethods.ProductCodeStaticConversion (titleinfo.siteproductcode, ssProductCodeStaticConversion, (log)=> {
                WriteDebugLog(log);
            });
            WriteDebugLog(" After: " + titleinfo.siteproductcode + "\r\n");

            //タイトルから出演者名を除去
            WriteDebugLog("Remove cast name from title\r\n Before: " + titleinfo.Title + "\r\n");
            // Empty names are dropped first: an escaped empty name would turn the first pattern
            // into \s\s and collapse every double space in the title.
            titleinfo.cast = titleinfo.cast.Where(s => s.Length>0).ToArray();
            foreach (string casttmp in titleinfo.cast)
            {
                // A name is removed only as a whole word bounded by whitespace or by the title's
                // start or end, and each hit becomes one space. With cast "Alice", "Foo Alice Bar"
                // becomes "Foo Bar" and "Alice Foo" becomes " Foo", which the Trim below cleans.
                titleinfo.Title = Regex.Replace(titleinfo.Title, @"\s" + Regex.Escape(casttmp) + @"\s", " ");
                titleinfo.Title = Regex.Replace(titleinfo.Title, @"\s" + Regex.Escape(casttmp) + "$", " ");
                titleinfo.Title = Regex.Replace(titleinfo.Title, "^" + Regex.Escape(casttmp) + @"\s", " ");
            }
            WriteDebugLog(" After: " + titleinfo.Title + "\r\n");

            // Width conversion runs after cast removal, so names are matched in their original
            // width. DisableZen2Han skips only the conversion; Trim and UniformDate still apply.
            titleinfo.Title = Zen2Han(titleinfo.Title, DisableZen2Han).Trim();
            titleinfo.label = Zen2Han(titleinfo.label, DisableZen2Han).Trim();
            titleinfo.seller = Zen2Han(titleinfo.seller, DisableZen2Han).Trim();
            titleinfo.Series = Zen2Han(titleinfo.Series, DisableZen2Han).Trim();
            titleinfo.releasedate = JAVRenameMethods.UniformDate(titleinfo.releasedate);
            titleinfo.cast = titleinfo.cast.Select(x => Zen2Han(x, DisableZen2Han).Trim()).ToArray();
            titleinfo.genre = titleinfo.genre.Select(x => Zen2Han(x, DisableZen2Han).Trim()).ToArray();
            titleinfo.userdef1 = titleinfo.userdef1.Select(x => Zen2Han(x, DisableZen2Han).Trim()).ToArray();
            titleinfo.userdef2 = titleinfo.userdef2.Select(x => Zen2Han(x, DisableZen2Han).Trim()).ToArray();
            titleinfo.userdef3 = titleinfo.userdef3.Select(x => Zen2Han(x, DisableZen2Han).Trim()).ToArray();

            return titleinfo;
        }

        //TagRemap.tsv の読み込み
        public static TagRemap[] LoadTagRemap(Action<string> WriteDebugLog)
        {

            List<TagRemap> resultlist = new List<TagRemap>();

            //タグの置換
            string tagremappath = Path.Combine(
                Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath)
                    , TagRemap.TagRemapTSV);
            // A missing file yields an empty array. The file lies beside the entry executable and
            // is read with StreamReader's default UTF-8 decoding with BOM detection.
            if (File.Exists(tagremappath))
            {
                WriteDebugLog("TagRemap loaded:\r\n");
                using (StreamReader sr = new StreamReader(tagremappath))
                {
                    while (!sr.EndOfStream)
                    {
                        var data = sr.ReadLine().Split('\t');
                        // Lines with fewer than three tab-separated fields, including blank lines,
                        // are skipped, and extra fields are ignored. Column 0 is the tag class
                        // key, column 1 the name to match and column 2 its replacement.
                        if (data.Length >= 3)
                        {
                            TagRemap remap = new TagRemap();
                            remap.Class = TagTypes.KeyNameToClass(data[0]);
                            remap.Name = data[1];
                            remap.NewName = data[2];
                            resultlist.Add(remap);

                            WriteDebugLog("  type: " + TagTypes.ClassKeyName(remap.Class)
                                + "\r\n  before: " + remap.Name + "  after: " + remap.NewName + "\r\n");
                        }
                    }
                }
            }

            return resultlist.ToArray();
        }

        //tagremapping 最後の方に実行する
        public static PluginInterface.TitleInfo ApplyTagRemap(PluginInterface.TitleInfo titleinfo
                                    , TagRemap[] tagremap
                                    , Action<string> WriteDebugLog)
        {
            WriteDebugLog("Tag remapping...\r\n");
            // Entries apply in order, each to the result of the earlier ones, so for the same
            // class A→B followed by B→C ends with C.
            foreach (var remap in tagremap)
            {
                switch (remap.Class)
                {
                    case TagType.Genre:
                        WriteDebugLog("Remap genre: " + remap.Name + " -> " + remap.NewName + "\r\n Before: " + string.Join(",", titleinfo.genre));
                        // Matching is exact and case-sensitive, and Distinct then merges
                        // duplicates: genre ["x","y"] with remap x→y becomes ["y"].
                        titleinfo.genre = titleinfo.genre.Select(a => a.Equals(remap.Name) ? remap.NewName : a).Distinct().ToArray();
                        WriteDebugLog("\r\n After: " + string.Join(",", titleinfo.genre) + "\r\n");
                        break;
                    case TagType.Cast:
                        WriteDebugLog("Remap cast: " + remap.Name + " -> " + remap.NewName + "\r\n Before: " + string.Join(",", titleinfo.cast));
                        titleinfo.cast = titleinfo.cast.Select(a => a.Equals(remap.Name) ? remap.NewName : a).Distinct().ToArray();
                        WriteDebugLog("\r\n After: " + string.Join(",", titleinfo.cast) + "\r\n");
                        break;
                    case TagType.Series:
                        WriteDebugLog("Remap series: " + remap.Name + " -> " + remap.NewName + "\r\n Before: " + titleinfo.Series);
                        // Single-valued fields change only when they equal the name exactly.
                        titleinfo.Series = titleinfo.Series.Equals(remap.Name) ? remap.NewName : titleinfo.Series;
                        WriteDebugLog("\r\n After: " + titleinfo.Series + "\r\n");
                        break;
                    case TagType.Seller:
                        WriteDebugLog("Remap seller: " + remap.Name + " -> " + remap.NewName + "\r\n Before: " + titleinfo.seller);
                        titleinfo.seller = titleinfo.seller.Equals(remap.Name) ? remap.NewName : titleinfo.seller;
                        WriteDebugLog("\r\n After: " + titleinfo.seller + "\r\n");
                        break;
                    case TagType.Label:
                        WriteDebugLog("Remap label: " + remap.Name + " -> " + remap.NewName + "\r\n Before: " + titleinfo.label);
                        titleinfo.label = titleinfo.label.Equals(remap.Name) ? remap.NewName : titleinfo.label;
                        WriteDebugLog("\r\n After: " + titleinfo.label + "\r\n");
                        break;
                    // Classes other than these five are ignored.
                    default:
                        break;
                }
            }
            return titleinfo;
        }

        /// <summary>
        /// Builds the table a file-name policy is applied to. Scalar fields are copied, list fields
        /// are joined with the combinator, and the optional FileName_Prepare.ps1 script may rewrite
        /// any entry.
        /// </summary>
        public static System.Collections.Hashtable ProcessForFileName(
            PluginInterface.TitleInfo titleinfo
            , string[] FileNamePolicy
            , string separator
            , string combinator
            , Action<string> WriteDebugLog)
        {
            FileNamePreProcessor filenameproc =
                new FileNamePreProcessor();

            Hashtable filenamedata = new Hashtable();
            // Policy, separator and combinator go into the table as well, so the script can change
            // them. Hashtable keys are case-sensitive, so "Combinator" must keep its capital C
            // wherever it is read.
            filenamedata["filenamepolicy"] = FileNamePolicy;
            filenamedata["separator"] = separator;
            filenamedata["Combinator"] = combinator;
            filenamedata["searchproductcode"] = titleinfo.searchproductcode;
            filenamedata["siteproductcode"] = titleinfo.siteproductcode;
            // productcode and siteproductcode hold the same value.
            filenamedata["productcode"] = titleinfo.siteproductcode;
            filenamedata["title"] = titleinfo.Title;
            filenamedata["label"] = titleinfo.label;
            filenamedata["seller"] = titleinfo.seller;
            filenamedata["series"] = titleinfo.Series;

            filenamedata["releasedate"] = titleinfo.releasedate;
            filenamedata["SiteName"] = titleinfo.SiteName;
            // Cast ["A","B"] with combinator "," becomes "A,B"; an empty list becomes an empty
            // string.
            filenamedata["cast"] = string.Join((string)filenamedata["Combinator"], titleinfo.cast);
            filenamedata["genre"] = string.Join((string)filenamedata["Combinator"], titleinfo.genre);
            filenamedata["userdef1"] = string.Join((string)filenamedata["Combinator"], titleinfo.userdef1);
            filenamedata["userdef2"] = string.Join((string)filenamedata["Combinator"], titleinfo.userdef2);
            filenamedata["userdef3"] = string.Join((string)filenamedata["Combinator"], titleinfo.userdef3);
            filenamedata["fixedstr"] = titleinfo.fixedstr;

            Hashtable filenamedataprocessed = null;
            try
            {
                // When no script exists, ProcessData hands back this same table.
                filenamedataprocessed = filenameproc.ProcessData(filenamedata);

                //変更点を比較する
                foreach (var diff in HashtableDiff.Diff(filenamedata, filenamedataprocessed))
                {
                    WriteDebugLog("FileNamePreProcessor: rewrited " + diff.key + ":\r\n\tbefore: " + diff.before + "\r\n\tafter: " + diff.after + "\r\n");
                }
            }
            catch (Exception)
            {
                // On any failure, including one while diffing, the unprocessed table is returned,
                // so the caller still gets a table.
                filenamedataprocessed = filenamedata;
                //無視
            }

            WriteDebugLog("FileNamePreProcessor:" + filenameproc.GetDebugString() + "\r\n");

            return filenamedataprocessed;
        }

        /// <summary>
        /// Uses the filenamepolicy parameter, not the table's own filenamepolicy entry. Each policy
        /// entry must name a key holding a string: a missing key gives null, and Trim then throws.
        /// </summary>
        public static string ApplyFileNamePolicy(Hashtable ProcessedTitleInfo, string[] filenamepolicy)
        {
            string newname = "";

            // The separator is sanitized too, so "/" becomes "／" just as in the values.
            string separator = Sanitize((string)ProcessedTitleInfo["separator"]);

            foreach (var policy in filenamepolicy)
            {
                string value = Sanitize(((string)ProcessedTitleInfo[policy]).Trim());
                // Empty values are skipped, so no doubled separators appear.
                if (value.Length > 0)
                {
                    newname += value + separator;
                }
            }

            // Drops the trailing separator: policy ["productcode","title"] with separator " - "
            // and values "ABP-123" and "Foo" builds "ABP-123 - Foo - ", which is cut to "ABP-123 -
            // Foo". With no non-empty values, Math.Max keeps the length at 0 and the result is
            // empty.
            newname = newname.Substring(0, Math.Max(0, newname.Length - separator.Length)).Trim();

            return newname;
        }
    }
}
