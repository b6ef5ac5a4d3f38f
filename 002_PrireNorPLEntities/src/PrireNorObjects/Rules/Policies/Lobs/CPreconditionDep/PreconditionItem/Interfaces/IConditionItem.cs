using System;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces
{
    /// <summary>
    /// Object to manage the necessary data on Policy Precondition Item
    /// </summary>
    public interface IConditionItem
    {        
        /// <summary>
        /// OperatorItem comes from the decision-table namespace imported above.
        /// </summary>
        OperatorItem Operator { get; set; }        
        EConditionType ConditionTypeValue { get; }
    }
}
