/*
 * Turns a file path into a TargetFile that holds a cleaned product code and an optional sub-index.
 * ProcessPath first strips every pattern registered by SetFileNameRemoval from the bare file name,
 * in registration order. If ProductCode_Prepare.ps1 sits beside the entry executable, it then runs
 * the script through the inherited Run, passing the current code and the full path, and takes the
 * script's output. Last, it trims the result and detects a trailing letter or a one- or two-digit
 * subscript. The static ExtractModelNo separately pulls distinct codes out of a string using one
 * pattern per site type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.Reflection;


namespace javrenamelib
{
    public class ProductCodePreProcessor : PowerShellWrapper
    {
        /// <summary>
        /// Selects which pattern ExtractModelNo uses to find codes.
        /// </summary>
        public enum ProductCodeType
        {
            /// <summary>
            /// Letters, an optional _ or -, then digits, e.g. abc-123.
            /// </summary>
            DMM,
            /// <summary>
            /// Needs digits before the letters, e.g. 123abc-456.
            /// </summary>
            MGS,
            /// <summary>
            /// Letters and digits split by whitespace, joined without a separator, e.g. abc 123
            /// becomes abc123.
            /// </summary>
            TKTube
        }

        string Script = "";

        public ProductCodePreProcessor()
        {
            // The path is resolved from the entry assembly's location, so the script must sit next
            // to the running executable, not next to this library.
            Script = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetEntryAssembly().CodeBase).LocalPath), @"ProductCode_Prepare.ps1");
        }

        /// <summary>
        /// ファイル名から削除する文字列を正規表現で登録
        /// </summary>
        /// <param name="fr"></param>
        List<Regex> FileNameRmovel = new List<Regex>();
        /// <summary>
        /// Compiles each pattern case-insensitively and appends it. An invalid pattern is logged
        /// and skipped, so the others still register. Each call adds to the list and never replaces
        /// patterns registered earlier.
        /// </summary>
        public void SetFileNameRemoval(string[] fr)
        {
            foreach (string reg in fr)
            {
                try
                {
                    Regex regex = new Regex(reg, RegexOptions.IgnoreCase);
                    FileNameRmovel.Add(regex);
                    PutDebugMessage("ProductCodePreProcessor: Regex " + reg + " registered.");
                }
                catch (Exception ex)
                {
                    PutDebugMessage("ProductCodePreProcessor: [Regex error] " + ex.Message + " : " + reg);
                }
            }
        }

        /// <summary>
        /// ファイルパスを渡すことで整形したモデルナンバーとサブインデックスを返す
        /// </summary>
        /// <param name="targetpath">ファイルパス</param>
        /// <returns>TargetFile型の返り値</returns>
        public TargetFile ProcessPath(string targetpath)
        {
            // ModelNo starts as the bare file name and is then narrowed step by step, e.g.
            // C:\v\abc-123a.mp4 gives ModelNo abc-123a and FileExt .mp4.
            TargetFile target = new TargetFile()
            {
                FileNameBefore = targetpath,
                FilePath = Path.GetDirectoryName(targetpath),
                FileExt = Path.GetExtension(targetpath),
                ModelNo = Path.GetFileNameWithoutExtension(targetpath)
            };

            PutDebugMessage("ProductCodePreProcessor: FileNameRemoval");
            // Each pattern applies to the output of the one before it, so an earlier removal can
            // change what a later pattern matches.
            foreach (Regex fr in this.FileNameRmovel)
            {
                string reg_removed = fr.Replace(target.ModelNo, "");
                if (!target.ModelNo.Equals(reg_removed))
                {
                    PutDebugMessage("Before:" + target.ModelNo);
                    PutDebugMessage("After:" + reg_removed);
                    PutDebugMessage("By:" + fr.ToString());
                    target.ModelNo = reg_removed;
                }
            }

            // Without the script file this step is skipped, and the regex-cleaned name goes on
            // unchanged.
            if (File.Exists(Script))
            {
                Run(ps1 =>
                {
                    ps1.AddCommand(Script);
                    // The script receives the cleaned code first and the original full path
                    // second.
                    ps1.AddArgument(target.ModelNo);
                    ps1.AddArgument(targetpath);
                    Collection<PSObject> psObjects = ps1.Invoke();

                    foreach (PSObject psObject in psObjects)
                    {
                        string modelNo = psObject.ToString();

                        if (!target.ModelNo.Equals(modelNo))
                        {
                            PutDebugMessage("Before:" + target.ModelNo);
                            PutDebugMessage("After:" + modelNo);
                            PutDebugMessage("By:" + Script);
                        }
                        // Every output object overwrites ModelNo, so when there are several
                        // outputs only the last is kept. When there are none, the code stays as it
                        // was.
                        target.ModelNo = modelNo;
                    }
                }
                );
            }

            // Trimmed first, so a space left by the removal or the script does not keep the
            // subscript patterns' $ anchors from matching.
            target.ModelNo = target.ModelNo.Trim();

            //添え字検知(英数)
            Match m1 = Regex.Match(target.ModelNo, @"(?<modelno>[0-9]*[A-Za-z]+[0-9]*[_\-]*[0-9]+)[_-]?(?<subscr>[A-Za-z])$");
            // The pattern needs digits followed by a single letter at the end, optionally after _
            // or -. It is not anchored at the start, so text before the code is dropped. For
            // example, abc-123b splits into abc-123 and b.
            if (m1.Success)
            {
                target.ModelNo = m1.Groups["modelno"].Value;
                char ssindex1 = m1.Groups["subscr"].Value.ToUpper()[0];
                // The letter is upper-cased and then offset from A, so a or A gives 0, b gives 1
                // and z gives 25.
                target.SubIndex = ssindex1 - 'A';
                PutDebugMessage("添え字検知(英数):   型番:" + target.ModelNo);
                PutDebugMessage("            インデックス:" + Convert.ToString(target.SubIndex));
            }

            //添え字検知（数字）
            if (target.SubIndex == -1)
            {
                // This is tried only when no letter subscript was found. The pattern is anchored
                // at both ends and needs a _ or - before the number, e.g. abc-123-2 gives abc-123
                // and 2.
                Match m2 = Regex.Match(target.ModelNo, @"^(?<modelno>[0-9]*[A-Za-z]+[0-9]*[_\-]*[0-9]+)[_-](?<subscr>[0-9]{1,2})$");
                if (m2.Success)
                {
                    Int32 ssindex2 = Convert.ToInt32(m2.Groups["subscr"].Value);
                    // Values 1 to 25 become indexes 0 to 24, matching the letter scheme where 1
                    // equals A. A value of 0, or 26 to 99, leaves both the code and the index
                    // unchanged.
                    if (ssindex2 > 0 && ssindex2 < 26)
                    {
                        target.ModelNo = m2.Groups["modelno"].Value;
                        target.SubIndex = ssindex2 - 1;
                        PutDebugMessage("添え字検知(数字):   型番:" + target.ModelNo);
                        PutDebugMessage("            インデックス:" + Convert.ToString(target.SubIndex));
                    }
                }
            }

            // SubIndex stays at -1 when neither subscript form matched.
            return target;
        }

        /// <summary>
        /// データベース未登録ファイルのリネーム先への登録に使う型番を抽出する
        /// </summary>
        /// <param name="modelno"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        static public string[] ExtractModelNo(string modelno,ProductCodeType type)
        {
            // Each match is kept once, in first-seen order. The duplicate check is case-sensitive,
            // so ABC-123 and abc-123 are both kept. A string with no match gives an empty array.
            List<string> result = new List<string>();

            switch (type)
            {
                case ProductCodeType.DMM:
                    // Letters are matched greedily, e.g. "xabc-123 def456 xabc-123" yields
                    // xabc-123 and def456.
                    Regex regDMM = new Regex(@"(?<modelno>[a-z]+[_-]?[0-9]+)", RegexOptions.IgnoreCase);
                    foreach (Match m in regDMM.Matches(modelno))
                    {
                        if (m.Length > 0 && result.IndexOf(m.Groups["modelno"].Value) == -1)
                        {
                            result.Add(m.Groups["modelno"].Value);
                        }
                    }
                    break;
                case ProductCodeType.MGS:
                    // Leading digits are required here, so 123abc-456 matches but abc-456 on its
                    // own does not.
                    Regex regMGS = new Regex(@"(?<modelno>[0-9]+[a-z]+[_-]?[0-9]+)", RegexOptions.IgnoreCase);
                    foreach (Match m in regMGS.Matches(modelno))
                    {
                        if (m.Length > 0 && result.IndexOf(m.Groups["modelno"].Value) == -1)
                        {
                            result.Add(m.Groups["modelno"].Value);
                        }
                    }
                    break;
                case ProductCodeType.TKTube:
                    Regex regTKTube = new Regex(@"(?<modelnoa>[0-9]*[a-z]+)\s+(?<modelnob>[0-9]+)", RegexOptions.IgnoreCase);
                    foreach (Match m in regTKTube.Matches(modelno))
                    {
                        // Both parts are joined before the duplicate check, so abc 123 and abc
                        // 123 both count as abc123.
                        string m0 = m.Groups["modelnoa"].Value + m.Groups["modelnob"].Value;
                        if (m.Length > 0 && result.IndexOf( m0 ) == -1)
                        {
                            result.Add( m0 );
                        }
                    }
                    break;
            }

            return result.ToArray();

        }

    }
}
