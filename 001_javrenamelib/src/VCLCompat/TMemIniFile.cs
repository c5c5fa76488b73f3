using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace VCLCompat
{
    /// <summary>
    /// An INI file held in memory, as Delphi's TMemIniFile: it is read whole when created, every
    /// read and write works on the copy in memory, and nothing reaches the file before
    /// UpdateFile. Section and key names ignore case; a file that does not exist reads as empty.
    /// </summary>
    public class TMemIniFile
    {
        private readonly string FileName;
        private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Sections =
            new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        /// <summary>
        /// The encoding UpdateFile writes with.
        /// </summary>
        public Encoding Encoding;

        /// <param name="path">INIファイルのパス</param>
        /// <param name="utf8">true: the file is UTF-8 (the title info file that ExportTitleInfo
        /// writes); false: it is in the system's default encoding, as setting.ini, the .jrp files
        /// and the site INIs are. A byte order mark overrides either.</param>
        public TMemIniFile(string path, bool utf8)
        {
            FileName = path;
            Encoding = utf8 ? Encoding.UTF8 : Encoding.Default;
            if (!File.Exists(path))
            {
                return;
            }
            List<KeyValuePair<string, string>> section = null;
            foreach (string raw in File.ReadAllLines(path, Encoding))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = GetSection(line.Substring(1, line.Length - 2).Trim(), true);
                }
                else if (section != null && line.Length > 0 && !line.StartsWith(";") && line.IndexOf('=') > 0)
                {
                    int eq = line.IndexOf('=');
                    section.Add(new KeyValuePair<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
                }
            }
        }

        private List<KeyValuePair<string, string>> GetSection(string name, bool create)
        {
            foreach (var s in Sections)
            {
                if (string.Equals(s.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return s.Value;
                }
            }
            if (!create)
            {
                return null;
            }
            var added = new List<KeyValuePair<string, string>>();
            Sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(name, added));
            return added;
        }

        private int IndexOfKey(List<KeyValuePair<string, string>> section, string key)
        {
            return section == null ? -1 : section.FindIndex(kv => string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            var s = GetSection(section, false);
            int i = IndexOfKey(s, key);
            return i < 0 ? defaultValue : s[i].Value;
        }

        public int ReadInteger(string section, string key, int defaultValue)
        {
            return int.TryParse(ReadString(section, key, ""), out int value) ? value : defaultValue;
        }

        /// <summary>
        /// "1"/"0" as WriteBool writes them; "true"/"false" are read too.
        /// </summary>
        public bool ReadBool(string section, string key, bool defaultValue)
        {
            string value = ReadString(section, key, "");
            if (int.TryParse(value, out int number))
            {
                return number != 0;
            }
            return bool.TryParse(value, out bool flag) ? flag : defaultValue;
        }

        public void WriteString(string section, string key, string value)
        {
            var s = GetSection(section, true);
            int i = IndexOfKey(s, key);
            var kv = new KeyValuePair<string, string>(key, value ?? "");
            if (i < 0)
            {
                s.Add(kv);
            }
            else
            {
                s[i] = kv;
            }
        }

        public void WriteInteger(string section, string key, int value)
        {
            WriteString(section, key, value.ToString());
        }

        public void WriteBool(string section, string key, bool value)
        {
            WriteString(section, key, value ? "1" : "0");
        }

        /// <summary>
        /// The key names of the section, in file order.
        /// </summary>
        public string[] ReadSection(string section)
        {
            var s = GetSection(section, false);
            return s == null ? new string[] { } : s.Select(kv => kv.Key).ToArray();
        }

        public bool SectionExists(string section)
        {
            return GetSection(section, false) != null;
        }

        public bool ValueExists(string section, string key)
        {
            return IndexOfKey(GetSection(section, false), key) >= 0;
        }

        public void EraseSection(string section)
        {
            Sections.RemoveAll(s => string.Equals(s.Key, section, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Writes the whole file from memory.
        /// </summary>
        public void UpdateFile()
        {
            var text = new StringBuilder();
            foreach (var s in Sections)
            {
                text.Append("[" + s.Key + "]\r\n");
                foreach (var kv in s.Value)
                {
                    text.Append(kv.Key + "=" + kv.Value + "\r\n");
                }
                text.Append("\r\n");
            }
            File.WriteAllText(FileName, text.ToString(), Encoding);
        }
    }
}
