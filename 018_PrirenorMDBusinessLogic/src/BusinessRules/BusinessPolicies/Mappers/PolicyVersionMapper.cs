/*
 * Converts policy versions between the metadata PolicyVersion entity and PolicyVersionVO. Reading
 * carries the version's Guid, its parent policy Guid, the version value and the override flag.
 * Writing restores only Id, ParentId and Version.
 */
using System;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.Catalog.Adapter.Facade;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class PolicyVersionMapper:IPolicyVersionMapper
    {
        private readonly IMetadataAdapterService _metadataAdapter;
        public PolicyVersionMapper(IMetadataAdapterService metadataAdapter)
        {
            _metadataAdapter = metadataAdapter;
        }

        public PolicyVersionVO GetPolicyVersionVO(PolicyVersion policyVersion)
        {
            const int nId = 0;
            // The first and third constructor arguments are fixed at 1 and 0 for every version,
            // and only Version comes from the entity. Id.Value throws when the entity has no Id.
            var policyVersionVO = new PolicyVersionVO(1, policyVersion.Version, nId);
            policyVersionVO.Guid = ((MetadataObjectAdapter) policyVersion).Id.Value;
            policyVersionVO.GuidPolicy = ((MetadataObjectAdapter) policyVersion).ParentId;

            // A null HasOverride maps to false.
            policyVersionVO.InOverride = ((MetadataObjectAdapter) policyVersion).HasOverride == null ? false : ((MetadataObjectAdapter) policyVersion).HasOverride.Value;

            return policyVersionVO;
        }

        /// <summary>
        /// InOverride and the fixed constructor values are not carried back. Only identity, parent
        /// and version are set on the new entity.
        /// </summary>
        public PolicyVersion GetPolicyVersionBE(PolicyVersionVO legacyPolicyVersion)
        {
            var policyVersionBe = new PolicyVersion();

            ((MetadataObjectAdapter) policyVersionBe).Id = legacyPolicyVersion.Guid;
            ((MetadataObjectAdapter) policyVersionBe).ParentId = legacyPolicyVersion.GuidPolicy;
            policyVersionBe.Version = legacyPolicyVersion.Version;

            return policyVersionBe;
        }

    }
}
