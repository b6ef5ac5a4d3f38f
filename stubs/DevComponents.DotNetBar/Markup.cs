// Stand-in for how DotNetBar shows texts written in its text markup (DevComponents DotNetBar is not
// served by any registry): the HTML-like tags (<b>, <font>, <span>, <div>, <a>, ...) are left out, a
// <br/> breaks the line and entities (&nbsp;, &amp;, ...) are the characters they name.
using System.Net;
using System.Text.RegularExpressions;

namespace DevComponents.DotNetBar
{
    internal static class Markup
    {
        private static readonly Regex Tag = new Regex(@"<\s*/?\s*[a-zA-Z][^>]*>");
        private static readonly Regex LineBreak = new Regex(@"<\s*/?\s*br\s*/?\s*>", RegexOptions.IgnoreCase);

        /// <summary>The text as DotNetBar shows it: a text with no tag is shown as it is.</summary>
        public static string Plain(string text)
        {
            if (string.IsNullOrEmpty(text) || !Tag.IsMatch(text)) return text;
            return WebUtility.HtmlDecode(Tag.Replace(LineBreak.Replace(text, "\n"), string.Empty));
        }
    }
}
