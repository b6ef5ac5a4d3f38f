namespace PrireNor.Rules.BusinessPolicies
{
    /// <summary>
    /// Values stored in the "operator" attribute of a rule's or precondition's conditions node
    /// (ConditionsOperator); zero means no operator was assigned.
    /// </summary>
    public static class PolicyConstants
    {
        public static class Conditions
        {
            public const int AND = 1;
            public const int OR = 2;
        }
    }
}
