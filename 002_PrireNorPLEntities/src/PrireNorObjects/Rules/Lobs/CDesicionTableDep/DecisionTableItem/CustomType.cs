using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    /// <summary>
    /// Type for boolean expresion
    /// </summary>
    public enum CustomType
    {
        /// <summary>
        /// This enum has the same numbers as the BooleanExpression CustomType, but the two types
        /// cannot be assigned to each other without a cast.
        /// </summary>
        Simple = 0,
        EntityInstance = 1
    }
}
