/*
 * Exposes a read-only execution statement type, Set or Action, for a policy rule item.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces
{
    public interface IExecutionStatementItem
    {
        EExecutionStatementType TypeExecutionStatementValue { get;}
    }
}
