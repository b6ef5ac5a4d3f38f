/*
 * Converts policy rules between the PolicyRule metadata entity and the PolicyRuleVO value object.
 * Reading validates the entity, then copies its item fields. It loads and maps the owning policy
 * version, maps the rule code, and resolves each context Guid into a vocabulary context. It also
 * finds the documentation, records any intermediate parent, and finally calls
 * BuildPolicyRuleContent. Writing copies the same fields back into a new entity. The rule-code,
 * context and version mappers are created in the constructor from the injected resolver and
 * metadata adapter, so all of them share those instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using PolicyRuleVO = Prirenor.BusinessEntities.Rules.Policies.PolicyRuleVO;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class PolicyRuleMapper : IPolicyRuleMapper
    {
        private readonly IERResolver _erResolver;
        private readonly IFunctionManager _functionManager;
        private readonly RuleCodeMapper _ruleCodeMapper;
        private readonly VocabularyContextMapper _contextMapper;
        private readonly PolicyVersionMapper _policyVersionMapper;
        private readonly IMetadataAdapterService _metadataAdapter;

        /// <summary>
        /// serializerFactory is used only to build the rule-code mapper and is not kept.
        /// </summary>
        public PolicyRuleMapper(IERResolver erResolver, ISerializerFactory serializerFactory, IFunctionManager functionManager, IMetadataAdapterService metadataAdapter)
        {
            _erResolver = erResolver;
            _functionManager = functionManager;
            _metadataAdapter = metadataAdapter;
            _ruleCodeMapper = new RuleCodeMapper(_erResolver, serializerFactory, functionManager, metadataAdapter);
            _contextMapper = new VocabularyContextMapper(_erResolver, metadataAdapter);
            _policyVersionMapper = new PolicyVersionMapper(metadataAdapter);
        }

        public PolicyRuleVO GetPolicyRuleVO(PolicyRule policyRuleBE)
        {
            // Validation runs first because later steps read ParentId.Value, Id.Value and
            // Item.Enabled.Value, which would otherwise throw.
            ValidatePolicyMetadataVO(policyRuleBE);
            PolicyRuleVO policyRuleVO = BuildPolicyVO(policyRuleBE);

            // The owning version is located from the rule's ParentId through UtilMapper, then
            // converted with the shared version mapper.
            var policyVersion = UtilMapper.GetPolicyVersion(((MetadataObjectAdapter)policyRuleBE).ParentId.Value, _metadataAdapter);
            var policyVersionbo = _policyVersionMapper.GetPolicyVersionVO(policyVersion);
            ((PolicyItemVO)policyRuleVO).PolicyVersion = policyVersionbo;
            ((PolicyItemVO)policyRuleVO).Priority = policyRuleBE.Item.Priority;

            policyRuleVO.RuleCode = _ruleCodeMapper.GetRuleCodeVO(policyRuleBE.RuleCode);

            // Load Policy documentation guid
            var documentation = _metadataAdapter.GetByParentId(((PolicyItemVO)policyRuleVO).Guid, Prirenor.Catalog.Objects.PolicyDocumentation, LoadType.FullLoad, false).Cast<PolicyDocumentation>().ToList();
            // This is the Id of the first documentation child of the rule's Guid, or null when it
            // has none.
            policyRuleVO.GuidPolicyDocumentation = documentation.Count > 0 ? ((MetadataObjectAdapter)documentation[0]).Id : (Guid?)null;

            // Load VocabularyContext
            var
            vocabularyContextEntities = new List<VocabularyContext>();
            
            // Contexts are resolved in their stored order. A null entry stops the whole mapping
            // with InvalidOperationException naming the rule's Id and catalog name.
            foreach (Guid? guidContext in policyRuleBE.Contexts)
            {
                if (!guidContext.HasValue)
                    throw new InvalidOperationException(string.Format("Empty policy context for policy {0}:{1}", ((MetadataObjectAdapter)policyRuleBE).Id, ((MetadataObjectAdapter)policyRuleBE).CatalogName));

                Guid contextId = guidContext.Value;
                // The as cast yields null when the loaded object is not a ContextVocabularyJson,
                // and that null is passed to the context mapper.
                var contextVocabulaty = _metadataAdapter.GetById(contextId, LoadType.FullLoad) as ContextVocabularyJson;
                VocabularyContext context = _contextMapper.GetContextVO(contextVocabulaty);
                vocabularyContextEntities.Add(context);
            }

            ((PolicyItemVO)policyRuleVO).VocabularyContexts = vocabularyContextEntities;
            policyRuleVO.GuidPolicyDocumentation = GetPolicyDocumentationIdByParent(((MetadataObjectAdapter)policyRuleBE).Id.Value);
            ((PolicyItemVO)policyRuleVO).InOverride = ((MetadataObjectAdapter)policyRuleBE).HasOverride.GetValueOrDefault();
            ((PolicyItemVO)policyRuleVO).GuidParentPrecondition = ((MetadataObjectAdapter)policyVersion).Id == ((MetadataObjectAdapter)policyRuleBE).ParentId ? (Guid?)null : _metadataAdapter.GetById(((MetadataObjectAdapter)policyRuleBE).ParentId.Value, LoadType.FullLoad).Id;
            // Build Policy Conditions.
            
            policyRuleVO.BuildPolicyRuleContent();
            // BuildPolicyRuleContent is called only after every property above has been assigned.
            return policyRuleVO;
        }

        /// <summary>
        /// The checks run in order, and the first failure throws ArgumentException with parameter
        /// name policyRuleBE. Item must exist with Enabled set, and both ParentId and Id must have
        /// values.
        /// </summary>
        private static void ValidatePolicyMetadataVO(PolicyRule policyRuleBE)
        {
            if (policyRuleBE == null)
                throw new ArgumentException("Policy metadata object may not be null", "policyRuleBE");

            if (!((MetadataObjectAdapter)policyRuleBE).ParentId.HasValue)
                throw new ArgumentException("Policy metadata object must have a parent id", "policyRuleBE");

            if (policyRuleBE.Item == null || !policyRuleBE.Item.Enabled.HasValue)
                throw new ArgumentException("Policy metadata object may not have an empty item", "policyRuleBE");

            if (!((MetadataObjectAdapter)policyRuleBE).Id.HasValue)
                throw new ArgumentException("Policy metadata object must have an Id", "policyRuleBE");
        }

        /// <summary>
        /// Copies only plain fields. The .Value reads rely on ValidatePolicyMetadataVO having
        /// passed.
        /// </summary>
        private static PolicyRuleVO BuildPolicyVO(PolicyRule policyRuleBE)
        {
            var policyRuleVO = new PolicyRuleVO();

            ((PolicyItemVO)policyRuleVO).Description = policyRuleBE.Item.Description;
            ((PolicyItemVO)policyRuleVO).DisplayName = policyRuleBE.Item.DisplayName;
            ((PolicyItemVO)policyRuleVO).EnabledFromDate = policyRuleBE.Item.EnabledFromDate;
            ((PolicyItemVO)policyRuleVO).EnabledToDate = policyRuleBE.Item.EnabledToDate;
            ((PolicyItemVO)policyRuleVO).Enabled = policyRuleBE.Item.Enabled.Value;
            ((PolicyItemVO)policyRuleVO).Priority = policyRuleBE.Item.Priority;
            ((PolicyItemVO)policyRuleVO).Guid = ((MetadataObjectAdapter)policyRuleBE).Id.Value;
            ((PolicyItemVO)policyRuleVO).Name = ((MetadataObjectAdapter)policyRuleBE).CatalogName;
            policyRuleVO.GuidParent = ((MetadataObjectAdapter)policyRuleBE).ParentId.Value;

            return policyRuleVO;
        }

        /// <summary>
        /// The reverse mapping marks the rule to deploy with its parent and maps the rule code
        /// back. Each vocabulary context contributes only its Guid to Contexts, in order.
        /// VocabularyContexts and PolicyVersion must be non-null, or a NullReferenceException
        /// follows.
        /// </summary>
        public PolicyRule GetPolicyRuleBE(PolicyRuleVO policyRuleVO)
        {
            var policyRule = new PolicyRule();

            ((MetadataObjectAdapter)policyRule).CatalogName = ((PolicyItemVO)policyRuleVO).Name;
            ((MetadataObjectAdapter)policyRule).ParentId = policyRuleVO.GuidParent;
            ((MetadataObjectAdapter)policyRule).DeployOnParent = true;
            ((MetadataObjectAdapter)policyRule).Id = ((PolicyItemVO)policyRuleVO).Guid;
            policyRule.RuleCode = _ruleCodeMapper.GetRuleCodeBE(policyRuleVO.RuleCode);


            foreach (VocabularyContext item in ((PolicyItemVO)policyRuleVO).VocabularyContexts)
            {
                policyRule.Contexts.Add(item.Guid);
            }

            policyRule.Item = new Item();
            policyRule.Item.Description = ((PolicyItemVO)policyRuleVO).Description;
            policyRule.Item.DisplayName = ((PolicyItemVO)policyRuleVO).DisplayName;
            policyRule.Item.EnabledFromDate = ((PolicyItemVO)policyRuleVO).EnabledFromDate;
            policyRule.Item.EnabledToDate = ((PolicyItemVO)policyRuleVO).EnabledToDate;
            policyRule.Item.Enabled = ((PolicyItemVO)policyRuleVO).Enabled;
            policyRule.Item.Priority = ((PolicyItemVO)policyRuleVO).Priority;
            policyRule.Item.GuidPolicyVersion = ((PolicyItemVO)policyRuleVO).PolicyVersion.Guid;

            return policyRule;
        }

        /// <summary>
        /// Returns the Id of the first fully loaded documentation child of guidParent, or null when
        /// there is none.
        /// </summary>
        public Guid? GetPolicyDocumentationIdByParent(Guid guidParent)
        {
            var listPolicyDocuments = _metadataAdapter.GetByParentId(guidParent, Prirenor.Catalog.Objects.PolicyDocumentation, LoadType.FullLoad, false).Cast<PolicyDocumentation>().ToList();
            return listPolicyDocuments.Count() > 0 ? ((MetadataObjectAdapter)listPolicyDocuments[0]).Id : (Guid?)null;
        }
    }
}
