/*
 * Converts policy preconditions between the stored entity (Precondition) and the editing view
 * object (PreconditionVO). Loading copies the plain item fields, hands the conditions to
 * ConditionMapper and each referenced vocabulary context to VocabularyContextMapper, and looks up
 * the owning policy version, the first documentation child and the parent through the metadata
 * adapter. Only then does it ask the view object to build its content. Saving copies the editable
 * fields back and keeps only the context ids. The three helper mappers are created per instance in
 * the constructor, and all of them share the one injected metadata adapter.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using System.Linq;
using System.Collections.Generic;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using System;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    /// <summary>
    /// To be documented by Methodology
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class PreconditionMapper : IPreconditionMapper
    {
        #region Properties
        private ConditionMapper _conditionMapper;
        private VocabularyContextMapper _contextMapper;
        private PolicyVersionMapper _policyVersionMapper;
        private IMetadataAdapterService metadataAdapter;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PreconditionMapper"/> class.
        /// </summary>
        /// <param name="erResolver">The er resolver.</param>
        /// <param name="functionManager">The function manager.</param>
        /// <param name="metadataAdapter">The metadata adapter.</param>
        public PreconditionMapper(IERResolver erResolver, IFunctionManager functionManager, IMetadataAdapterService metadataAdapter)
        {
            this.metadataAdapter = metadataAdapter;
            // The helper mappers are built here from the injected services rather than injected
            // themselves, so each PreconditionMapper owns its own instances.
            _conditionMapper = new ConditionMapper(erResolver, functionManager, metadataAdapter);
            _contextMapper = new VocabularyContextMapper(erResolver, metadataAdapter);
            _policyVersionMapper = new PolicyVersionMapper(metadataAdapter);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the precondition vo.
        /// </summary>
        /// <param name="preconditionBE">The precondition be.</param>
        /// <returns></returns>
        public PreconditionVO GetPreconditionVO(Precondition preconditionBE)
        {
            // Expects Item to be set and Id, ParentId and Item.Enabled to hold values; each .Value
            // read below throws if its nullable is empty.
            PreconditionVO preconditionVO = new PreconditionVO();

            preconditionVO.Description = preconditionBE.Item.Description;
            preconditionVO.DisplayName = preconditionBE.Item.DisplayName;
            preconditionVO.EnabledFromDate = preconditionBE.Item.EnabledFromDate;
            preconditionVO.EnabledToDate = preconditionBE.Item.EnabledToDate;
            preconditionVO.Enabled = preconditionBE.Item.Enabled.Value;
            preconditionVO.Priority = preconditionBE.Item.Priority;
            preconditionVO.Guid = preconditionBE.Id.Value;
            preconditionVO.Name = preconditionBE.CatalogName;
            preconditionVO.Code = new PreconditionCodeVO();
            preconditionVO.Code.RootElement = "Precondition";
            preconditionVO.Code.Conditions.AddRange(_conditionMapper.LoadConditionsVO(preconditionBE.Conditions));
            // The entity keeps the operator as text, and it is parsed to an int only when present.
            // A null operator leaves the view object's default, "1" becomes 1, and non-numeric
            // text makes Convert throw.
            if (preconditionBE.Operator != null)
            {
                preconditionVO.Code.ConditionsOperator = Convert.ToInt32(preconditionBE.Operator);
            }
            // Runs only after the conditions and the operator are in place, so the generated code
            // content reflects them.
            preconditionVO.Code.BuildPreconditionCodeContent();

            List<VocabularyContext> vocabularyCollection = new List<VocabularyContext>();
            // Each context id costs one full metadata load. The result is cast with as, so an id
            // that resolves to something other than ContextVocabularyJson reaches GetContextVO as
            // null.
            foreach (Guid idVocabulary in preconditionBE.Contexts)
            {
                ContextVocabularyJson contextBE = metadataAdapter.GetById(idVocabulary, Prirenor.Metadata.LoadType.FullLoad) as ContextVocabularyJson;
                VocabularyContext vocabulary = _contextMapper.GetContextVO(contextBE);
                vocabularyCollection.Add(vocabulary);
            }
            preconditionVO.VocabularyContexts = vocabularyCollection;
            preconditionVO.GuidParent = preconditionBE.ParentId.Value;
            var policyDocumentations = metadataAdapter.GetByParentId(preconditionBE.Id.Value, Prirenor.Catalog.Objects.PolicyDocumentation, Metadata.LoadType.FullLoad, false)
                                                      .Cast<PolicyDocumentation>().ToList();
            // Only the first documentation child is linked; with none, the link is null.
            preconditionVO.GuidPolicyDocumentation = policyDocumentations.Count > 0 ? policyDocumentations[0].Id : (Guid?)null;
            // A missing override flag counts as false.
            preconditionVO.InOverride = preconditionBE.HasOverride.HasValue ? preconditionBE.HasOverride.Value : false;

            //Get version object from database
            PolicyVersion policyVersionBE;
            // Walks up from the parent through UtilMapper's shared cache, so later loads under the
            // same parent skip the metadata lookups.
            policyVersionBE = UtilMapper.GetPolicyVersion(preconditionBE.ParentId.Value, metadataAdapter);

            PolicyVersionVO policyVersionVO = _policyVersionMapper.GetPolicyVersionVO(policyVersionBE);
            preconditionVO.PolicyVersion = policyVersionVO;
            // Loads the parent in full only to read its Id; this throws if the adapter returns
            // nothing for the parent.
            preconditionVO.GuidParentPrecondition = metadataAdapter.GetById((Guid)preconditionBE.ParentId, Metadata.LoadType.FullLoad).Id;
            // Called last, once every field, including the code block and the policy version, has
            // been set.
            preconditionVO.BuildPreconditionContent();

            return preconditionVO;
        }

        /// <summary>
        /// Gets the precondition be.
        /// </summary>
        /// <param name="preconditionVO">The precondition vo.</param>
        /// <returns></returns>
        public Precondition GetPreconditionBE(PreconditionVO preconditionVO)
        {
            // Only the editable fields, conditions, operator and context ids travel back. The
            // documentation link, the override flag, the code root element and the built content
            // are set again by GetPreconditionVO on the next load.
            Precondition precondition = new Precondition();

            precondition.CatalogName = preconditionVO.Name;
            precondition.ParentId = preconditionVO.GuidParent;
            // Always true for preconditions built here; nothing on the view object changes it.
            precondition.DeployOnParent = true;
            precondition.Id = preconditionVO.Guid;

            precondition.Item = new Item();

            precondition.Item.Description = preconditionVO.Description;
            precondition.Item.DisplayName = preconditionVO.DisplayName;
            precondition.Item.EnabledFromDate = preconditionVO.EnabledFromDate;
            precondition.Item.EnabledToDate = preconditionVO.EnabledToDate;
            precondition.Item.Enabled = preconditionVO.Enabled;
            precondition.Item.Priority = preconditionVO.Priority;

            // PolicyVersion must be set on the view object, or this line throws.
            precondition.Item.GuidPolicyVersion = preconditionVO.PolicyVersion.Guid;

            precondition.Conditions.AddRange(_conditionMapper.LoadConditionsBE(preconditionVO.Code.Conditions));

            // Stored as the operator's text, which GetPreconditionVO parses back; for example, 2
            // is saved as "2".
            precondition.Operator = preconditionVO.Code.ConditionsOperator.ToString();

            // Vocabulary contexts are reduced to their Guids, and their content is reloaded from
            // metadata on the next GetPreconditionVO.
            foreach (VocabularyContext x in preconditionVO.VocabularyContexts)
            {
                precondition.Contexts.Add(x.Guid);
            }

            return precondition;
        }

        #endregion
    }
}
