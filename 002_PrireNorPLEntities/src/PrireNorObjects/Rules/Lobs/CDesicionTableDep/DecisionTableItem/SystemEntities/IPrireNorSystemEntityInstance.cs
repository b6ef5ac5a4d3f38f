using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Object to manage the necessary data on Boolean Expression Item
    /// </summary>
    public interface IPrireNorSystemEntityInstance
    {
        /// <summary>
        /// This is a separate interface from the BooleanExpression IPrireNorSystemEntityInstance,
        /// with the same members.
        /// </summary>
        int Id { get; set; }
        string Name { get; set; } 
    }
}
