// Stand-in for Microsoft.Security.Application.AntiXss (the AntiXSS library), which no registry serves: the two
// sanitizers hand on to HtmlSanitizer, HtmlEncode to HttpUtility.
using System.Web;
using Ganss.Xss;

namespace Microsoft.Security.Application
{
    public static class AntiXss
    {
        public static string HtmlEncode(string input)
        {
            return HttpUtility.HtmlEncode(input);
        }

        public static string GetSafeHtml(string input)
        {
            return new HtmlSanitizer().SanitizeDocument(input);
        }

        public static string GetSafeHtmlFragment(string input)
        {
            return new HtmlSanitizer().Sanitize(input);
        }
    }
}
