/*
 * Holds the application's general settings and moves them to and from the generic section of an
 * INI file. Each field starts with a default, and Load replaces only what the file contains,
 * mostly by passing the current value as the fallback. String lists are stored as JSON arrays.
 * Pair lists are stored as a JSON array of JSON-encoded two-item arrays. Save writes every field
 * back and finishes with UpdateFile. GetPlugins reads the .jrp files in a plugins folder next to
 * the INI file and orders them by SortOrder.
 */
using javrenamelib;
using MyCommonLib;
using PluginInterface;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;


namespace javrenamelib
{
    public class Setting
    {
        /// <summary>
        /// Maps column keys (the same keys used in FileNamePolicy and the column settings) to
        /// display labels.
        /// </summary>
        static public Dictionary<string, string> ColumnDisplayStrings = new Dictionary<string, string>
        {
            { "searchproductcode", "検索型番" },
            { "productcode", "サイト上の型番" },
            { "title", "タイトル" },
            { "series", "シリーズ" },
            { "seller", "メーカー／販売者" },
            { "label", "レーベル" },
            { "cast", "出演者" },
            { "genre", "ジャンル" },
            { "site", "サイト" },
            { "releasedate", "発売日" }
        };

        /// <summary>
        /// The path given to the constructor. Load, Save and GetPlugins all work from it.
        /// </summary>
        string INIFilePath = "";

        /// <summary>
        /// 全般設定
        /// </summary>
        public string[] FileNamePolicy = new[] { "productcode", "title", "cast" };
        /// <summary>
        /// Save writes this wrapped in double quotes and Load trims the quotes off, so the default
        /// single space is stored as " ".
        /// </summary>
        public string separator = " ";
        public string Combinator = "／";
        public bool AddHyphen = true;
        public bool RemoveLeadingNumeric = true;
        public bool DebugMode = false;
        public bool RenameOnly = false;
        public bool AllowMultiInstance = false;
        public bool AutoClose = false;
        public bool ExportTitleInfo = true;
        /// <summary>
        /// Stored as a JSON string array. An unreadable value loads as empty through
        /// JSONDeserialize.
        /// </summary>
        public string[] FileNameRemoval = new string[] { };
        public string[] TitleRemoval = new string[] { };
        public bool RenameAfterSelect = false;
        /// <summary>
        /// Maps a column key to a width and is saved as JSON. Load replaces the whole dictionary,
        /// so default columns missing from the stored value are dropped.
        /// </summary>
        public OrderedDictionary ListColumns = new OrderedDictionary {
            { "searchproductcode", 100  },
            { "title", 360  }
        };
        public bool AutoMerge = false;
        public bool AutoSelect = false;
        public bool ConvertToJpeg = false;
        public bool DisableZen2Han = false;
        public bool RewriteMetaData = false;
        /// <summary>
        /// -1 stays in place until Load reads a stored value.
        /// </summary>
        public int Width = -1;
        public int Height = -1;
        public int Left = -1;
        public int Top = -1;
        public FormWindowState WindowState = FormWindowState.Normal;
        public int SelectTitleWidth = 841;
        public int SelectTitleHeight = 525;
        public int SelectTitleLeft = -1;
        public int SelectTitleTop = -1;

        public OrderedDictionary SelectTitleListColumns = new OrderedDictionary {
            { "site", 60 },
            { "productcode", 120 },
            { "title", 400  },
            { "cast", 120  }
        };

        /// <summary>
        /// Each entry is a two-item pair. Load keeps only pairs whose first item is non-empty.
        /// </summary>
        public string[][] TitleReplace = new string[][] { };
        public string[][] ProductCodeStaticConversion = new string[][] { };
        /// <summary>
        /// Left at the enum's zero value until Load reads it.
        /// </summary>
        public SubIndexStyle SubIndexStyle;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inipath">inipath</param>
        public Setting(string inipath)
        {
            // Only stores the path. Nothing is read until Load is called, so the fields hold their
            // defaults until then.
            INIFilePath = inipath;
        }

