/*
 * Equality, hashing and ordering for the EOdsType keys of the configuration cache; equality and
 * order both follow the enum's value.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA.Ods
{
    internal class OdsConnectionStringComparer : IEqualityComparer<EOdsType>, IComparer<EOdsType>
    {
        public bool Equals(EOdsType obj1, EOdsType obj2)
        {
            return obj1 == obj2;
        }

        public int GetHashCode(EOdsType obj)
        {
            // Mixes the value's hash with its name's hash; the arithmetic wraps in C#'s default
            // unchecked context.
            return obj.GetHashCode()*29 + obj.ToString().GetHashCode();
        }

        public int Compare(EOdsType obj1, EOdsType obj2)
        {
            int returnValue = Comparer<EOdsType>.Default.Compare(obj1, obj2);
            return returnValue;
        }
    }
}
