namespace PrireNor.BusinessEntities.Rules
{
    /// <summary>
    /// Types of rules
    /// </summary>
    public enum RuleType
    {
        /// <summary>
        /// Numbered from 1, so zero matches no rule type.
        /// </summary>
        Library = 1,
        Execution = 2,
        BooleanExpression = 3
    }
}
