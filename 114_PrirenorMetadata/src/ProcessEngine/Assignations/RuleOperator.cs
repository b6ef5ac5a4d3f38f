namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// Comparison of an assignation rule.
    /// </summary>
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
