/*
 * Creates a new parser matching the given execution statement type, Set or Action.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
  public class ExecutionStatementParserFactory
    {
        public static IExecutionStatementParser createExecutionStatement(EExecutionStatementType executionStatementType)
        {
            switch (executionStatementType)
            {
                case EExecutionStatementType.Set:
                    return new SetExecutionStatementParser();
                case EExecutionStatementType.Action:
                    return new ActionExecutionStatementParser();                 
            }
            // Any other enum value gives null, so callers must check before parsing.
            return null;
        }
    }
}
