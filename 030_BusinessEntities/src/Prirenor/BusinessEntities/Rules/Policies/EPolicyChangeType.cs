/*
 * Nine policy change kinds: one definition-constant update, then creation-and-update pairs for
 * policy rules, decision tables, preconditions and policy rule tables.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    public enum EPolicyChangeType
    {
        DefinitionConstantUpdate = 1,
        PolicyRuleCreation = 2,
        PolicyRuleUpdate = 3,
        DecisionTableCreation = 4,
        DecisionTableUpdate = 5,
        PreconditionCreation = 6,
        PreconditionUpdate = 7,
        PolicyRuleTableCreation = 8,
        PolicyRuleTableUpdate = 9
    }
}
