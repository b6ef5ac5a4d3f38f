/*
 * Turns the listed HTML entities in a string back into their characters by running ordered
 * replacements over it.
 */
using System;

namespace Prirenor.UtilCommon.StringUtil
{
    public static class Formatter
    {
        public static string DecodeTextWithHtmlSpecialCharacters(string text)
        {
            foreach (var character in SpecialHtmlCharacters)
            {
                // The text must not be null; each entity is replaced everywhere it appears.
                if (text.Contains(character.Item2))
                {
                    text = text.Replace(character.Item2, character.Item1);
                }
            }
            return text;
        }

        /// <summary>
        /// "&amp;amp;" is last so that, e.g., "&amp;amp;lt;" becomes "&amp;lt;" rather than "&lt;".
        /// </summary>
        private static readonly Tuple<string, string>[] SpecialHtmlCharacters =
            {
                new Tuple<string, string>("#", "&#35;"),
				new Tuple<string, string>("$", "&#36;"),				
				new Tuple<string, string>("<", "&lt;"),             
				new Tuple<string, string>(">", "&gt;"),              
				new Tuple<string, string>("'", "&#39;"),
                new Tuple<string, string>("&", "&amp;")
            };
    }
}
