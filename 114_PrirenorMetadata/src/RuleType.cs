namespace Prirenor.Metadata
{
    /// <summary>
    /// Kind of a rule stored in the metadata catalog.
    /// </summary>
    public enum RuleType
    {
        Simple,
        BooleanExpression,
        ConditionTable,
        Function,
        PrireNor
    }
}
