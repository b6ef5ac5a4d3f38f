using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Object to manage the necessary data on Boolean Expression Item
    /// </summary>
    public interface IEntityInstance : ICustomValue
    {
        /// <summary>
        /// Derives from the decision-table ICustomValue, not the BooleanExpression one.
        /// </summary>
        int Id { get; }
    }
}
