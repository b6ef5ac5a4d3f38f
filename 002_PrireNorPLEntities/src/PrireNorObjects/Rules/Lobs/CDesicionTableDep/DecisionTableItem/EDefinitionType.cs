using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    /// <summary>
    /// Type the definition used in the definitionItemValue
    /// </summary>
    public enum EDefinitionType
    {
        /// <summary>
        /// Values start at 1; a zeroed field names no definition type.
        /// </summary>
        Constant = 1,
        XPath = 2
    }
}
