using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    /// <summary>
    /// Definition of the different types of actions.
    /// </summary>
    public enum EExecutionStatementType
    {
        /// <summary>
        /// default(EExecutionStatementType) is 0, which names neither Set nor Action.
        /// </summary>
        Set = 1,
        Action = 2
    }
}
