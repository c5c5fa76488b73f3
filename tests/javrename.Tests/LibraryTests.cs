using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using javrenamelib;
using PluginInterface;
using TagCommon;
using VCLCompat;
using Xunit;

namespace javrename.Tests
{
    public class FileToProductCodeTests
    {
        [Fact]
        public void FilesToTargetFiles_RemovesPatterns_RunsScript_DetectsSubscripts()
        {
            // The script only upper-cases the code, so any other change to the expected codes
            // comes from the removal patterns and the part-letter handling.
            using (new TestFile("ProductCode_Prepare.ps1", "param($code, $path)\n$code.ToUpper()\n"))
            {
                var log = new StringBuilder();
                // Worked case: "[site] abc-123B" loses "[site] " to the first pattern, and the B
                // is taken as a part letter, giving abc-123. "xyz-456-2 hd" loses " hd" to the
                // second pattern, and -2 is taken as a part number, giving xyz-456. Both codes
                // then go through the script.
                var files = JAVRenameMethods.FilesToTargetFiles(
                    new[] { "/media/[site] abc-123B.mp4", "/media/xyz-456-2 hd.avi" },
                    new[] { @"^\[site\]\s*", @"\s*hd$" }, s => log.Append(s));

                Assert.Equal(new[] { "ABC-123", "XYZ-456" }, files.Select(f => f.ModelNo));
                // Part letter B and part number 2 both give index 1, so letters count from A as 0
                // and numbers count from 1 as 0.
                Assert.Equal(new[] { 1, 1 }, files.Select(f => f.SubIndex));
                Assert.Equal(".mp4", files[0].FileExt);
                Assert.Contains("/media/xyz-456-2 hd.avi added as XYZ-456", log.ToString());
                // The log is expected to name the script by its full path under TestFile.ExeDir,
                // which is where the test places the script file.
                Assert.Contains("By:" + Path.Combine(TestFile.ExeDir, "ProductCode_Prepare.ps1"), log.ToString());
            }
        }

        [Fact]
        public void ProcessPath_SkipsBadPatterns_AndKeepsNumbersOutsidePartRange()
        {
            var proc = new ProductCodePreProcessor();
            // "(" is not a valid regex. It is expected to be reported in the debug string rather
            // than to throw, and "_x" still takes effect.
            proc.SetFileNameRemoval(new[] { "(", "_x" });
            Assert.Contains("[Regex error]", proc.GetDebugString());

            // Once "_x" is removed, the trailing -30 is left in the code: it is too large to be
            // read as a part number.
            Assert.Equal("abc-123-30", proc.ProcessPath("abc-123-30_x.mp4").ModelNo);
            var noSubscript = proc.ProcessPath("abc-123.mp4");
            // With no part letter or number, the index is -1, not 0.
            Assert.Equal(-1, noSubscript.SubIndex);
            Assert.Equal("abc-123", noSubscript.ModelNo);
            // The space left before the removed text does not hide the part letter.
            var spaced = proc.ProcessPath("abc-123B _x.mp4");
            Assert.Equal("abc-123", spaced.ModelNo);
            Assert.Equal(1, spaced.SubIndex);
        }

        [Fact]
        public void FailingScript_PutsItsErrorIntoTheLog()
        {
            using (new TestFile("ProductCode_Prepare.ps1", "param($code, $path)\nWrite-Warning 'careful'\nWrite-Error 'bad name'\n$code\n"))
            {
                var log = new StringBuilder();
                var files = JAVRenameMethods.FilesToTargetFiles(new[] { "abc-1.mp4" }, new string[] { }, s => log.Append(s));
                Assert.Equal("abc-1", files[0].ModelNo);
                Assert.Contains("[Warning] careful", log.ToString());
                Assert.Contains("[Error] bad name", log.ToString());
            }
        }
    }

