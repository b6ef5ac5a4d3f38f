/*
 * Provides a string extension that returns a copy with one character replaced.
 */
using System;

namespace Prirenor.oData.Core
{
    public static class StringExtensions
    {
        public static string ReplaceAt(this string input, int index, char newChar)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            char[] chars = input.ToCharArray();
            // "abc".ReplaceAt(1, 'x') gives "axc"; an index outside the string throws.
            chars[index] = newChar;
            return new string(chars);
        }
    }
}
