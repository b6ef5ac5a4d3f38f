/*
 * Contains returns false for a null source, because a null result from ?. is not >= 0. EncodeJson
 * forwards to UtilServer.JSONEncode.
 */
using System;

namespace PrireNor.Defs.Extensions
{
    public static class StringExtensions
    {
        public static bool Contains(this string source, string value, StringComparison comparisonType)
        {
            return source?.IndexOf(value, comparisonType) >= 0;
        }

        public static string EncodeJson(this string source)
        {
            return UtilServer.JSONEncode(source);
        }
    }
}
