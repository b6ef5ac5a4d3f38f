using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    /// <summary>
    ///  Object to manage the necessary data on Boolean Expression Item
    /// </summary>
    public interface ICustomValue
    {
        /// <summary>
        /// This interface uses the decision-table CustomType, not the BooleanExpression one.
        /// </summary>
        CustomType CustomType { get; }
        object Value { get; set; }
    }
}
