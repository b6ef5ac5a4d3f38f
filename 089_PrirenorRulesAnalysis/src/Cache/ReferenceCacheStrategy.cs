/*
 * Selects whether ReferenceCache stores responses; only None disables storage there.
 */
namespace Prirenor.RulesAnalysis.Cache
{
    public enum ReferenceCacheStrategy
    {
        None,
        PerRuleAnalysis,
        PerInstance
    }
}
