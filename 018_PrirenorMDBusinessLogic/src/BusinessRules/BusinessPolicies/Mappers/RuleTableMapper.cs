/*
 * Converts rule tables between the stored RuleTable and the PolicyRuleTableVO used for editing.
 * Loading maps the item fields and column layout, resolves the owning policy version through
 * UtilMapper's shared cache, converts every rule with RuleCodeMapper, and attaches the first
 * documentation child and the referenced vocabulary contexts. It then builds the table content and
 * finally serializes the finished view object into XmlCode. Saving copies the editable fields,
 * column layout, size and rules back and keeps only the context ids. All helper mappers and
 * metadata lookups share the one injected metadata adapter.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    /// <summary>
    /// To be documented by Methodology
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class RuleTableMapper : IRuleTableMapper
    {
        #region Properties

        private RuleCodeMapper _ruleCodeMapper;
        private VocabularyContextMapper _contextMapper;
        private PolicyVersionMapper _policyVersionMapper;
        private IMetadataAdapterService _metadataAdapter;
        private ISerializerFactory _serializerFactory;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleTableMapper"/> class.
        /// </summary>
        /// <param name="erResolver">The er resolver.</param>
        /// <param name="serializerFactory">The serializer factory.</param>
        /// <param name="functionManager">The function manager.</param>
        /// <param name="metadataAdapter">The metadata adapter.</param>
        public RuleTableMapper(IERResolver erResolver, ISerializerFactory serializerFactory, IFunctionManager functionManager, IMetadataAdapterService metadataAdapter)
        {
            _metadataAdapter = metadataAdapter;
            // The helper mappers are constructed here from the injected services, so each
            // RuleTableMapper has its own; only the adapter and the serializer factory are shared
            // with the caller.
            _ruleCodeMapper = new RuleCodeMapper(erResolver, serializerFactory, functionManager, metadataAdapter);
            _contextMapper = new VocabularyContextMapper(erResolver, metadataAdapter);
            _policyVersionMapper = new PolicyVersionMapper(metadataAdapter);
            // Kept for the final serialization step in GetPolicyRuleTableVO.
            _serializerFactory = serializerFactory;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Gets the policy rule table vo.
        /// </summary>
        /// <param name="policyRuleTableBE">The policy rule table be.</param>
        /// <returns></returns>
        public PolicyRuleTableVO GetPolicyRuleTableVO(RuleTable policyRuleTableBE)
        {
            // Expects Item to be set and Id, ParentId and Item.Enabled to hold values; .Value
            // throws otherwise.
            PolicyRuleTableVO policyRuleTableVO = new PolicyRuleTableVO();

            policyRuleTableVO.Description = policyRuleTableBE.Item.Description;
            policyRuleTableVO.DisplayName = policyRuleTableBE.Item.DisplayName;
            policyRuleTableVO.Enabled = policyRuleTableBE.Item.Enabled.Value;
            policyRuleTableVO.EnabledFromDate = policyRuleTableBE.Item.EnabledFromDate;
            policyRuleTableVO.EnabledToDate = policyRuleTableBE.Item.EnabledToDate;
            policyRuleTableVO.Priority = policyRuleTableBE.Item.Priority;

            // The column list must be non-null here, because GetColumnsVO loops over it without a
            // check.
            policyRuleTableVO.Columns = GetColumnsVO(policyRuleTableBE.Columns);
            policyRuleTableVO.Guid = policyRuleTableBE.Id.Value;
            policyRuleTableVO.Name = policyRuleTableBE.CatalogName;
            PolicyVersion policyVersionBE;

            // Found by walking up from the table's parent. For example, a parent P whose own
            // parent is version V yields V, which is then cached under both V and P.
            policyVersionBE = UtilMapper.GetPolicyVersion(policyRuleTableBE.ParentId.Value, _metadataAdapter);


            PolicyVersionVO policyVersionVO = _policyVersionMapper.GetPolicyVersionVO(policyVersionBE);
            policyRuleTableVO.PolicyVersion = policyVersionVO;
            policyRuleTableVO.Priority = policyRuleTableBE.Item.Priority;
            policyRuleTableVO.RulesCode = new System.Collections.Generic.List<RuleCodeVO>();
            // Each rule is converted on its own, and the order of RuleCodes is kept.
            foreach (RuleCode rule in policyRuleTableBE.RuleCodes)
            {
                RuleCodeVO ruleCodeVO = _ruleCodeMapper.GetRuleCodeVO(rule);
                policyRuleTableVO.RulesCode.Add(ruleCodeVO);
            }
            // Null when the table has no documentation child.
            policyRuleTableVO.GuidPolicyDocumentation = GetPolicyDocumentationIdByParent(policyRuleTableBE.Id.Value);
            // A missing override flag counts as false.
            policyRuleTableVO.InOverride = policyRuleTableBE.HasOverride.HasValue ? policyRuleTableBE.HasOverride.Value : false;
            List<VocabularyContext> vocabularyCollection = new List<VocabularyContext>();
            foreach (Guid idVocabulary in policyRuleTableBE.Contexts)
            {
                // One full metadata load per context id; a result that is not a context becomes
                // null through as before GetContextVO sees it.
                ContextVocabularyJson contextBE = _metadataAdapter.GetById(idVocabulary, Prirenor.Metadata.LoadType.FullLoad) as ContextVocabularyJson;
                VocabularyContext vocabulary = _contextMapper.GetContextVO(contextBE);
                vocabularyCollection.Add(vocabulary);
            }
            policyRuleTableVO.VocabularyContexts = vocabularyCollection;
            // Loads the parent in full only to read its Id; throws if the parent cannot be loaded.
            policyRuleTableVO.GuidParentPrecondition = _metadataAdapter.GetById((Guid)policyRuleTableBE.ParentId, Metadata.LoadType.FullLoad).Id;
            // The serializer below is given the view object only after its content is built, so
            // XmlCode reflects the complete table.
            policyRuleTableVO.BuildPolicyRuleTableContent();

            policyRuleTableVO.XmlCode = new PolicyRuleTableSerializer(_serializerFactory, policyRuleTableVO).XmlCode;
            return policyRuleTableVO;
        }

        /// <summary>
        /// Gets the policy rule table be.
        /// </summary>
        /// <param name="policyRuleTableVO">The policy rule table vo.</param>
        /// <returns></returns>
        public RuleTable GetPolicyRuleTableBE(PolicyRuleTableVO policyRuleTableVO)
        {
            // Height and Width travel only in this direction. The documentation link, the override
            // flag and XmlCode are not carried back.
            RuleTable ruleTable = new RuleTable();

            ruleTable.CatalogName = policyRuleTableVO.Name;
            ruleTable.ParentId = policyRuleTableVO.GuidParent;
            // Always true for tables built here.
            ruleTable.DeployOnParent = true;
            ruleTable.Id = policyRuleTableVO.Guid;
            // A null column list becomes an empty list instead of failing.
            ruleTable.Columns = GetColumnsBE(policyRuleTableVO.Columns);

            ruleTable.Item = new Item();
            ruleTable.Item.Description = policyRuleTableVO.Description;
            ruleTable.Item.DisplayName = policyRuleTableVO.DisplayName;
            ruleTable.Item.EnabledFromDate = policyRuleTableVO.EnabledFromDate;
            ruleTable.Item.EnabledToDate = policyRuleTableVO.EnabledToDate;
            ruleTable.Item.Enabled = policyRuleTableVO.Enabled;
            // PolicyVersion must be set on the view object, or this line throws.
            ruleTable.Item.GuidPolicyVersion = policyRuleTableVO.PolicyVersion.Guid;
            ruleTable.Item.Priority = policyRuleTableVO.Priority;
            ruleTable.Height = policyRuleTableVO.Height;
            ruleTable.Width = policyRuleTableVO.Width;
            // A fresh list replaces whatever RuleTable starts with, so the result holds exactly
            // the view object's rules, in their order.
            ruleTable.RuleCodes = new System.Collections.Generic.List<RuleCode>();
            foreach (RuleCodeVO ruleCodeVO in policyRuleTableVO.RulesCode)
            {
                RuleCode ruleCodeBE = _ruleCodeMapper.GetRuleCodeBE(ruleCodeVO);
                ruleTable.RuleCodes.Add(ruleCodeBE);
            }

            // Only the context Guids are kept; their contents are reloaded on the next
            // GetPolicyRuleTableVO.
            foreach (VocabularyContext x in policyRuleTableVO.VocabularyContexts)
            {
                ruleTable.Contexts.Add(x.Guid);
            }

            return ruleTable;
        }

        /// <summary>
        /// Gets the policy documentation id by parent.
        /// </summary>
        /// <param name="guidParent">The unique parent.</param>
        /// <returns></returns>
        public Guid? GetPolicyDocumentationIdByParent(Guid guidParent )
        {
            // Asks the adapter, with a full load, for the PolicyDocumentation children of the
            // given parent.
            var policyDocumentations = _metadataAdapter.GetByParentId(guidParent, Prirenor.Catalog.Objects.PolicyDocumentation, Metadata.LoadType.FullLoad, false)
                                                       .Cast<PolicyDocumentation>().ToList();

            // With several matches, the first in the adapter's order wins; with none, the result
            // is null.
            return policyDocumentations.Count > 0 ? policyDocumentations[0].Id : (Guid?)null;
        }

        /// <summary>
        /// Gets the columns vo.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <returns></returns>
        private List<GenericColumnVO> GetColumnsVO(List<RuleTableColumn> columns)
        {
            List<GenericColumnVO> columnsCollection = new List<GenericColumnVO>();

            foreach (RuleTableColumn x in columns)
            {
                // Index and Width are cast to int explicitly. Index becomes the column's order,
                // which GetColumnsBE writes back into Index, so the order survives a load and a
                // save.
                columnsCollection.Add(new GenericColumnVO((int)x.Index,(int)x.Width));
            }

        return columnsCollection;
        }

        /// <summary>
        /// Gets the columns be.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <returns></returns>
        private List<RuleTableColumn> GetColumnsBE(List<GenericColumnVO> columns)
        {
            List<RuleTableColumn> columnsCollection = new List<RuleTableColumn>();

            // Null input gives an empty list.
            if (columns!=null)
            {
                foreach (var x in columns)
                {
                    RuleTableColumn columnBE = new RuleTableColumn();
                    columnBE.Index = x.Order;
                    columnBE.Width = x.Width;
                    columnsCollection.Add(columnBE);
                }
            }

            return columnsCollection;
        }
        #endregion


    }
}
