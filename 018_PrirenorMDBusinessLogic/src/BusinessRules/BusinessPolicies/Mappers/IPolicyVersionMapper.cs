/*
 * Converts policy versions between the business-entity PolicyVersionVO and the metadata
 * PolicyVersion, one method each way. PolicyVersionVO is the type that
 * IPolicyManager.LoadPolicyVersion returns.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IPolicyVersionMapper
    {
        Prirenor.BusinessEntities.Rules.Policies.PolicyVersionVO GetPolicyVersionVO(Prirenor.Metadata.BusinessRules.Policies.PolicyVersion policyVersion);

        Prirenor.Metadata.BusinessRules.Policies.PolicyVersion GetPolicyVersionBE(PolicyVersionVO legacyPolicyVersion);
    }
}