        /// <summary>
        /// 設定の読み込み
        /// </summary>
        public void Load()
        {
            VCLCompat.TMemIniFile inifile = new VCLCompat.TMemIniFile(INIFilePath, false);

            // FilenamePolicy is parsed only when present, so a missing key keeps the default
            // order. Each piece is trimmed and empty pieces are dropped, e.g. "productcode,
            // ,title" gives productcode and title.
            if (inifile.ValueExists("generic", "FilenamePolicy"))
            {
                FileNamePolicy = inifile.ReadString("generic", "FilenamePolicy", string.Join(",", this.FileNamePolicy))
                    .Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .ToArray();
            }

            RemoveLeadingNumeric = inifile.ReadBool("generic", "RemoveLeadingNumeric", RemoveLeadingNumeric);
            AddHyphen = inifile.ReadBool("generic", "AddHyphen", AddHyphen);
            DisableZen2Han = inifile.ReadBool("generic", "DisableZen2Han", DisableZen2Han);
            // Strips the quotes added by Save. Trim('"') removes every leading and trailing quote,
            // so a value made only of quotes becomes empty.
            separator = inifile.ReadString("generic", "separator", separator).Trim('"');
            Combinator = inifile.ReadString("generic", "Combinator", Combinator).Trim('"');
            DebugMode = inifile.ReadBool("generic", "DebugMode", DebugMode);
            RenameOnly = inifile.ReadBool("generic", "RenameOnly", RenameOnly);
            AllowMultiInstance = inifile.ReadBool("generic", "AllowMultiInstance", AllowMultiInstance);
            AutoClose = inifile.ReadBool("generic", "AutoClose", AutoClose);
            RewriteMetaData = inifile.ReadBool("generic", "RewriteMetaData", RewriteMetaData);
            ExportTitleInfo = inifile.ReadBool("generic", "ExportTitleInfo", ExportTitleInfo);
            // A missing key falls back to the current array serialized to JSON, which deserializes
            // to the same items. Malformed JSON gives an empty array instead of an exception.
            FileNameRemoval = JSONDeserialize(inifile.ReadString("generic", "FileNameRemoval", JSONUtil.Serialize(FileNameRemoval)));
            TitleRemoval = JSONDeserialize(inifile.ReadString("generic", "TitleRemoval", JSONUtil.Serialize(TitleRemoval)));
            RenameAfterSelect = inifile.ReadBool("generic", "RenameAfterSelect", RenameAfterSelect);
            // Unlike the string arrays, these go straight to JSONUtil.Deserialize without a try
            // block, so an exception from malformed JSON passes out of Load.
            ListColumns = JSONUtil.Deserialize<OrderedDictionary>(inifile.ReadString("generic", "ListColumns", JSONUtil.Serialize(ListColumns)));
            SelectTitleListColumns = JSONUtil.Deserialize<OrderedDictionary>(inifile.ReadString("generic", "SelectTitleListColumns", JSONUtil.Serialize(SelectTitleListColumns)));
            AutoMerge = inifile.ReadBool("generic", "AutoMerge", AutoMerge);
            AutoSelect = inifile.ReadBool("generic", "AutoSelect", AutoSelect);
            ConvertToJpeg = inifile.ReadBool("generic", "ConvertToJpeg", ConvertToJpeg);
            Width = inifile.ReadInteger("generic", "Width", Width);
            Height = inifile.ReadInteger("generic", "Height", Height);
            Left = inifile.ReadInteger("generic", "Left", Left);
            Top = inifile.ReadInteger("generic", "Top", Top);
            // Stored as 0, 1 or 2. Any other number, or a missing key, gives Normal whatever the
            // value was before Load.
            switch (inifile.ReadInteger("generic", "WindowState", 0))
            {
                case 1:
                    WindowState = FormWindowState.Minimized;
                    break;
                case 2:
                    WindowState = FormWindowState.Maximized;
                    break;
                default:
                    WindowState = FormWindowState.Normal;
                    break;
            }

            SelectTitleWidth = inifile.ReadInteger("generic", "SelectTitleWidth", SelectTitleWidth);
            SelectTitleHeight = inifile.ReadInteger("generic", "SelectTitleHeight", SelectTitleHeight);
            SelectTitleLeft = inifile.ReadInteger("generic", "SelectTitleLeft", SelectTitleLeft);
            SelectTitleTop = inifile.ReadInteger("generic", "SelectTitleTop", SelectTitleTop);

            // The outer JSON array holds strings, and each string is itself a JSON array. For
            // example, an outer item holding ["a","b"] gives the pair a, b.
            if (inifile.ValueExists("generic", "TitleReplace"))
            {
                string[] st = JSONDeserialize( inifile.ReadString("generic", "TitleReplace", JSONUtil.Serialize(new string[] { }))) ;
                TitleReplace = new string[st.Length][];
                for (int i = 0; i < st.Length; i++)
                {
                    TitleReplace[i] = new string[2];

                    string[] temp = JSONDeserialize(st[i]);
                    // Items after the second are ignored. A short or unreadable entry becomes an
                    // empty pair, which the filter below removes.
                    if (temp.Length >= 2)
                    {
                        TitleReplace[i][0] = temp[0];
                        TitleReplace[i][1] = temp[1];
                    }
                    else
                    {
                        TitleReplace[i][0] = "";
                        TitleReplace[i][1] = "";
                    }
                }
                // Drops pairs with an empty first item, so the result can be shorter than the
                // stored list.
                TitleReplace = TitleReplace.Where(t => t.Length >= 1 && t[0].Length > 0).ToArray();
            }
            // Read in the same nested form as TitleReplace.
            if (inifile.ValueExists("generic", "ProductCodeStaticConversion"))
            {
                string[] st = JSONDeserialize(inifile.ReadString("generic", "ProductCodeStaticConversion", JSONUtil.Serialize(new string[] { })));
                ProductCodeStaticConversion = new string[st.Length][];
                for (int i = 0; i < st.Length; i++)
                {
                    ProductCodeStaticConversion[i] = new string[2];

                    string[] temp = JSONDeserialize(st[i]);
                    if (temp.Length >= 2)
                    {
                        ProductCodeStaticConversion[i][0] = temp[0];
                        ProductCodeStaticConversion[i][1] = temp[1];
                    }
                    else
                    {
                        ProductCodeStaticConversion[i][0] = "";
                        ProductCodeStaticConversion[i][1] = "";
                    }
                }
                ProductCodeStaticConversion = ProductCodeStaticConversion.Where(t => t.Length >= 1 && t[0].Length > 0).ToArray();
            }
            // Enum.ToObject does not check the range, so a stored number that no member names
            // still loads.
            this.SubIndexStyle = (SubIndexStyle)Enum.ToObject(typeof(SubIndexStyle), inifile.ReadInteger("generic", "SubIndexStyle", (Int32)this.SubIndexStyle));
        }

