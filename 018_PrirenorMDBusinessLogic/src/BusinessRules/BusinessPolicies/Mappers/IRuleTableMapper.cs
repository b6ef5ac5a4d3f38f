/*
 * Converts rule tables between PolicyRuleTableVO and the metadata RuleTable. The method names say
 * PolicyRuleTable where the metadata type is called RuleTable, but both concern the same item.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IRuleTableMapper
    {
        Prirenor.BusinessEntities.Rules.Policies.PolicyRuleTableVO GetPolicyRuleTableVO(Prirenor.Metadata.BusinessRules.Policies.RuleTable policyRuleTable);

        Prirenor.Metadata.BusinessRules.Policies.RuleTable GetPolicyRuleTableBE(PolicyRuleTableVO legacyPolicyRuleTable);
    }
}
