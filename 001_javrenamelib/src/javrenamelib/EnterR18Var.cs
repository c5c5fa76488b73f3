/*
 * Plain data holder made of six strings and two string arrays, all initialized to empty values
 * rather than null, with no behaviour of its own.
 */
namespace javrenamelib
{
    public class EnterR18Var
    {
        public string TopPageSource = "";
        public string OverTheGateSource = "";
        public string OverTheGateURL = "";
        public string AgeCheckScriptOutput = "";
        public string HttpHeadersBefore = "";
        public string HttpHeadersAfter = "";
        public string[] CookiesBefore = new string[] { };
        public string[] CookiesAfter = new string[] { };
    }
}
