/*
 * Carries one file's path parts, detected code and sub-index, which is -1 when none was found.
 */
using PluginInterface;


namespace javrenamelib
{
    public class TargetFile
    {
        public string FileNameBefore = "";
        public string FilePath = "";
        public string FileExt = "";
        public string ModelNo = "";
        public int SubIndex = -1;
        public string FileNameAfter = "";
    }
}
