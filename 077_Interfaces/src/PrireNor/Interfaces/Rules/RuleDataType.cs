using System;

namespace Prirenor.Interfaces.Rules
{
    /// <summary>
    /// Rule data type
    /// </summary>
    public enum RuleDataType
    {
        /// <summary>
        /// None is 0, so it is the default value of an unset RuleDataType.
        /// </summary>
        None,
        Object,
        Int,
        String,
        Double,
        DateTime,
        Boolean
    }
}
