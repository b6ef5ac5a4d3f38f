/*
 * Creates a new, empty execution statement item matching the given statement type, Set or Action.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    public class ExecutionStatementFactory
    {
        public static IExecutionStatementItem CreateExecutionStatement(EExecutionStatementType executionStatementType)
        {
            switch (executionStatementType)
            {
                case EExecutionStatementType.Set:
                    return new SetExecutionStatementItem();                
                case EExecutionStatementType.Action:
                    return new ActionExecutionStatement();               
            }
            // Any other enum value gives null, so callers must check before using the item.
            return null;
        }
    }
}
