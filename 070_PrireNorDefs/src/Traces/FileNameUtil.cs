using System.Linq;
using System.Text;
using System.IO;

namespace PrireNor.Defs.Traces
{
    public static class FileNameUtil
    {
        /// <summary>
        /// Removes invalid file-name characters and all whitespace, e.g. "my trace?.log" becomes
        /// "mytrace.log"; null or empty input returns empty.
        /// </summary>
        public static string RemoveInvalidCharsFromFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            var result = new StringBuilder();

            foreach (var c in fileName.Where(c => !Path.GetInvalidFileNameChars().Contains(c)))
            {
                if (!char.IsWhiteSpace(c))
                {
                    result.Append(c);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Truncate the input string from 0 to "length" when truncation is needed
        /// </summary>
        /// <param name="input"> string to check length</param>
        /// <param name="length"> maximum length of the string</param>
        /// <returns>input string truncated to length if its length is bigger than length, otherwise input</returns>
        public static string Truncate(string input, int length)
        {
            // A null input is returned as null; a negative length throws from Substring when the
            // input is non-empty.
            if (!string.IsNullOrEmpty(input) && input.Length > length)
            {
                return input.Substring(0, length);
            }

            return input;
        }
    }
}
