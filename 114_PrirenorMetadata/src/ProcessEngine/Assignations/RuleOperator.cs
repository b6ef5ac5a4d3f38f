namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// Comparison of an assignation rule.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum RuleOperator
    {
        Equal,
        Equals,
        Different,
        GreaterThan,
        LessThan,
        MoreEqual,
        LessEqual,
        Like,
        Includes,
        Is,
        Empty
    }
}
