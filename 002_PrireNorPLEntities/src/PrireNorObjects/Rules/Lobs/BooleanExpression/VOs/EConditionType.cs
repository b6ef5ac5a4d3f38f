using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    /// <summary>
    /// Type for boolean expresion
    /// </summary>
    public enum EConditionType
    {
        /// <summary>
        /// This enum is a separate type from the EConditionType in the precondition namespace, even
        /// though the numbers are the same.
        /// </summary>
        Normal = 1,
        OneParameter = 2
    }
}
