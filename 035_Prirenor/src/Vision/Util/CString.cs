using System.Globalization;
using System.Text;

namespace Vision.Util
{
    /// <summary>
    /// The text helper of the Vision utilities that 035 calls (FormatName, Split); 004 keeps its own
    /// internal copy of FormatName. No part in the tree declares Vision.Util.CString yet; kept internal
    /// here so it clashes with nothing once the Vision part has it.
    /// </summary>
    internal static class CString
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
    }
}
