/*
 * Converts policy documentation in both directions between PolicyDocumentationVO from the
 * business-entities namespace and PolicyDocumentation from the metadata namespace, with one method
 * for each direction.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IPolicyDocumentationMapper
    {
        Prirenor.BusinessEntities.Rules.Policies.PolicyDocumentationVO GetPolicyDocumentationVO(Prirenor.Metadata.BusinessRules.Policies.PolicyDocumentation policyDocumentationBE);

        Prirenor.Metadata.BusinessRules.Policies.PolicyDocumentation GetPolicyDocumentationBE(PolicyDocumentationVO policyDocumentationVO);
    }
}
