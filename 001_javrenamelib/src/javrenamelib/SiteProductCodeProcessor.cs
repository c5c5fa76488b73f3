using System.Linq;

namespace javrenamelib
{
    /// <summary>
    /// Runs a site's ProductCodePrepareScript: it gets the product code and outputs the codes to
    /// search, one object each.
    /// </summary>
    public class SiteProductCodeProcessor : PowerShellWrapper
    {
        public string[] ProcessProductCode(string scriptfile, string productcode)
        {
            string[] result = new string[] { };
            Run(ps1 =>
            {
                ps1.AddCommand(scriptfile);
                ps1.AddArgument(productcode);
                result = ps1.Invoke().Where(o => o != null).Select(o => o.ToString()).Where(s => s.Length > 0).ToArray();
            });
            return result;
        }
    }
}