        /// <summary>
        /// 設定の保存
        /// </summary>
        public void Save()
        {
            VCLCompat.TMemIniFile inifile = new VCLCompat.TMemIniFile(INIFilePath, false);
            // Written as a plain comma-joined list, which is the form Load splits.
            inifile.WriteString("generic", "FilenamePolicy", string.Join(",", this.FileNamePolicy));
            inifile.WriteBool("generic", "RemoveLeadingNumeric", RemoveLeadingNumeric);
            inifile.WriteBool("generic", "AddHyphen", AddHyphen);
            inifile.WriteBool("generic", "DisableZen2Han", DisableZen2Han);
            inifile.WriteBool("generic", "DebugMode", DebugMode);
            inifile.WriteBool("generic", "RenameOnly", RenameOnly);
            inifile.WriteBool("generic", "AllowMultiInstance", AllowMultiInstance);
            inifile.WriteBool("generic", "AutoClose", AutoClose);
            inifile.WriteBool("generic", "RewriteMetaData", RewriteMetaData);
            inifile.WriteBool("generic", "ExportTitleInfo", ExportTitleInfo);
            inifile.WriteBool("generic", "RenameAfterSelect", RenameAfterSelect);
            inifile.WriteBool("generic", "AutoMerge", AutoMerge);
            inifile.WriteBool("generic", "AutoSelect", AutoSelect);
            inifile.WriteBool("generic", "ConvertToJpeg", ConvertToJpeg);
            inifile.WriteString("generic", "separator", "\"" + separator + "\"");
            inifile.WriteString("generic", "Combinator", "\"" + Combinator + "\"");
            inifile.WriteString("generic", "FileNameRemoval", JSONUtil.Serialize(FileNameRemoval));
            inifile.WriteString("generic", "TitleRemoval", JSONUtil.Serialize(TitleRemoval));
            inifile.WriteString("generic", "ListColumns", JSONUtil.Serialize(ListColumns));
            inifile.WriteInteger("generic", "Width", Width);
            inifile.WriteInteger("generic", "Height", Height);
            inifile.WriteInteger("generic", "Left", Left);
            inifile.WriteInteger("generic", "Top", Top);
            // Uses the same mapping as Load: Minimized is 1, Maximized is 2 and anything else is
            // 0.
            switch (WindowState)
            {
                case FormWindowState.Minimized:
                    inifile.WriteInteger("generic", "WindowState", 1);
                    break;
                case FormWindowState.Maximized:
                    inifile.WriteInteger("generic", "WindowState", 2);
                    break;
                default:
                    inifile.WriteInteger("generic", "WindowState", 0);
                    break;
            }

            inifile.WriteInteger("generic", "SelectTitleWidth", SelectTitleWidth);
            inifile.WriteInteger("generic", "SelectTitleHeight", SelectTitleHeight);
            inifile.WriteInteger("generic", "SelectTitleLeft", SelectTitleLeft);
            inifile.WriteInteger("generic", "SelectTitleTop", SelectTitleTop);
            inifile.WriteString("generic", "SelectTitleListColumns", JSONUtil.Serialize(SelectTitleListColumns));

            {
                // Each pair is serialized on its own, then the list of JSON strings is serialized
                // again, producing the nested form Load expects.
                List<string> temp = new List<string>();
                foreach (string[] st in TitleReplace)
                {
                    temp.Add( JSONUtil.Serialize(st));
                }
                inifile.WriteString("generic", "TitleReplace", JSONUtil.Serialize(temp.ToArray()));
            }
            {
                List<string> temp = new List<string>();
                foreach (string[] st in ProductCodeStaticConversion)
                {
                    temp.Add(JSONUtil.Serialize(st));
                }
                inifile.WriteString("generic", "ProductCodeStaticConversion", JSONUtil.Serialize(temp.ToArray()));
            }
            inifile.WriteInteger("generic", "SubIndexStyle", (Int32)this.SubIndexStyle);
            // Writes the values collected above out to the INI file.
            inifile.UpdateFile();
        }

