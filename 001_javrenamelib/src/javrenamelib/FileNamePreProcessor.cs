/*
 * Lets an optional PowerShell script next to the entry executable rewrite a hashtable of file-name
 * data. The constructor fixes the script path. ProcessData runs the script through the inherited
 * Run, passing the table as its argument, and takes back the first hashtable the script outputs.
 * When there is no script or no such output, it returns the input table itself.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Management.Automation;

namespace javrenamelib
{
    public class FileNamePreProcessor : PowerShellWrapper
    {
        private string Script = "";

        public FileNamePreProcessor()
        {
            // Resolved once per instance from the directory of the entry assembly, not the
            // directory of this library.
            Script = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath)
                    + "\\FileName_Prepare.ps1";
        }

        public Hashtable ProcessData(Hashtable data)
        {
            Hashtable result = data;
            if(File.Exists(Script))
            {
                Run(ps1 =>
                {
                    ps1.AddCommand(Script);

                    ps1.AddArgument(data);
                    
                    foreach (var rv in ps1.Invoke())
                    {
                        // Only an output whose underlying object is exactly a Hashtable counts;
                        // the break makes the first one win.
                        if(rv != null && rv.BaseObject.GetType() == typeof(Hashtable))
                        {
                            result = (Hashtable)rv.BaseObject;

                            //要素の型を文字列に統一
                            foreach(string keystr in result.Keys.Cast<string>().ToArray())
                            {
                                if(result[keystr] is object[])
                                {
                                    // PowerShell arrays come back as object[] and are turned into
                                    // string[]; any element that is not a string becomes null.
                                    result[keystr] = ((object[])result[keystr]).Select(a => a as string).ToArray();
                                }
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
