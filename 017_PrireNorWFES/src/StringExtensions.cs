using System.Globalization;
using System.Linq;
using System.Text;

namespace PrireNor.WFES
{
    /// <summary>
    /// The string helpers 017's trace strategies, case report and user manager call in extension form.
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>070's FileNameUtil: invalid file-name characters and whitespace removed.</summary>
        internal static string RemoveInvalidCharsFromFileName(this string fileName)
        {
            return PrireNor.Defs.Traces.FileNameUtil.RemoveInvalidCharsFromFileName(fileName);
        }

        /// <summary>Accents and other combining marks removed ("Próceso" becomes "Proceso").</summary>
        internal static string RemoveDiacritics(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var chars = text.Normalize(NormalizationForm.FormD)
                            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                            .ToArray();
            return new string(chars).Normalize(NormalizationForm.FormC);
        }

        /// <summary>The text cut to at most maxLength characters.</summary>
        internal static string Truncate(this string value, int maxLength)
        {
            return value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        /// <summary>string.Format as an extension ("{0}_EK".FormatWith(source)).</summary>
        internal static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
