/*
 * Converts policy rules between the business-entity PolicyRuleVO and the metadata PolicyRule, with
 * one method for each direction.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IPolicyRuleMapper
    {
        Prirenor.BusinessEntities.Rules.Policies.PolicyRuleVO GetPolicyRuleVO(Prirenor.Metadata.BusinessRules.Policies.PolicyRule policyRule);

        Prirenor.Metadata.BusinessRules.Policies.PolicyRule GetPolicyRuleBE(PolicyRuleVO legacyPolicyRule);
    }
}
