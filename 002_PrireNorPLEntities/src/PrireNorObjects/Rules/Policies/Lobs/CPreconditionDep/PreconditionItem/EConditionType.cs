using System;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem
{
    /// <summary>
    /// Type for boolean expresion
    /// </summary>
    public enum EConditionType
    {
        /// <summary>
        /// This enum is a separate type from the BooleanExpression EConditionType.
        /// </summary>
        Normal = 1,
        OneParameter = 2
    }
}
