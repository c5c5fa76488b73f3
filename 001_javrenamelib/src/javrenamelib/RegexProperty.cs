/*
 * Pairs a named regex pattern with an AfterFilter flag. SiteSetting sets that flag to true for
 * titlelist Regex keys and numbered Title keys. The second constructor copies all three fields.
 */
namespace javrenamelib
{
    public class RegexProperty
    {
        public bool AfterFilter = false;
        public string Name = "";
        public string RegexPattern = "";
        public RegexProperty(string name, string reg, bool afterFilter)
        {
            Name = name;
            RegexPattern = reg;
            AfterFilter = afterFilter;
        }
        public RegexProperty(RegexProperty src)
        {
            Name = src.Name;
            RegexPattern = src.RegexPattern;
            AfterFilter = src.AfterFilter;
        }

        public override string ToString()
        {
            return Name + ": " + RegexPattern;
        }

    }
}
