/*
 * Converts policies between the metadata Policy entity and the legacy policy value object. The
 * metadata side links a policy to its parent by Guid. The legacy side uses one of three integer
 * ids: application, workflow class or workflow. IERResolver translates between the two in both
 * directions. Documentation is not stored on the policy itself: it is found by asking the metadata
 * adapter for PolicyDocumentation children of the policy's Guid and taking the first one.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using LegacyPolicyVersion=Prirenor.BusinessEntities.Rules.Policies.PolicyVersionVO;
using LegacyPolicy= Prirenor.BusinessEntities.Rules.Policies.PolicyVO;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using System.Linq;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class PolicyMapper : IPolicyMapper
    {
        private readonly IERResolver _erResolver;
        private readonly IMetadataAdapterService _metadataAdapter;

        /// <summary>
        /// Both collaborators come from the injection container and are used for every mapping
        /// call.
        /// </summary>
        public PolicyMapper(IERResolver erResolver, IMetadataAdapterService metadataAdapter)
        {
            _erResolver = erResolver;
            _metadataAdapter = metadataAdapter;
        }

        public LegacyPolicy GetPolicyVO(Policy policy)
        {
            int idApplication = 0;
            int idWorkflowClass = 0;
            int idWorkflow = 0;
            int idWorkItem = 0;
            int nId = 0;

            // The parent Guid is tried as an application first, then as a workflow class, then as
            // a workflow. Each later lookup runs only while the earlier ones returned 0, so at
            // most one of the three ids is nonzero.
            idApplication = _erResolver.GetApplicationId(((MetadataObjectAdapter)policy).ParentId);

            if (idApplication == 0)
                idWorkflowClass = _erResolver.GetWorkflowClassId(((MetadataObjectAdapter)policy).ParentId);

            if (idApplication == 0 && idWorkflowClass == 0)
                idWorkflow = _erResolver.GetWorkflowId(((MetadataObjectAdapter)policy).ParentId);

            // nId and idWorkItem stay 0, so the legacy policy always carries Id 0 and no work
            // item. Identity travels in the Guid instead.
            var legacyPolicy = new LegacyPolicy(nId, ((MetadataObjectAdapter)policy).CatalogName, policy.DisplayName, policy.Description, idApplication, idWorkflowClass, idWorkflow, idWorkItem)
                               {
                                   Guid = ((MetadataObjectAdapter)policy).Id.Value
                               };

            // With no documentation child the Guid is Guid.Empty. When one exists, the metadata
            // query runs twice.
            legacyPolicy.GuidPolicyDocumentation = GetPolicyDocumentationIdByParent(((MetadataObjectAdapter)policy).Id.Value) != null ?
                                                   ((MetadataObjectAdapter)GetPolicyDocumentationIdByParent(((MetadataObjectAdapter)policy).Id.Value)).Id :
                                                    Guid.Empty;
            
            // A null HasOverride counts as not overridden.
            legacyPolicy.InOverride = ((MetadataObjectAdapter)policy).HasOverride.HasValue ? ((MetadataObjectAdapter)policy).HasOverride.Value : false;
            legacyPolicy.GuidParent = ((MetadataObjectAdapter)policy).ParentId;

            return legacyPolicy;
        }

        public Policy GetPolicyBE(LegacyPolicy legacyPolicy)
        {
            var policyBE = new Policy();

            ((MetadataObjectAdapter)policyBE).Id = legacyPolicy.Guid;
            ((MetadataObjectAdapter)policyBE).CatalogName = legacyPolicy.Name;
            policyBE.DisplayName = legacyPolicy.DisplayName;
            policyBE.Description = legacyPolicy.Description;

            var guidParent = Guid.Empty;

            // The reverse lookup checks in the opposite order: workflow, then workflow class, then
            // application. Only positive ids count. For example, IdWorkflow 5 with IdApplication 2
            // gives the workflow's Guid. With no positive id the parent stays Guid.Empty.
            if (legacyPolicy.IdWorkflow > 0)
                guidParent = _erResolver.GetWorkflowId(legacyPolicy.IdWorkflow);
            else if (legacyPolicy.IdWfClass > 0)
                guidParent = _erResolver.GetWorkflowClassId(legacyPolicy.IdWfClass);
            else if (legacyPolicy.IdApplication > 0)
                guidParent = _erResolver.GetApplicationId(legacyPolicy.IdApplication);

            ((MetadataObjectAdapter)policyBE).ParentId = guidParent;

            // The documentation is looked up under the policy's own Guid.
            policyBE.Documentation = GetPolicyDocumentationIdByParent(legacyPolicy.Guid);
                                 
            return policyBE;
        }

        /// <summary>
        /// Returns the first fully loaded PolicyDocumentation child of the given Guid, or null when
        /// there is none. Cast throws InvalidCastException if a returned object is not a
        /// PolicyDocumentation.
        /// </summary>
        private PolicyDocumentation GetPolicyDocumentationIdByParent(Guid guidParent)
        {
            var listPolicyDocuments = _metadataAdapter.GetByParentId(guidParent, Objects.PolicyDocumentation, LoadType.FullLoad, false).Cast<PolicyDocumentation>().ToList();
            return listPolicyDocuments.Count() > 0 ? listPolicyDocuments[0] : null;
        }
    }
}
