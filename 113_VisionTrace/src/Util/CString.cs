using System.Globalization;
using System.Text;

namespace Vision.Util
{
    /// <summary>
    /// The text helper of the Vision utilities (FormatName, Split) that 004 and 035 call; the tree did
    /// not declare Vision.Util.CString.
    /// </summary>
    public static class CString
    {
        /// <summary>
        /// Turns a display text into a valid name: accents dropped, letters, digits and '_' kept,
        /// blanks become '_', other characters are left out.
        /// </summary>
        public static string FormatName(string text)
        {
            return FormatName(text, int.MaxValue);
        }

        /// <summary>
        /// As FormatName(text), cut to maxLength characters.
        /// </summary>
        public static string FormatName(string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            StringBuilder name = new StringBuilder();
            foreach (char c in text.Trim().Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                {
                    continue;
                }
                if (char.IsLetterOrDigit(c) || c == '_')
                {
                    name.Append(c);
                }
                else if (char.IsWhiteSpace(c))
                {
                    name.Append('_');
                }
            }

            return name.Length > maxLength ? name.ToString(0, maxLength) : name.ToString();
        }

        /// <summary>
        /// Splits a text at every occurrence of a separator text (empty parts kept).
        /// </summary>
        public static string[] Split(string text, string separator)
        {
            return (text ?? string.Empty).Split(new[] { separator }, System.StringSplitOptions.None);
        }

        /// <summary>
        /// The position (from 0) of the last occurrence of a text, -1 when there is none (017's
        /// CMessageTemplate takes the file name after the last path separator).
        /// </summary>
        public static int InStrRev(string text, string find)
        {
            return text.LastIndexOf(find, System.StringComparison.Ordinal);
        }
    }
}
