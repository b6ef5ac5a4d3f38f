namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Constant
{
    /// <summary>
    /// Enums of the different types of rules.
    /// </summary>
    public enum RuleTypeDefinition
    {
        /// <summary>
        /// default(RuleTypeDefinition) is 0, which names no rule type.
        /// </summary>
        Library = 1,
        Execution = 2,
        BooleanExpression = 3
    }
}