    public class TitleRewriteTests
    {
        [Fact]
        public void RewriteTitleInfoPostSearch_AppliesRemovalReplaceAndScript()
        {
            var ti = new TitleInfo { Title = "【特価】Old Title", siteproductcode = "abc-1", releasedate = "2022-07-01T10:00:00" };
            var log = new StringBuilder();
            using (new TestFile("TitleInfo_Prepare.ps1", "param($t)\nWrite-Host 'in script'\n$t.title = $t.title + ' (edited)'\n$t.cast = @('A', 'B')\n$t\n"))
            {
                // The steps run in order: the regex removal strips 【特価】, the invalid "(" is
                // skipped, the Old to New replace applies, and the script appends " (edited)" and
                // sets the cast.
                var result = JAVRenameMethods.RewriteTitleInfoPostSearch(new[] { ti }, new[] { "【.*?】", "(" },
                    new[] { new[] { "Old", "New" } }, s => log.Append(s));

                // The same instance is expected back, so the rewrite is checked on the object that
                // was passed in.
                Assert.Same(ti, result[0]);
                Assert.Equal("New Title (edited)", ti.Title);
                Assert.Equal(new[] { "A", "B" }, ti.cast);
                Assert.Equal("abc-1", ti.siteproductcode);
                Assert.Equal("2022-07-01T10:00:00", ti.releasedate);
                Assert.Contains("TitleInfoPreProcessor: rewrited title:", log.ToString());
                // Write-Host output travels on the Information stream, and the test expects it to
                // be copied into the log.
                Assert.Contains("in script", log.ToString());
            }
        }

        [Fact]
        public void RewriteTitleInfoPostSearch_ScriptThatThrows_KeepsTheRulesAndWhatItWrote()
        {
            var ti = new TitleInfo { Title = "Old Title", siteproductcode = "abc-1" };
            var log = new StringBuilder();
            // The script writes a line and then throws, so no object comes back from it.
            using (new TestFile("TitleInfo_Prepare.ps1", "param($t)\nWrite-Host \"checking $($t.productcode)\"\nthrow 'no rule'\n"))
            {
                var result = JAVRenameMethods.RewriteTitleInfoPostSearch(new[] { ti }, new string[] { },
                    new[] { new[] { "Old", "New" } }, s => log.Append(s));

                Assert.Equal("New Title", result[0].Title);
                Assert.Contains("checking abc-1", log.ToString());
            }
        }

        [Fact]
        public void TitleInfoPreProcessor_WithoutScript_ReturnsACopy()
        {
            var ti = new TitleInfo { Title = "T", cast = new[] { "A" } };
            // No script exists at none.ps1, so processing is expected to return a distinct object
            // whose fields all match the input.
            var result = new TitleInfoPreProcessor(Path.Combine(TestFile.ExeDir, "none.ps1")).ProcessTitleInfo(ti);
            Assert.NotSame(ti, result);
            Assert.Empty(HashtableDiff.Diff(ti.ToHashtable(), result.ToHashtable()));
        }
    }

    public class NormalizeTests
    {
        [Fact]
        public void ProcessTitleInfo_NormalizesCodeTitleAndDate()
        {
            var ti = new TitleInfo
            {
                siteproductcode = "080shkd306",
                Title = "山田 新作ＡＢＣ１２３ 山田",
                cast = new[] { "山田", "" },
                releasedate = "2020/3/5",
                label = "ｌａｂｅｌ ",
            };
            var log = new StringBuilder();
            // Worked case: 080shkd306 becomes SHKD-306 (the leading digits are dropped and a
            // hyphen is added), and the rule then turns it into SHKD-0306. The full-width ＡＢＣ１２３
            // becomes ABC123, and the cast name 山田 is removed from both ends of the title.
            var result = JAVRenameMethods.ProcessTitleInfo(ti, new[] { new[] { @"SHKD-(\d+)", "SHKD-0$1" } }, true, true, false, s => log.Append(s));

            Assert.Equal("SHKD-0306", result.siteproductcode);
            Assert.Equal("新作ABC123", result.Title);
            // The empty cast entry is dropped, and 2020/3/5 becomes the zero-padded form
            // 2020.03.05.
            Assert.Equal(new[] { "山田" }, result.cast);
            Assert.Equal("2020.03.05", result.releasedate);
            Assert.Equal("label", result.label);
            Assert.Contains("ProductCodeStaticConversion: productcode edited", log.ToString());
        }

