/*
 * Names the policy objects that can be overridden, from Definition to Precondition, with None = 0
 * as the default.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public enum EOverridablePolicyObject
    {
        None = 0,
        Definition = 1,
        Policy = 2,
        PolicyVersion = 3,
        PolicyRule = 4,
        PolicyRuleTable = 5,
        DecisionTable = 6,
        Precondition = 7
    }
}
