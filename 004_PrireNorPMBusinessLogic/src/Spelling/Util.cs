using System.Collections.Generic;
using System.Text.RegularExpressions;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.BusinessLogic.Spelling
{
    /// <summary>
    /// Helpers the spellers share.
    /// </summary>
    internal static class Util
    {
        // A word is a run of letters, with inner apostrophes or hyphens ("don't", "e-mail"); numbers are
        // not spell-checked.
        private static readonly Regex WordPattern = new Regex(@"\p{L}+(?:['\-]\p{L}+)*", RegexOptions.Compiled);

        /// <summary>
        /// The words of the text the speller does not know, in text order, each once.
        /// </summary>
        internal static List<string> GetMisspelledWords(ISpeller speller, string text)
        {
            List<string> misspelledWords = new List<string>();
            if (string.IsNullOrEmpty(text))
            {
                return misspelledWords;
            }

            foreach (Match match in WordPattern.Matches(text))
            {
                string word = match.Value;
                if (!misspelledWords.Contains(word) && !speller.Spell(word))
                {
                    misspelledWords.Add(word);
                }
            }

            return misspelledWords;
        }
    }
}
