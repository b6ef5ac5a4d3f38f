/*
 * Adds Contains overloads that compare strings using a chosen StringComparison. A List<string>
 * argument binds to the second overload, which gives the same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Defs.Extensions
{
    public static class ListExtensions
    {
        public static bool Contains(this IEnumerable<string> list, string value, StringComparison comparisonType)
        {
            return list.Any(s => s.Equals(value, comparisonType));
        }

        public static bool Contains(this List<string> list, string value, StringComparison comparisonType)
        {
            return list.Any(s => s.Equals(value, comparisonType));
        }
    }
}
