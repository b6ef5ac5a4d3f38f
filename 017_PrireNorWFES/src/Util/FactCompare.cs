using System;
using System.Collections;
using PrireNor.EntityManager.Entities;

namespace PrireNor.WFES.Util
{
    /// <summary>
    /// Orders entities by the value at an XPath; any sortType other than exactly "Ascending" gives
    /// descending order.
    /// </summary>
    internal class FactCompare : IComparer
    {
        private string attribute;
        private string sortType;

        internal FactCompare(string attribute,string sortType)
        {
            this.attribute = attribute;
            this.sortType = sortType;

        }

        #region IComparer Members

        int IComparer.Compare(Object x, Object y)
        {
            BaseEntity entX = (BaseEntity)x;
            BaseEntity entY = (BaseEntity)y;

            Object val1 = entX.getXPath(attribute);
            Object val2 = entY.getXPath(attribute);

            // Both values must implement IComparable and share a comparable type, or the cast or
            // CompareTo throws; a null value sorts before any other value.
            int result = val1 == null ? (val2 == null ? 0 : -1) : ((IComparable)val1).CompareTo(val2);

            if (sortType.Equals("Ascending"))
            {
                return result;
            }

            return (0 - result);
        }
        #endregion
    }
}
