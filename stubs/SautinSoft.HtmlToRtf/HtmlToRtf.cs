// Stand-in for SautinSoft.HtmlToRtf (a licensed component no registry serves). No licence
// service stands behind it, so no serial is ever accepted and it always runs as the unlicensed
// evaluation version: the output starts with an evaluation notice. The conversion itself is a
// small one (the text of the HTML, one RTF paragraph per block or line break, in the chosen
// font size), not the component's layout engine.
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace SautinSoft
{
    public class HtmlToRtf
    {
        public enum eInputFormat { HTML, XHTML }

        public enum eOutputFormat { RTF, DOCX, TextAnsi, TextUnicode }

        private const string EvaluationNotice = "The unlicensed version of HTML-to-RTF converter (evaluation).";

        public HtmlToRtf()
        {
            InputFormat = eInputFormat.HTML;
            OutputFormat = eOutputFormat.RTF;
            FontSize = 12f;
        }

        /// <summary>Serial number. It is kept but never accepted: the stand-in has no licence check to pass.</summary>
        public string Serial { get; set; }

        public eInputFormat InputFormat { get; set; }

        public eOutputFormat OutputFormat { get; set; }

        public float FontSize { get; set; }

        public string ConvertString(string htmlString)
        {
            if (htmlString == null)
                return string.Empty;

            string text = Regex.Replace(htmlString, @"<\s*(br|/p|/div|/li|/h[1-6]|/tr)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            text = WebUtility.HtmlDecode(text).Replace("\r", string.Empty);

            var rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}");
            rtf.Append(@"\f0\fs").Append((int)Math.Round(FontSize * 2)).Append(' ');
            rtf.Append(@"\pard ").Append(Escape(EvaluationNotice)).Append(@"\par").Append('\n');
            foreach (string line in text.TrimEnd('\n').Split('\n'))
            {
                rtf.Append(@"\pard\sb100\sa100 ").Append(Escape(line.Trim())).Append(@"\par").Append('\n');
            }
            rtf.Append('}');
            return rtf.ToString();
        }

        private static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c > 127) sb.Append(@"\u").Append((int)(short)c).Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
