using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// Compares user names (keys of the users' comments) ignoring case, so "DOMAIN\User" and
    /// "domain\user" are the same user.
    /// </summary>
    public class StringEqualityComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return obj == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj);
        }
    }
}