        [Theory]
        [InlineData("080shkd306", true, true, "SHKD-306")]
        [InlineData("080shkd-306", true, true, "SHKD-306")]
        [InlineData("abc_123", false, true, "ABC-123")]
        [InlineData("080shkd306", true, false, "SHKD306")]
        [InlineData("080shkd306", false, false, "080SHKD306")]
        public void GetNormalizedProductCode(string code, bool removeLeadingNumeric, bool addHyphen, string expected)
        {
            Assert.Equal(expected, JAVRenameMethods.GetNormalizedProductCode(code, removeLeadingNumeric, addHyphen));
        }

        [Fact]
        public void ProductCodeStaticConversion_SkipsBadRulesAndPartialHits()
        {
            // Each rule is expected to leave ABC-1 unchanged: one has an invalid pattern, one
            // matches only part of the code, one has an empty pattern, and one has no replacement.
            var rules = new[] { new[] { "(", "x" }, new[] { "AB", "ZZ" }, new[] { "" , "y" }, new[] { "ABC-1" } };
            Assert.Equal("ABC-1", JAVRenameMethods.ProductCodeStaticConversion("ABC-1", rules, s => { }));
        }

        [Fact]
        public void UniformDate_AcceptsTheKnownForms()
        {
            Assert.Equal("2021.01.02", JAVRenameMethods.UniformDate("2021.1.2"));
            Assert.Equal("2021.01.02", JAVRenameMethods.UniformDate("2021-01-02"));
            Assert.Equal("2021.12.31", JAVRenameMethods.UniformDate("2021 年 12 月 31 日"));
            // A month of 13 cannot be a date, so the input is expected to come back as it was.
            Assert.Equal("2021/13", JAVRenameMethods.UniformDate("2021/13"));
        }
    }

    public class TagRemapTests
    {
        [Fact]
        public void LoadTagRemap_ThenApply()
        {
            // The TSV columns are type, old value and new value. The "bad line" row has no tabs
            // and is skipped, which leaves four rules.
            using (new TestFile(TagRemap.TagRemapTSV, "genre\tOld\tNew\ncast\tA\tB\nseries\tS1\tS2\nlabel\tL1\tL2\nbad line\n"))
            {
                var remap = JAVRenameMethods.LoadTagRemap(s => { });
                Assert.Equal(4, remap.Length);

                var ti = new TitleInfo { genre = new[] { "Old", "New", "X" }, cast = new[] { "A" }, Series = "S1", label = "L9" };
                JAVRenameMethods.ApplyTagRemap(ti, remap, s => { });
                // Old maps to New, which is already in the list, so the duplicate collapses and
                // the genre shrinks from three entries to two.
                Assert.Equal(new[] { "New", "X" }, ti.genre);
                Assert.Equal(new[] { "B" }, ti.cast);
                Assert.Equal("S2", ti.Series);
                // No rule covers L9, so the label stays as it was.
                Assert.Equal("L9", ti.label);
            }
        }

        [Fact]
        public void LoadTagRemap_WithoutFile_IsEmpty()
        {
            Assert.Empty(JAVRenameMethods.LoadTagRemap(s => { }));
        }
    }

    public class FileNameTests
    {
        static TitleInfo Sample()
        {
            return new TitleInfo { siteproductcode = "ABC-123", Title = "a:title", cast = new[] { "A", "B" } };
        }

