using System;
using PrireNor.Commons.ComparisonUtil;

namespace PrireNor.PM.BusinessEntities.Util
{
    /// <summary>
    /// Sets how CompareUtil compares a field when comparing objects by value
    /// (ComparisonType.Ignore leaves the field out of the comparison).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class EqualityComparisonAttribute : Attribute
    {
        public EqualityComparisonAttribute(ComparisonType comparisonType)
        {
            ComparisonType = comparisonType;
        }

        public ComparisonType ComparisonType { get; private set; }
    }
}
