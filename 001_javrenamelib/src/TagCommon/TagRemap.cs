/*
 * Holds one tag rename rule: a tag class, its name and the new name.
 */
namespace TagCommon
{
    public class TagRemap
    {
        public static string TagRemapTSV = "tagremap.tsv";
        public TagType Class;
        public string Name;
        public string NewName;
    }
}