        [Fact]
        public void ProcessForFileName_WithScript_ThenPolicy()
        {
            var log = new StringBuilder();
            using (new TestFile("FileName_Prepare.ps1", "param($d)\n$d.title = $d.title.ToUpper()\n$d\n"))
            {
                // The arguments after the policy are the separator between policy fields and the
                // joiner for multiple cast names.
                var data = JAVRenameMethods.ProcessForFileName(Sample(), new[] { "productcode", "title", "cast" }, " ", "／", s => log.Append(s));

                Assert.Equal(new[] { "productcode", "title", "cast" }, (string[])data["filenamepolicy"]);
                Assert.Contains("FileNamePreProcessor: rewrited title:", log.ToString());
                // Trace: the script upper-cases the title to A:TITLE, the colon then becomes the
                // full-width ： character, and the fields are joined in policy order with spaces,
                // with the cast joined by ／.
                Assert.Equal("ABC-123 A：TITLE A／B", JAVRenameMethods.ApplyFileNamePolicy(data, (string[])data["filenamepolicy"]));
            }
        }

        [Fact]
        public void ApplyFileNamePolicy_SkipsEmptyValues()
        {
            var data = JAVRenameMethods.ProcessForFileName(Sample(), new[] { "series", "productcode" }, "_", ",", s => { });
            // Empty or absent fields (series, label) add neither a value nor a separator, so only
            // the product code remains.
            Assert.Equal("ABC-123", JAVRenameMethods.ApplyFileNamePolicy(data, new[] { "series", "productcode", "label" }));
            Assert.Equal("A,B", data["cast"]);
        }
    }

    public class SettingTests
    {
        [Fact]
        public void Save_ThenLoad_RoundTrips()
        {
            string ini = Path.Combine(TestFile.TempDir(), "setting.ini");
            var s = new Setting(ini);
            s.separator = " ";
            s.FileNameRemoval = new[] { @"^\[.*?\]", "x" };
            // The pair with an empty pattern is expected to be dropped when saved or loaded, as
            // the one-pair result below shows.
            s.TitleReplace = new[] { new[] { "a", "b" }, new[] { "", "c" } };
            s.ListColumns = new OrderedDictionary { { "title", 200 }, { "cast", 50 } };
            s.AddHyphen = false;
            s.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            s.SubIndexStyle = SubIndexStyle.NumberWithUnderbar;
            s.Save();

            var r = new Setting(ini);
            r.Load();
            Assert.Equal(" ", r.separator);
            Assert.Equal(s.FileNameRemoval, r.FileNameRemoval);
            Assert.Equal(new[] { new[] { "a", "b" } }, r.TitleReplace);
            Assert.Equal(new[] { "title", "cast" }, r.ListColumns.Keys.Cast<string>());
            // The width goes through Convert.ToInt64, so the check holds whatever integer type the
            // loaded value comes back as.
            Assert.Equal(200L, Convert.ToInt64(r.ListColumns["title"]));
            Assert.False(r.AddHyphen);
            Assert.Equal(System.Windows.Forms.FormWindowState.Maximized, r.WindowState);
            Assert.Equal(SubIndexStyle.NumberWithUnderbar, r.SubIndexStyle);
        }

        [Fact]
        public void Load_KeepsDefaultsForMissingFileAndBadJson()
        {
            string ini = Path.Combine(TestFile.TempDir(), "setting.ini");
            // The value "not json" leaves the default, an empty list. The policy is split on
            // commas, trimmed, and its blank entry dropped.
            File.WriteAllText(ini, "[generic]\nFileNameRemoval=not json\nFilenamePolicy= title, ,cast\n");
            var s = new Setting(ini);
            s.Load();
            Assert.Empty(s.FileNameRemoval);
            Assert.Equal(new[] { "title", "cast" }, s.FileNamePolicy);
            Assert.True(s.AddHyphen);
        }

