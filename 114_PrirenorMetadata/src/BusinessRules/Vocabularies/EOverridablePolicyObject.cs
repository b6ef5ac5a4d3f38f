namespace Prirenor.Metadata.BusinessRules.Vocabularies
{
    /// <summary>
    /// The policy and vocabulary objects whose override can be reset.
    /// </summary>
    public enum EOverridablePolicyObject
    {
        None,
        Policy,
        PolicyVersion,
        Precondition,
        PolicyRule,
        DecisionTable,
        Variable,
        Function,
        Vocabulary,
        CalculationPolicyItem,
        DecisionPolicyItem,
        ExpressionPolicyItem,
        TreePolicyItem,
        PolicyRuleTable
    }
}
