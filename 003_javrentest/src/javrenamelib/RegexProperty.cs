/*
 * Holds a named regex pattern with a flag; the second constructor copies another instance, and
 * ToString shows "name: pattern", which is the text a list control displays for it.
 */
namespace javrenamelib {
    //後からエンティティフィルターをかける用正規表現
    public class RegexProperty {
        public bool AfterFilter;
        public string Name = "";
        public string RegexPattern = "";
        public RegexProperty(string name, string reg, bool afterFilter) {
            this.Name = name;
            RegexPattern = reg;
            AfterFilter = afterFilter;
        }
        /// <summary>
        /// Copies each of the three fields from src into the new instance.
        /// </summary>
        public RegexProperty(RegexProperty src) {
            this.Name = src.Name;
            this.RegexPattern = src.RegexPattern;
            AfterFilter = src.AfterFilter;

        }
        public override string ToString() {
            return Name + ": " + RegexPattern;
        }
    }
}