        [Fact]
        public void GetPlugins_SortsJrpFiles_AndPluginParamSaves()
        {
            string dir = TestFile.TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "plugins"));
            // Only .jrp files count, and they are sorted by SortOrder, so b (2) comes before a (5)
            // and c.txt is ignored.
            File.WriteAllText(Path.Combine(dir, "plugins", "b.jrp"), "[plugin]\nDLL=b.dll\nParam=b.ini\nSortOrder=2\n");
            File.WriteAllText(Path.Combine(dir, "plugins", "a.jrp"), "[plugin]\nDLL=a.dll\nSortOrder=5\nEnabled=0\n");
            File.WriteAllText(Path.Combine(dir, "plugins", "c.txt"), "[plugin]\nDLL=c.dll\n");

            var plugins = new Setting(Path.Combine(dir, "setting.ini")).GetPlugins();
            Assert.Equal(new[] { "b.dll", "a.dll" }, plugins.Select(p => p.FileName));
            Assert.Equal("b.ini", plugins[0].Param);
            Assert.False(plugins[1].Enabled);

            plugins[1].SortOrder = 1;
            // Saving writes back to the plugin's own file, which a fresh PluginParam read by Name
            // picks up.
            plugins[1].Save();
            Assert.Equal(1, new PluginParam(plugins[1].Name).SortOrder);
            Assert.Equal("a.dll", new PluginParam(plugins[1].Name).FileName);
        }
    }

    public class SiteSettingTests
    {
        [Fact]
        public void LoadFromIniFile_ReadsIncludeSearchListsAndDetails()
        {
            string dir = TestFile.TempDir();
            // common.ini includes site.ini back, so loading site.ini forms a cycle.
            File.WriteAllText(Path.Combine(dir, "common.ini"), "[generic]\nInclude=site.ini\nSiteName=Common\nFixedStr=fx\n[search]\nall=http://h/s?q={PRODUCTCODE}\n");
            File.WriteAllText(Path.Combine(dir, "site.ini"), string.Join("\n",
                "[generic]", "Include=../elsewhere/common.ini", "SiteName=Site", "TopPage=http://h/", "PageEncoding=shift_jis",
                "MaxRequests=3", "ThrottleSeconds=1",
                "[search]", "dvd=http://h/d?q={PRODUCTCODE}",
                "[titlelist]", "Regex=(?<url>x)", "[titlelist.dvd]", "NextPage=p{PAGENO}",
                "[Title.1]", "Marker=m", "2=(?<title>t)", "1=(?<productcode>c)", "Other=z",
                "[tsv]", "TSVSupport=1"));

            var log = new StringBuilder();
            var s = new SiteSetting();
            // The Include value points into another folder, yet FixedStr and the "all" URL come
            // from the common.ini beside site.ini, which the assertions below expect.
            Assert.True(s.LoadFromIniFile(Path.Combine(dir, "site.ini"), m => log.Append(m + "\n")));

            Assert.Equal("Site", s.SiteName);
            Assert.Equal("fx", s.FixedStr);
            // Included keys come first, then the site's own. Among title lists, the more specific
            // titlelist.dvd is listed before titlelist.
            Assert.Equal(new[] { "all", "dvd" }, s.SearchURL.Keys);
            Assert.Equal(new[] { "titlelist.dvd", "titlelist" }, s.TitleList.Keys);
            Assert.True(s.TitleList["titlelist"]["Regex"].AfterFilter);
            Assert.Equal("p{PAGENO}", s.TitleList["titlelist.dvd"]["NextPage"].RegexPattern);
            // BodyFilter is expected to follow Marker, the numbered keys keep their file order (2
            // before 1), and the unknown Other key is dropped.
            Assert.Equal(new[] { "Marker", "BodyFilter", "2", "1" }, s.Title["Title.1"].Keys);
            Assert.True(s.Title["Title.1"]["2"].AfterFilter);
            // shift_jis resolves to code page 932.
            Assert.Equal(932, s.PageEncoding.CodePage);
            Assert.Equal(3, s.MaxRequests);
            Assert.Equal(1, s.ThrottleSeconds);
            Assert.True(s.TSVSupport);
            Assert.Contains("Include file specified:../elsewhere/common.ini", log.ToString());
            // common.ini includes site.ini back: the loop is cut, not followed.
            Assert.Contains("[Error] Include file loops back, skipped:site.ini", log.ToString());
            Assert.Equal("http://h/d?q=ABC", s.GetReplacedString(s.SearchURL["dvd"], "ABC"));
        }

        [Fact]
        public void LoadFromIniFile_WithoutTopPage_FailsAndLogs()
        {
            string ini = Path.Combine(TestFile.TempDir(), "site.ini");
            // Without TopPage the load fails, and the bad encoding name is reported in the same
            // pass.
            File.WriteAllText(ini, "[generic]\nSiteName=S\nPageEncoding=no-such\n[tsv]\nTSVSupport=1\n");
            var log = new StringBuilder();
            var s = new SiteSetting();
            Assert.False(s.LoadFromIniFile(ini, m => log.Append(m + "\n")));
            Assert.Contains("[Error] TopPage not set.", log.ToString());
            Assert.Contains("[Error] PageEncoding is invalid", log.ToString());
            // TSVSupport=1 in the file does not take effect when the load fails.
            Assert.False(s.TSVSupport);
        }
    }

    public class TitleInfoFileTests
    {
        [Fact]
        public void ExportTitleInfo_KeepsTitleIdAndRewritesFiles()
        {
            string file = Path.Combine(TestFile.TempDir(), "title.ini");
            var ti = new TitleInfo { siteproductcode = "ABC-1", Title = "題名", cast = new[] { "A" }, SiteName = "Site" };
            // The first export writes a titleid, which the second export must keep.
            JAVRenameMethods.ExportTitleInfo(ti, file, "/x/cover.jpg", new[] { "/x/a.mp4", "/x/b.mp4" });
            string id = new TMemIniFile(file, true).ReadString("tag", "titleid", "");

            // Exporting again with an empty image keeps the earlier packageimage, and the files
            // section is replaced, not added to.
            JAVRenameMethods.ExportTitleInfo(ti, file, "", new[] { "/x/c.mp4" });
            var ini = new TMemIniFile(file, true);
            Assert.NotEqual("", id);
            Assert.Equal(id, ini.ReadString("tag", "titleid", ""));
            // Only the file name of the cover is stored, not its folder; the cast is stored as a
            // JSON array.
            Assert.Equal("cover.jpg", ini.ReadString("tag", "packageimage", ""));
            Assert.Equal("題名", ini.ReadString("titleinfo", "title", ""));
            Assert.Equal("[\"A\"]", ini.ReadString("titleinfo", "cast", ""));
            Assert.Equal(new[] { "1" }, ini.ReadSection("files"));
            Assert.Equal("c.mp4", ini.ReadString("files", "1", ""));
        }
    }

    public class ImageTests
    {
        [Fact]
        public void PngIsDetected_AndConvertedToJpeg()
        {
            byte[] png;
            // A 4x4 bitmap is enough to produce valid PNG bytes for type detection.
            using (var bmp = new Bitmap(4, 4))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }
            var format = JAVRenameMethods.DetectImageType(png);
            Assert.Equal(ImageFormat.Png, format);
            Assert.Equal(".png", JAVRenameMethods.ImageExtension(format));

            byte[] jpeg = JAVRenameMethods.ConvertToJpeg(png, format);
            // FF D8 is the start-of-image marker that every JPEG begins with.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            Assert.Equal(".jpg", JAVRenameMethods.ImageExtension(JAVRenameMethods.DetectImageType(jpeg)));
        }

        [Fact]
        public void UnknownOrBrokenData_IsTreatedAsJpegAndKept()
        {
            // Only the header is needed to detect GIF. Null input falls back to the JPEG type.
            Assert.Equal(ImageFormat.Gif, JAVRenameMethods.DetectImageType(Encoding.ASCII.GetBytes("GIF89a")));
            Assert.Equal(ImageFormat.Jpeg, JAVRenameMethods.DetectImageType(null));
            byte[] broken = Encoding.ASCII.GetBytes("BM broken");
            // Data that claims to be BMP but cannot be decoded is expected to come back as the
            // same array, unconverted.
            Assert.Same(broken, JAVRenameMethods.ConvertToJpeg(broken, ImageFormat.Bmp));
        }
    }

    public class RenameHelperTests
    {
        [Fact]
        public void SubIndexStrings()
        {
            Assert.Equal(" B", JAVRenameMethods.GetSubIndexString(1, SubIndexStyle.Alphabet));
            Assert.Equal("B", JAVRenameMethods.GetSubIndexString(1, SubIndexStyle.AlphabetWithoutSpace));
            // Index 1 is written as the letter B or as the two-digit number 02, matching the index
            // rules in the file-name tests.
            Assert.Equal(" 02", JAVRenameMethods.GetSubIndexString(1, SubIndexStyle.Number));
            Assert.Equal("_02", JAVRenameMethods.GetSubIndexString(1, SubIndexStyle.NumberWithUnderbar));
        }

        [Fact]
        public void CompareStringsAndSanitize()
        {
            // Trace: ABC-123 is lower-cased, its hyphen dropped, and its number padded to ten
            // digits, so abc_0123 and ABC123 compare as equal.
            Assert.Equal("abc0000000123", JAVRenameMethods.ProductCodeForCompare("ABC-123"));
            Assert.Equal(JAVRenameMethods.ProductCodeForCompare("abc_0123"), JAVRenameMethods.ProductCodeForCompare("ABC123"));
            // Each character that is not allowed in file names is swapped for its full-width form.
            Assert.Equal("a：b／c？”＜＞｜＊；￥", JAVRenameMethods.Sanitize("a:b/c?\"<>|*;\\"));
        }

        [Fact]
        public void ExtractModelNo_ByType()
        {
            // Under DMM rules the repeated abc-123 is listed once. MGS keeps the leading digits,
            // and TKTube joins the letters and digits across a space.
            Assert.Equal(new[] { "abc-123", "xyz456" },
                ProductCodePreProcessor.ExtractModelNo("abc-123 and xyz456 abc-123", ProductCodePreProcessor.ProductCodeType.DMM));
            Assert.Equal(new[] { "300MIUM-123" },
                ProductCodePreProcessor.ExtractModelNo("[300MIUM-123]", ProductCodePreProcessor.ProductCodeType.MGS));
            Assert.Equal(new[] { "abc123" },
                ProductCodePreProcessor.ExtractModelNo("abc 123", ProductCodePreProcessor.ProductCodeType.TKTube));
        }

        [Fact]
        public void TagTypes_MapBothWays_InNumericOrder()
        {
            foreach (var t in TagTypes.GetTagTypes())
            {
                // Each type must survive the round trip from type to key name and back. An unknown
                // key name falls back to Tag.
                Assert.Equal(t, TagTypes.KeyNameToClass(TagTypes.ClassKeyName(t)));
            }
            Assert.Equal(TagType.Tag, TagTypes.KeyNameToClass("misspelled"));
            // The expected order is the enum's numeric order.
            Assert.Equal(new[] { TagType.Tag, TagType.Genre, TagType.Series, TagType.Cast, TagType.Seller, TagType.Label, TagType.ProductCode }, TagTypes.GetTagTypes());
            Assert.Equal("出演者", TagTypes.ClassName(TagType.Cast));
            Assert.True(TagTypes.IsVirtual(TagType.ProductCode));
        }
    }
}