        /// <summary>
        /// 指定フォルダから検索プラグインのリストの設定を取得
        /// </summary>
        /// <returns>PluginParamのリスト</returns>
        public PluginParam[] GetPlugins()
        {
            List<PluginParam> pluginParams = new List<PluginParam>();

            // Looks in a plugins folder beside the INI file. When the folder is absent, an empty
            // array is returned.
            string jrppath = Path.Combine(Path.GetDirectoryName(INIFilePath), "plugins");
            if (Directory.Exists(jrppath))
            {
                // Searches only the top level of the folder. Each match is read by the PluginParam
                // constructor.
                foreach (string file in Directory.EnumerateFiles(jrppath, "*.jrp"))
                {
                    PluginParam param = new PluginParam(file);
                    pluginParams.Add(param);
                }
            }

            // Sorts ascending by SortOrder, so a plugin with 10 comes before one left at the
            // default 65536. List.Sort is not stable, so plugins with equal SortOrder have no
            // fixed order.
            pluginParams.Sort((a, b) => a.SortOrder > b.SortOrder ? 1: a.SortOrder < b.SortOrder ? - 1 : 0);

            return pluginParams.ToArray();
        }
        /// <summary>
        /// Turns any exception from JSONUtil.Deserialize into an empty array. Load relies on this
        /// for keys that hold malformed JSON.
        /// </summary>
        private string[] JSONDeserialize(string json)
        {
            try
            {
                return JSONUtil.Deserialize<string[]>(json);
            }
            catch (Exception)
            {

            }
            return new string[] { };
        }

    }
}
