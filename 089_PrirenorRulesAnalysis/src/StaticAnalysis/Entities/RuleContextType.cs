/*
 * Kinds of context a rule can be attached to, with None as the default value zero.
 */
namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    public enum RuleContextType
    {
        None,
        Entity,
        Scope,
        Family
    }
}
