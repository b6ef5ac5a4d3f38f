/*
 * Converts a policy between its business-entity PolicyVO form and its metadata Policy form, with
 * one method for each direction.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IPolicyMapper
    {
        Prirenor.BusinessEntities.Rules.Policies.PolicyVO GetPolicyVO(Prirenor.Metadata.BusinessRules.Policies.Policy policy);

        Prirenor.Metadata.BusinessRules.Policies.Policy GetPolicyBE(PolicyVO legacyPolicy);
    }
}
