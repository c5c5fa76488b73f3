using System.Collections;
using System.IO;
using PluginInterface;

namespace javrenamelib
{
    /// <summary>
    /// Runs a TitleInfo_Prepare script: it gets the title as a Hashtable (TitleInfo.ToHashtable)
    /// and returns one, whose values are taken over.
    /// </summary>
    public class TitleInfoPreProcessor : PowerShellWrapper
    {
        private string Script = "";

        public TitleInfoPreProcessor(string scriptpath)
        {
            Script = scriptpath;
        }

        /// <summary>
        /// Returns a new TitleInfo and leaves the argument alone; without the script file, or
        /// without a Hashtable from it, the result is an unchanged copy.
        /// </summary>
        public TitleInfo ProcessTitleInfo(TitleInfo titleinfo)
        {
            TitleInfo result = new TitleInfo(titleinfo);
            if (File.Exists(Script))
            {
                Run(ps1 =>
                {
                    ps1.AddCommand(Script);
                    ps1.AddArgument(titleinfo.ToHashtable());
                    foreach (var rv in ps1.Invoke())
                    {
                        if (rv != null && rv.BaseObject is Hashtable table)
                        {
                            foreach (DictionaryEntry e in table)
                            {
                                result.SetValueByName((string)e.Key, e.Value);
                            }
                            break;
                        }
                    }
                });
            }
            return result;
        }
    }
}
