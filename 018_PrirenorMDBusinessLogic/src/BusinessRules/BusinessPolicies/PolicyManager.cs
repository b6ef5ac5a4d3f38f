/*
 * Serves business policies and their vocabularies. Reads go through the metadata adapter and the
 * injected mappers turn the entities into value objects; writes turn value objects back into
 * entities and store them through the same adapter. Most list reads first collect children by
 * parent id and catalog type, then fetch each child again by id before mapping it. Vocabulary
 * lookups climb the application, workflow class and workflow hierarchy, resolved through
 * DataContext, the metadata manager or direct SQL, and then append a global vocabulary that is
 * created under the current workspace when it cannot be found. Add and update methods put an item
 * under a parent precondition when one is given, and otherwise under the policy version.
 */
namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies
{
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.DataServices;
    using Prirenor.Injection.Attributes;
    using Prirenor.Metadata.BusinessRules.Policies;
    using Prirenor.Metadata.BusinessRules.Vocabularies;
    using Prirenor.Metadata.Cache;
    using Prirenor.Metadata.Catalog.Adapter.Facade;
    using Prirenor.Metadata.Interfaces;
    using Prirenor.Metadata.Process.Catalog;
    using Prirenor.Metadata.Workspace;
    using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers;
    using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
    using Policy = Metadata.BusinessRules.Policies.Policy;
    using EDataType = Prirenor.DA.Defs.EDataType;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The attribute names this class as the default implementation of its interface with a
    /// lifetime-scoped instance, so one manager and its mappers are shared by every resolution
    /// within one scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class PolicyManager : IPolicyManager
    {
        /// <summary>
        /// Fixed identifier with two roles. It is the parent id used when no application, class or
        /// workflow is given. It is also the id and parent id that AddVocabulary uses to find or
        /// create the global vocabulary.
        /// </summary>
        private static readonly Guid globalVocabularyGuid = new Guid("2D7FE4CB-698F-43AD-8868-077A71F68A84");
        private IPolicyMapper _policyMapper;
        private IPreconditionMapper _preconditionMapper;
        private IPolicyRuleMapper _policyRuleMapper;
        private IDecisionTableMapper _decisionTableMapper;
        private IRuleTableMapper _ruleTableMapper;
        private IVocabularyContextMapper _vocabularyContextMapper;
        private IVocabularyDefinitionMapper _vocabularyDefinitionMapper;
        private IDefinitionMapper _definitionMapper;
        private IPolicyVersionMapper _policyVersionMapper;
        private IMetadataAdapterService _metadataAdapter;
        private IERResolver _erResolver;
        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Every collaborator is supplied by injection and stored as given. None is checked for
        /// null here, so a missing dependency surfaces only when a method first uses it.
        /// </summary>
        public PolicyManager(
            IPolicyMapper policyMapper,
            IPreconditionMapper preconditionMapper,
            IPolicyRuleMapper policyRuleMapper,
            IDecisionTableMapper decisionTableMapper,
            IRuleTableMapper ruleTableMapper,
            IVocabularyContextMapper vocabularyContextMapper,
            IVocabularyDefinitionMapper vocabularyDefinitionMapper,
            IDefinitionMapper definitionMapper,
            IPolicyVersionMapper policyVersionMapper,
            IMetadataAdapterService metadataAdapter,
            IERResolver erResolver,
            IMetadataManager metadataManager,
            ICacheManager cacheManager)
        {
            _policyMapper = policyMapper;
            _preconditionMapper = preconditionMapper;
            _policyRuleMapper = policyRuleMapper;
            _decisionTableMapper = decisionTableMapper;
            _ruleTableMapper = ruleTableMapper;
            _vocabularyContextMapper = vocabularyContextMapper;
            _vocabularyDefinitionMapper = vocabularyDefinitionMapper;
            _definitionMapper = definitionMapper;
            _policyVersionMapper = policyVersionMapper;
            _metadataAdapter = metadataAdapter;
            _erResolver = erResolver;
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
        }

        /// <summary>
        /// Loads the Policies.
        /// </summary>
        /// <param name="guidPolicy">The identifier policy.</param>
        /// <returns><see cref="PolicyVO"/>Policy requested</returns>
        public PolicyVO LoadPolicy(Guid guidPolicy)
        {
            // The as cast yields null when the returned object is not a Policy, and that null is
            // handed to the mapper unchanged. LoadPolicyByName is the only loader that checks for
            // this case.
            var policyEntity = _metadataAdapter.GetById(guidPolicy) as Policy;

            var policyVO = _policyMapper.GetPolicyVO(policyEntity);

            return policyVO;
        }

        /// <summary>
        /// Select policy by name and parent ID
        /// </summary>
        /// <param name="policyName">Policy name</param>
        /// <param name="parentId">Parent Id</param>
        /// <returns>Policy Value object</returns>
        public PolicyVO LoadPolicyByName(string policyName, Guid parentId)
        {
            // The name is looked up only among children of parentId, so the same policy name can
            // exist under different parents.
            var policyEntity = _metadataAdapter.GetByName(Prirenor.Catalog.Objects.Policy, policyName, parentId) as Policy;

            // A missing policy raises the policies business exception with error e119 and the name
            // that was asked for, instead of passing null to the mapper.
            if (policyEntity == null)
            {
                throw new BusinessPolicyDoesNotExistException(PoliciesBaseApplicationException.ENumberError.e119, policyName);
            }

            var policyVO = _policyMapper.GetPolicyVO(policyEntity);

            return policyVO;
        }

        /// <summary>
        /// Loads the policy version.
        /// </summary>
        /// <param name="guidPolicyVersion">The identifier policy version.</param>
        /// <returns><see cref="PolicyVersionVO"/>PolicyVersionVO requested</returns>
        public PolicyVersionVO LoadPolicyVersion(Guid guidPolicyVersion)
        {
            // Same load-and-map pattern as LoadPolicy: fetch by id, cast with as, map. No null
            // check is made here.
            var policyVersionEntity = _metadataAdapter.GetById(guidPolicyVersion) as PolicyVersion;

            var policyVersion = _policyVersionMapper.GetPolicyVersionVO(policyVersionEntity);

            return policyVersion;
        }

        /// <summary>
        /// Loads the precondition.
        /// </summary>
        /// <param name="guidPrecondition">The identifier precondition.</param>
        /// <returns><see cref="PreconditionVO"/> Precondition</returns>
        public PreconditionVO LoadPrecondition(Guid guidPrecondition)
        {
            // Fetches the precondition by id and maps it with the precondition mapper. A
            // non-Precondition result reaches the mapper as null.
            var preconditionEntity = _metadataAdapter.GetById(guidPrecondition) as Precondition;

            var preconditionVO = _preconditionMapper.GetPreconditionVO(preconditionEntity);

            return preconditionVO;
        }

        /// <summary>
        /// Loads the policy rule.
        /// </summary>
        /// <param name="guidPolicyRule">The identifier policyRule.</param>
        /// <returns><see cref="PolicyRuleVO"/>Policy Rule requested</returns>
        public PolicyRuleVO LoadPolicyRule(Guid guidPolicyRule)
        {
            var policyRuleEntity = _metadataAdapter.GetById(guidPolicyRule) as PolicyRule;

            var policyRuleVO = _policyRuleMapper.GetPolicyRuleVO(policyRuleEntity);

            return policyRuleVO;
        }

        /// <summary>
        /// Loads the decisionTable.
        /// </summary>
        /// <param name="guidDecisionTable">The identifier decision table.</param>
        /// <returns><see cref="DecisionTableVO"/> DecisionTable requested</returns>
        public DecisionTableVO LoadDecisionTable(Guid guidDecisionTable)
        {
            var decisionTableEntity = _metadataAdapter.GetById(guidDecisionTable) as DecisionTable;

            var decisionTableVO = _decisionTableMapper.GetDecisionTableVO(decisionTableEntity);

            return decisionTableVO;
        }

        /// <summary>
        /// Loads the rule table.
        /// </summary>
        /// <param name="guidRuleTable">The unique identifier rule table.</param>
        /// <returns><see cref="PolicyRuleTableVO"/>RuleTable requested</returns>
        public PolicyRuleTableVO LoadPolicyRuleTable(Guid guidRuleTable)
        {
            var ruleTableEntity = _metadataAdapter.GetById(guidRuleTable) as RuleTable;

            var policyRuleVO = _ruleTableMapper.GetPolicyRuleTableVO(ruleTableEntity);

            return policyRuleVO;
        }

        /// <summary>
        /// Loads the vocabulary definition.
        /// </summary>
        /// <param name="guidDefinition">The identifier definition.</param>
        /// <returns><see cref="VocabularyDefinition"/> Vocabulary definition requested/></returns>
        public VocabularyDefinition LoadVocabularyDefinition(Guid guidDefinition)
        {
            // Definitions are stored as DefinitionJson objects, and the vocabulary definition
            // mapper turns them into VocabularyDefinition values.
            var definition = _metadataAdapter.GetById(guidDefinition) as DefinitionJson;

            var definitionVO = _vocabularyDefinitionMapper.GetDefinitionVO(definition);

            return definitionVO;
        }

        /// <inheritdoc cref="IPolicyManager"/>
        public VocabularyDefinition LoadVocabularyDefinitionByName(string definitionName, Guid? idParent = null)
        {
            // idParent defaults to null, and the adapter receives it as it is, so the search scope
            // without a parent depends on the adapter.
            var definition = _metadataAdapter.GetByName(Prirenor.Catalog.Objects.Definition, definitionName, idParent) as DefinitionJson;

            var definitionVO = _vocabularyDefinitionMapper.GetDefinitionVO(definition);

            return definitionVO;
        }

        /// <summary>
        /// Loads the vocabulary context.
        /// </summary>
        /// <param name="guidVocabularyContext">The identifier vocabulary context.</param>
        /// <returns><see cref="VocabularyContext"/>VocabularyContext requested</returns>
        public VocabularyContext LoadVocabularyContext(Guid guidVocabularyContext)
        {
            // Vocabulary contexts are stored as ContextVocabularyJson and are mapped to
            // VocabularyContext values.
            var context = _metadataAdapter.GetById(guidVocabularyContext) as ContextVocabularyJson;

            var contextVO = _vocabularyContextMapper.GetContextVO(context);

            return contextVO;
        }

        /// <summary>
        /// Loads the Policy Documentation.
        /// </summary>
        /// <param name="guidPolicyDocumentation">The identifier Policy Documentation.</param>
        /// <returns><see cref="PolicyDocumentationVO"/>Policy Documentation requested</returns>
        public PolicyDocumentationVO LoadPolicyDocumentation(Guid guidPolicyDocumentation)
        {
            var policyDocumentationEntity = _metadataAdapter.GetById(guidPolicyDocumentation) as PolicyDocumentation;
            // The documentation mapper is created for each call rather than injected, so it
            // carries no state between calls.
            var policyDocumentationMapper = new PolicyDocumentationMapper();

            var policyDocumentationVO = policyDocumentationMapper.GetPolicyDocumentationVO(policyDocumentationEntity);

            return policyDocumentationVO;
        }

        /// <summary>
        /// Loads the preconditions from parent.
        /// </summary>
        /// <param name="guidParentVersion">The parent version identifier.</param>
        /// <returns><see cref="List{Precondition}"/> Precondition list selected</returns>
        public List<Precondition> LoadPreconditionByParent(Guid guidParentVersion)
        {
            // Returns the raw catalog entities without mapping them. Cast throws
            // InvalidCastException if the adapter returns any item that is not a Precondition.
            // Only direct children of the given parent are listed.
            var preconditionList = _metadataAdapter.GetByParentId(guidParentVersion, Prirenor.Catalog.Objects.Precondition).Cast<Precondition>().ToList();

            return preconditionList;
        }

        /// <summary>
        /// Loads the policy rules by parent.
        /// </summary>
        /// <param name="guidParentVersion">The parent version identifier.</param>
        /// <returns><see cref="List{PolicyRule}"/> PolicyRule list selected</returns>
        public List<PolicyRule> LoadPolicyRulesByParent(Guid guidParentVersion)
        {
            // Same pattern for policy rules: direct children of the version, unmapped, with every
            // item required to be a PolicyRule.
            var policyRuleList = _metadataAdapter.GetByParentId(guidParentVersion, Prirenor.Catalog.Objects.PolicyRule).Cast<PolicyRule>().ToList();

            return policyRuleList;
        }

        /// <summary>
        /// Loads the decision tables by parent.
        /// </summary>
        /// <param name="guidParentVersion">The parent version identifier.</param>
        /// <returns><see cref="List{DecisionTable}"/> DecisionTable list selected</returns>
        public List<DecisionTable> LoadDecisionTablesByParent(Guid guidParentVersion)
        {
            // Same pattern for decision tables under the given parent version.
            var decisionTableList = _metadataAdapter.GetByParentId(guidParentVersion, Prirenor.Catalog.Objects.DecisionTable).Cast<DecisionTable>().ToList();

            return decisionTableList;
        }

        /// <summary>
        /// Loads the policy rule tables by parent.
        /// </summary>
        /// <param name="guidParentVersion">The parent version identifier.</param>
        /// <returns><see cref="List{RuleTable}"/> RuleTable list selected</returns>
        public List<RuleTable> LoadPolicyRuleTablesByParent(Guid guidParentVersion)
        {
            // Same pattern for rule tables under the given parent version.
            var ruleTableList = _metadataAdapter.GetByParentId(guidParentVersion, Prirenor.Catalog.Objects.RuleTable).Cast<RuleTable>().ToList();

            return ruleTableList;
        }

        /// <summary>
        /// Gets all poilicies.
        /// </summary>
        /// <returns> All policies in the app.</returns>
        public ArrayList GetAllPolicies()
        {
            // Builds one row for each policy version, not for each policy. A policy with three
            // versions gives three rows with the same name fields, and a policy with no versions
            // gives no row.
            var policies = _metadataAdapter.GetAll(Prirenor.Catalog.Objects.Policy).Cast<Policy>().ToList();
            var listPolicies = new ArrayList();

            foreach (var policy in policies)
            {
                // The loaded versions are assigned onto the policy entity itself before they are
                // read, so the entity returned by the adapter is modified.
                policy.Versions = _metadataAdapter.GetByParentId(policy.Id.Value, Prirenor.Catalog.Objects.PolicyVersion).Cast<PolicyVersion>().ToList();

                foreach (var policyVersion in policy.Versions)
                {
                    var objPolicy = new Hashtable();
                    // Each row is a Hashtable with the keys policyName, policyDisplayName,
                    // policyDescription and version. Callers read these exact key names.
                    objPolicy.Add("policyName", policy.CatalogName);
                    objPolicy.Add("policyDisplayName", policy.DisplayName);
                    objPolicy.Add("policyDescription", policy.Description);
                    // The version is formatted with the invariant culture, so the text does not
                    // change with the server's regional settings.
                    objPolicy.Add("version", policyVersion.Version.ToString(CultureInfo.InvariantCulture));

                    listPolicies.Add(objPolicy);
                }
            }

            return listPolicies;
        }

        /// <summary>
        /// Gets policies.
        /// </summary>
        /// <param name="idWfclass">The identifier workflow class.</param>
        /// <param name="idApplication">The identifier application.</param>
        /// <param name="idWorkflow">The identifier workflow.</param>
        /// <returns> 
        /// All policies in the context requested.
        /// </returns>
        public ArrayList GetPolicies(int idWfclass, int idApplication, int idWorkflow)
        {
            // Chooses one parent by priority: workflow, then workflow class, then application,
            // then the global identifier. For example, idWorkflow 0, idWfclass 7 and idApplication
            // 3 select class 7's Guid. Only strictly positive ids count as given.
            Guid guidParent;
            var isWorkflow = false;
            if (idWorkflow > 0)
            {
                // Integer ids are turned into the object Guids used by the catalog through
                // DataContext.Processes.
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Workflow>(idWorkflow).Guid;
                isWorkflow = true;
            }
            else if (idWfclass > 0)
            {
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.WorkflowClass>(idWfclass).Guid;
            }
            else if (idApplication > 0)
            {
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Application>(idApplication).Guid;
            }
            else
            {
                guidParent = globalVocabularyGuid;
            }

            // Hands off to the private GetPolicies, which lists, sorts and maps the policies found
            // under the chosen parent.
            return GetPolicies(guidParent, isWorkflow);
        }

        /// <summary>
        /// Gets policies.
        /// </summary>
        /// <param name="idWfclass">The idwfclass.</param>
        /// <param name="idApplication">The idApplication.</param>
        /// <param name="idWorkflow">The idWorkflow.</param>
        /// <returns>The policies associated.</returns>
        public ArrayList GetPolicies(Guid? idWfclass, Guid? idApplication, Guid? idWorkflow)
        {
            // Works like the integer overload but takes Guids directly, with no DataContext
            // lookup. Both null and Guid.Empty count as not given, so the same priority applies:
            // workflow, class, application, then global.
            Guid? guidSelectedParent = null;
            bool isWorkflow = false;

            if (idWorkflow.HasValue && idWorkflow.Value != Guid.Empty)
            {
                guidSelectedParent = idWorkflow.Value;
                isWorkflow = true;
            }
            else if (idWfclass.HasValue && idWfclass.Value != Guid.Empty)
            {
                guidSelectedParent = idWfclass.Value;
            }
            else if (idApplication.HasValue && idApplication.Value != Guid.Empty)
            {
                guidSelectedParent = idApplication.Value;
            }
            else
            {
                guidSelectedParent = globalVocabularyGuid;
            }

            return GetPolicies(guidSelectedParent, isWorkflow);
        }

        /// <summary>
        /// Gets the policies.
        /// </summary>
        /// <param name="guidParent">The parent identifier.</param>
        /// <param name="isWorkflow">Whether the parent is a workflow.</param>
        /// <returns>The policies associated.</returns>
        private ArrayList GetPolicies(Guid? guidParent, bool isWorkflow)
        {
            // Both public overloads always set a parent value before calling here. The list only
            // gives the children; each policy is then fetched again by id so the full object is
            // mapped.
            var policyList = _metadataAdapter.GetByParentId(guidParent.Value, Prirenor.Catalog.Objects.Policy).Cast<Policy>().ToList();
            var resultingList = new List<Policy>();

            foreach (var policy in policyList)
            {
                resultingList.Add(_metadataAdapter.GetById(policy.Id.Value) as Policy);
            }

            // Sorts by DisplayName using string.CompareTo, which compares by the current culture.
            // The order can therefore differ between cultures.
            resultingList.Sort(delegate(Policy i1, Policy i2) { return i1.DisplayName.CompareTo(i2.DisplayName); });

            var list2 = new ArrayList();
            foreach (var row in resultingList)
            {
                // Each sorted policy is mapped to a PolicyVO, so the returned ArrayList holds
                // PolicyVO items in display-name order.
                var policyVO = _policyMapper.GetPolicyVO(row);
                list2.Add(policyVO);
            }

            return list2;
        }

        /// <summary>
        /// Gets the versions from a policy Id.
        /// </summary>
        /// <param name="guidPolicy">The identifier policy.</param>
        /// <returns>List of versions.</returns>
        public ArrayList GetPolicyVersions(Guid guidPolicy)
        {
            // Lists the versions directly under the policy, fetches each again by id, and maps it.
            // Versions keep the order in which the adapter returns them.
            var versionsList = _metadataAdapter.GetByParentId(guidPolicy, Prirenor.Catalog.Objects.PolicyVersion).Cast<PolicyVersion>().ToList();
            var alVersions = new ArrayList();

            foreach (var version in versionsList)
            {
                alVersions.Add(_policyVersionMapper.GetPolicyVersionVO(_metadataAdapter.GetById(version.Id.Value) as PolicyVersion));
            }

            return alVersions;
        }

        /// <summary>
        /// Gets the policy rules by parent precondition.
        /// </summary>
        /// <param name="guidPolicyVersion">The identifier policy version.</param>
        /// <param name="guidPrecondition">The identifier precondition.</param>
        /// <returns>
        /// The policy Rules from a parent.
        /// </returns>
        public ArrayList GetPolicyRules(Guid guidPolicyVersion, Guid guidPrecondition)
        {
            List<PolicyRule> policyRuleList;

            // Guid.Empty for the precondition means the top-level rules held directly by the
            // version. Any other value selects only the rules directly under that precondition,
            // with no recursion into nested preconditions.
            if (guidPrecondition != Guid.Empty)
            {
                policyRuleList = _metadataAdapter.GetByParentId(guidPrecondition, Prirenor.Catalog.Objects.PolicyRule).Cast<PolicyRule>().ToList();
            }
            else
            {
                policyRuleList = _metadataAdapter.GetByParentId(guidPolicyVersion, Prirenor.Catalog.Objects.PolicyRule).Cast<PolicyRule>().ToList();
            }

            var alPolicyRule = new ArrayList();

            foreach (var policyRule in policyRuleList)
            {
                // Each listed rule is loaded again by id so the mapper receives the full entity
                // rather than the list item.
                alPolicyRule.Add(_policyRuleMapper.GetPolicyRuleVO(_metadataAdapter.GetById(policyRule.Id.Value) as PolicyRule));
            }

            return alPolicyRule;
        }

        /// <summary>
        /// Gets the decision tables.
        /// </summary>
        /// <param name="guidPolicyVersion">The identifier policy version.</param>
        /// <param name="guidPrecondition">The identifier precondition.</param>
        /// <returns>The policy DecisionTables from a parent.</returns>
        public ArrayList GetDecisionTables(Guid guidPolicyVersion, Guid guidPrecondition)
        {
            List<DecisionTable> decisionTableList;

            // Uses the same parent choice as GetPolicyRules: a non-empty precondition wins over
            // the policy version.
            if (guidPrecondition != Guid.Empty)
            {
                decisionTableList = _metadataAdapter.GetByParentId(guidPrecondition, Prirenor.Catalog.Objects.DecisionTable).Cast<DecisionTable>().ToList();
            }
            else
            {
                decisionTableList = _metadataAdapter.GetByParentId(guidPolicyVersion, Prirenor.Catalog.Objects.DecisionTable).Cast<DecisionTable>().ToList();
            }

            var alDecisionTable = new ArrayList();

            foreach (var decisionTable in decisionTableList)
            {
                alDecisionTable.Add(_decisionTableMapper.GetDecisionTableVO(_metadataAdapter.GetById(decisionTable.Id.Value) as DecisionTable));
            }

            return alDecisionTable;
        }

        /// <summary>
        /// Gets the policy rule tables.
        /// </summary>
        /// <param name="guidPolicyVersion">The identifier policy version.</param>
        /// <param name="guidPrecondition">The identifier precondition.</param>
        /// <returns>The policy RuleTables from a parent.</returns>
        public ArrayList GetPolicyRuleTables(Guid guidPolicyVersion, Guid guidPrecondition)
        {
            List<RuleTable> ruleTableList;

            // Uses the same parent choice for rule tables. Each table is fetched again by id
            // before mapping.
            if (guidPrecondition != Guid.Empty)
            {
                ruleTableList = _metadataAdapter.GetByParentId(guidPrecondition, Prirenor.Catalog.Objects.RuleTable).Cast<RuleTable>().ToList();
            }
            else
            {
                ruleTableList = _metadataAdapter.GetByParentId(guidPolicyVersion, Prirenor.Catalog.Objects.RuleTable).Cast<RuleTable>().ToList();
            }

            var alRuleTable = new ArrayList();

            foreach (var ruleTable in ruleTableList)
            {
                alRuleTable.Add(_ruleTableMapper.GetPolicyRuleTableVO(_metadataAdapter.GetById(ruleTable.Id.Value) as RuleTable));
            }

            return alRuleTable;
        }

        /// <summary>
        /// Gets the preconditions.
        /// </summary>
        /// <param name="guidPolicyVersion">The identifier policy version.</param>
        /// <param name="guidParentPrecondition">The identifier parent precondition.</param>
        /// <returns>The policy preconditions associated.</returns>
        public ArrayList GetPreconditions(Guid guidPolicyVersion, Guid guidParentPrecondition)
        {
            List<Precondition> preconditionList;
            // guidParentPrecondition selects the preconditions nested under another precondition.
            // Guid.Empty gives the top-level preconditions of the version.
            if (guidParentPrecondition != Guid.Empty)
            {
                preconditionList = _metadataAdapter.GetByParentId(guidParentPrecondition, Prirenor.Catalog.Objects.Precondition).Cast<Precondition>().ToList();
            }
            else
            {
                preconditionList = _metadataAdapter.GetByParentId(guidPolicyVersion, Prirenor.Catalog.Objects.Precondition).Cast<Precondition>().ToList();
            }

            var alPrec = new ArrayList();

            foreach (var precondition in preconditionList)
            {
                alPrec.Add(_preconditionMapper.GetPreconditionVO(_metadataAdapter.GetById(precondition.Id.Value) as Precondition));
            }

            return alPrec;
        }

        /// <summary>
        /// Gets the vocabularies.
        /// </summary>
        /// <param name="guidPolicy">The identifier policy.</param>
        /// <returns>List of vocabularies</returns>
        public ArrayList GetVocabulariesForPolicy(Guid guidPolicy)
        {
            // The policy's parent may be an application, a workflow class or a workflow. The query
            // below finds the chain above it, and the method returns vocabulary ids from that
            // chain plus the global vocabulary.
            var objPolicy = _metadataAdapter.GetById(guidPolicy) as Policy;
            var guidParent = objPolicy.ParentId.Value;

            var vocabularyList = new List<VocabularyJson>();

            Guid guidWorkflow;
            Guid guidWfClass;
            Guid guidApplication;

            // Get parents
            using (IDataProvider dataProviderUtil = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // The WHERE clause matches the parent in any of the three columns. An application
                // or class parent can therefore yield one row for each workflow beneath it, and
                // only the first row is read. For example, class C in application A with workflows
                // W1 and W2 gives rows (W1,C,A) and (W2,C,A).
                string sqlProcess = @"SELECT WORKFLOW.guidWorkflow, WFCLASS.guidWfClass, APPLICATION.guidApplication
                                    FROM APPLICATION
                                    LEFT JOIN CATEGORY ON CATEGORY.idApplication = APPLICATION.idApplication
                                    LEFT JOIN WFCLASS ON WFCLASS.idCategory = CATEGORY.idCategory
                                    LEFT JOIN WORKFLOW ON WORKFLOW.idWFClass = WFCLASS.idWfClass
                                    WHERE APPLICATION.guidApplication = @guidObject OR WFCLASS.guidWfClass = @guidObject OR WORKFLOW.guidWorkflow = @guidObject";

                // The same parameter is compared with the application, class and workflow Guid
                // columns.
                dataProviderUtil.AddParameter("@guidObject", EDataType.Guid, 0, guidParent);

                using (var ds = new DataSet())
                {
                    // Expects at least one matching row. With no row, indexing Rows[0] throws
                    // before any vocabulary is collected.
                    var drProcess = dataProviderUtil.RunQuery(sqlProcess, "Vocabulary", false, ds).Tables[0].Rows[0];

                    // The left joins return DBNull when an application has no category, class or
                    // workflow. Those columns become Guid.Empty, and the checks below treat
                    // Guid.Empty as "no level".
                    guidWorkflow = drProcess["guidWorkflow"] == DBNull.Value ? Guid.Empty : new Guid(drProcess["guidWorkflow"].ToString());
                    guidWfClass = drProcess["guidWfClass"] == DBNull.Value ? Guid.Empty : new Guid(drProcess["guidWfClass"].ToString());
                    guidApplication = drProcess["guidApplication"] == DBNull.Value ? Guid.Empty : new Guid(drProcess["guidApplication"].ToString());

                    // Verify which is the parent
                    if (guidParent == guidApplication)
                    {
                        guidWorkflow = Guid.Empty;
                        guidWfClass = Guid.Empty;
                    }
                    else if (guidParent == guidWfClass)
                    {
                        guidWorkflow = Guid.Empty;
                    }
                    else if (guidParent == guidWorkflow)
                    {
                        // A process parent keeps its class and application, so the process, class,
                        // application and global vocabularies are collected.
                    }
                }
            }

            // Get vocabularies
            if (guidWorkflow != Guid.Empty)
            {
                // Vocabularies are collected from the most specific level to the least: workflow,
                // class, application, then global.
                vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidWorkflow, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());
            }

            if (guidWfClass != Guid.Empty)
            {
                vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidWfClass, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());
            }

            // Application vocabularies are requested without an emptiness check, because every
            // matched row is expected to carry an application.
            vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidApplication, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());

            // Getting the global vocabulary can create and store it as a side effect. See
            // AddVocabulary.
            vocabularyList.Add(GetGlobalVocabulary());

            var alId = new ArrayList();
            foreach (var vocabulary in vocabularyList)
            {
                // Only ids are returned, boxed as Guid values. Callers such as
                // GetVocabularyDefinitions read the list back as Guid elements.
                alId.Add(vocabulary.Id.Value);
            }

            return alId;
        }

        /// <summary>
        /// Get global vocabulary
        /// </summary>
        /// <returns></returns>
        public ArrayList GetGlobalVocabularyGuid()
        {
            // Returns a one-element list with the global vocabulary's id, creating the vocabulary
            // first if it does not exist.
            var vocabularyGlobal = new ArrayList
                {
                    GetGlobalVocabulary().Id
                };
            return vocabularyGlobal;
        }

        /// <summary>
        /// Gets the identifier vocabulary for workflow.
        /// </summary>
        /// <param name="guidWorkflow">The identifier workflow.</param>
        /// <returns>The indentifier for the Vocabulary</returns>
        public Guid GetIdVocabularyForWorkflow(Guid guidWorkflow)
        {
            // Get-or-create. The first vocabulary under the workflow is reused, in the order the
            // adapter returns them, and a new one is added only when none exists.
            var vocabularyList = _metadataAdapter.GetByParentId(guidWorkflow, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList();

            if (vocabularyList.Count > 0)
            {
                return vocabularyList[0].Id.Value;
            }

            // Create vocabulary
            var guidVocabulary = Guid.NewGuid();
            // New vocabularies are named "Vocabulary_" followed by their Guid. DeployOnParent is
            // true because the parent here is a workflow.
            var voc = new VocabularyJson { Id = guidVocabulary, CatalogName = "Vocabulary_" + guidVocabulary, ParentId = guidWorkflow, DeployOnParent = true };

            _metadataAdapter.Add(voc, Prirenor.Catalog.Objects.Vocabulary);

            return guidVocabulary;
        }

        /// <summary>
        /// Gets the identifier vocabulary for policy.
        /// </summary>
        /// <param name="guidPolicy">The identifier policy.</param>
        /// <returns>The indentifier for the Vocabulary</returns>
        public Guid GetIdVocabularyForPolicy(Guid guidPolicy)
        {
            // Works like GetIdVocabularyForWorkflow but takes the policy's parent. DeployOnParent
            // is set only when that parent is a Process catalog object, so a vocabulary created
            // under an application gets false.
            var objPolicy = _metadataAdapter.GetById(guidPolicy) as Policy;
            var guidParent = objPolicy.ParentId.Value;
            var isParentWorkflow = IsPolicyParentWorkflow(guidParent);
            // Only the policy's own parent is searched. Vocabularies further up the hierarchy are
            // not considered here.
            var vocabularyList = _metadataAdapter.GetByParentId(guidParent, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList();

            if (vocabularyList.Count > 0)
            {
                return vocabularyList[0].Id.Value;
            }

            // Create vocabulary
            var guidVocabulary = Guid.NewGuid();
            var vocabulary = new VocabularyJson { Id = guidVocabulary, CatalogName = "Vocabulary_" + guidVocabulary, ParentId = guidParent, DeployOnParent = isParentWorkflow };
            _metadataAdapter.Add(vocabulary, Prirenor.Catalog.Objects.Vocabulary);

            return guidVocabulary;
        }

        private bool IsPolicyParentWorkflow(Guid objectId)
        {
            var isParentWorkflow = false;
            // Reads the catalog type of the object. Only the Process type counts as a workflow
            // parent; every other type gives false.
            var objectType = _metadataAdapter.LoadCatalogObject(objectId).Type;

            if (objectType == Prirenor.Catalog.Objects.Process)
            {
                isParentWorkflow = true;
            }

            return isParentWorkflow;
        }

        /// <summary>
        /// Gets the vocabularies for workflow.
        /// </summary>
        /// <param name="guidWorkflow">The identifier workflow.</param>
        /// <returns>The list of Vocabularies</returns>
        public ArrayList GetVocabulariesForWorkflow(Guid guidWorkflow)
        {
            // Inner joins mean a row exists only when the workflow is linked to a class, a
            // category and an application. Unlike GetVocabulariesForPolicy, the ids come back in
            // the order application, class, workflow, then global.
            List<VocabularyJson> vocabularyList = null;
            using (IDataProvider dataProviderUtil = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                var query = string.Empty;

                // Get WFClass and Application
                query = @"SELECT WFCLASS.guidWfClass, APPLICATION.guidApplication FROM WORKFLOW
                            INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass
                            INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory
                            INNER JOIN APPLICATION ON CATEGORY.idApplication = APPLICATION.idApplication
                            WHERE WORKFLOW.guidWorkflow = @guidWorkflow";

                // The workflow Guid is passed as a parameter rather than placed in the SQL text.
                dataProviderUtil.AddParameter("@guidWorkflow", EDataType.Guid, 16, guidWorkflow);

                Guid guidWorkflowClass;
                Guid guidApplication;

                using (var ds = new DataSet())
                {
                    var drParentsId = dataProviderUtil.RunQuery(query, "Vocabulary", false, ds).Tables[0].Rows[0];
                    // The Guid columns are read as text and parsed. A NULL column would give an
                    // empty string, which the Guid constructor rejects with a FormatException.
                    guidWorkflowClass = new Guid(drParentsId["guidWfClass"].ToString());
                    guidApplication = new Guid(drParentsId["guidApplication"].ToString());
                }

                // Get vocabulary
                vocabularyList = new List<VocabularyJson>();
                vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidApplication, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());
                vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidWorkflowClass, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());
                vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidWorkflow, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());

                // Add global
                vocabularyList.Add(GetGlobalVocabulary());
            }

            var alId = new ArrayList();
            foreach (var vocabulary in vocabularyList)
            {
                alId.Add(vocabulary.Id.Value);
            }

            return alId;
        }

        /// <summary>
        /// Gets the vocabularies for wf class.
        /// </summary>
        /// <param name="guidWfClass">The identifier wf class.</param>
        /// <returns>The list of vocabulary</returns>
        public ArrayList GetVocabulariesForWfClass(Guid guidWfClass)
        {
            using (CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // The class's parent in the metadata catalog is used as its application, so no SQL
                // query is needed here.
                var guidParent = _metadataManager.GetById<ProcessClassCatalog>(guidWfClass).ParentId;

                var vocabularyList = new List<VocabularyJson>();
                // The ids come back in the order application, class, then global.
                vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidParent.Value, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());
                vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidWfClass, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());
                vocabularyList.Add(GetGlobalVocabulary());

                var alId = new ArrayList();
                foreach (var vocabulary in vocabularyList)
                {
                    alId.Add(vocabulary.Id.Value);
                }

                return alId;
            }
        }

        /// <summary>
        /// Gets the vocabularies for application.
        /// </summary>
        /// <param name="guidApplication">The identifier application.</param>
        /// <returns>The list of Vocabularies</returns>
        public ArrayList GetVocabulariesForApplication(Guid guidApplication)
        {
            var vocabularyList = new List<VocabularyJson>();
            // An application has no level above it, so only its own vocabularies and the global
            // one are returned, in that order.
            vocabularyList.AddRange(_metadataAdapter.GetByParentId(guidApplication, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());
            vocabularyList.Add(GetGlobalVocabulary());

            var alId = new ArrayList();
            foreach (var vocabulary in vocabularyList)
            {
                alId.Add(vocabulary.Id.Value);
            }

            return alId;
        }

        /// <summary>
        /// Gets the vocabulary definitions.
        /// </summary>
        /// <param name="alVocabularies">The al vocabularies.</param>
        /// <returns>The list of vocabulary associated.</returns>
        public ArrayList GetVocabularyDefinitions(ArrayList alVocabularies)
        {
            // With no context, definitions are gathered from every vocabulary in the list.
            return GetVocabularyDefinitions(alVocabularies, null, false);
        }

        /// <summary>
        /// Gets the vocabulary definitions.
        /// </summary>
        /// <param name="alVocabularies">The al vocabularies.</param>
        /// <param name="guidContext">The identifier context.</param>
        /// <param name="isCatalog3">The isCatalog3.</param>
        /// <returns>The list of vocabulary associated.</returns>
        public ArrayList GetVocabularyDefinitions(ArrayList alVocabularies, Guid? guidContext, bool isCatalog3 = false)
        {
            // A null or empty vocabulary list returns an empty result before guidContext is
            // considered. For example, an empty list with a valid context still returns nothing.
            if (alVocabularies == null || alVocabularies.Count == 0)
            {
                return new ArrayList();
            }

            List<DefinitionJson> definitionList = new List<DefinitionJson>();

            // When a context is given, only the definitions directly under that context are read
            // and the vocabulary list is ignored. isCatalog3 is passed to the adapter only on this
            // branch.
            if (guidContext != null)
            {
                definitionList = _metadataAdapter.GetByParentId(guidContext.Value, Prirenor.Catalog.Objects.Definition, isCatalog3: isCatalog3).Cast<DefinitionJson>().ToList();
            }
            else
            {
                // Each element is cast to Guid as the loop runs, so the list must hold Guid values
                // such as those returned by the GetVocabulariesFor methods. Any other element type
                // throws InvalidCastException.
                foreach (Guid guid in alVocabularies)
                {
                    definitionList.AddRange(_metadataAdapter.GetByParentId(guid, Prirenor.Catalog.Objects.Definition).Cast<DefinitionJson>().ToList());
                }
            }

            var alDefinitions = new ArrayList();
            foreach (var def in definitionList)
            {
                // Each definition is fetched again by id and mapped through the definition mapper,
                // which is not the vocabulary definition mapper used by LoadVocabularyDefinition.
                alDefinitions.Add(_definitionMapper.GetVocabularyDefinitionVO(_metadataAdapter.GetById(def.Id.Value) as DefinitionJson));
            }

            return alDefinitions;
        }

        /// <summary>
        /// Gets the definitions by vocabulary.
        /// </summary>
        /// <param name="vocabulary">The vocabulary.</param>
        /// <returns>The list of Definitions</returns>
        public ArrayList GetDefinitionsByVocabulary(Guid vocabulary)
        {
            // Reads only the definitions directly under the single vocabulary. Definitions inside
            // its contexts are not included.
            var definitionList = _metadataAdapter.GetByParentId(vocabulary, Prirenor.Catalog.Objects.Definition).Cast<DefinitionJson>().ToList();

            var alDefinitions = new ArrayList();
            foreach (var def in definitionList)
            {
                alDefinitions.Add(_definitionMapper.GetVocabularyDefinitionVO(_metadataAdapter.GetById(def.Id.Value) as DefinitionJson));
            }

            return alDefinitions;
        }

        /// <summary>
        /// Maps the listed contexts directly, without fetching each one again by id as the overload
        /// below does.
        /// </summary>
        public ArrayList GetVocabularyContexts(Guid guidVocabulary)
        {
            var contexts = _metadataAdapter.GetByParentId(guidVocabulary, Prirenor.Catalog.Objects.Context).Cast<ContextVocabularyJson>().ToList();

            var alConexts = new ArrayList();
            foreach (var context in contexts)
            {
                alConexts.Add(_vocabularyContextMapper.GetContextVO(context));
            }

            return alConexts;
        }

        /// <summary>
        /// A non-empty parent context wins and only its direct child contexts are returned.
        /// Otherwise the direct contexts of each vocabulary in the list are returned. When both are
        /// empty, the result is empty.
        /// </summary>
        public ArrayList GetVocabularyContexts(ArrayList alVocabularies, Guid guidParentVocabularyContext, bool isCatalog3 = false)
        {
            List<ContextVocabularyJson> contexts = new List<ContextVocabularyJson>();

            if (guidParentVocabularyContext != Guid.Empty)
            {
                contexts.AddRange(_metadataAdapter.GetByParentId(guidParentVocabularyContext, Prirenor.Catalog.Objects.Context, isCatalog3: isCatalog3).Cast<ContextVocabularyJson>().ToList());
            }
            else if (alVocabularies.Count > 0)
            {
                foreach (Guid guid in alVocabularies)
                {
                    contexts.AddRange(_metadataAdapter.GetByParentId(guid, Prirenor.Catalog.Objects.Context, isCatalog3: isCatalog3).Cast<ContextVocabularyJson>().ToList());
                }
            }

            var alConexts = new ArrayList();
            foreach (var context in contexts)
            {
                // Each context is fetched again by id before mapping. This differs from the
                // single-vocabulary overload above.
                alConexts.Add(_vocabularyContextMapper.GetContextVO(_metadataAdapter.GetById(context.Id.Value) as ContextVocabularyJson));
            }

            return alConexts;
        }

        /// <summary>
        /// Picks one parent with the same priority as GetPolicies: workflow, class, application.
        /// Without any positive id, only the global vocabulary is searched. When a parent is found,
        /// the global vocabulary is not added.
        /// </summary>
        public ArrayList GetConstantDefinitions(int idApplication, int idWfClass, int idWorkflow)
        {
            Guid? guidParent = null;

            // Take uppermost parent
            if (idWorkflow > 0)
            {
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Workflow>(idWorkflow).Guid;
            }
            else if (idWfClass > 0)
            {
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.WorkflowClass>(idWfClass).Guid;
            }
            else if (idApplication > 0)
            {
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Application>(idApplication).Guid;
            }

            // Get vocabularies
            List<VocabularyJson> vocabulariesList = new List<VocabularyJson>();
            if (guidParent != null)
            {
                // Only vocabularies directly under the chosen parent are used. Vocabularies of
                // higher levels in the hierarchy are not included.
                vocabulariesList.AddRange(_metadataAdapter.GetByParentId(guidParent.Value, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList());
            }
            else
            {
                vocabulariesList.Add(GetGlobalVocabulary());
            }

            // Vocabulary Definitions
            ArrayList returnedList = new ArrayList();
            var definitions = new List<DefinitionJson>();
            foreach (var vocabulary in vocabulariesList)
            {
                definitions.AddRange(_metadataAdapter.GetByParentId(vocabulary.Id.Value, Prirenor.Catalog.Objects.Definition).Cast<DefinitionJson>().ToList());

                // Get inherited definitions
                var childrenList = GetAllChildrenContext(vocabulary.Id.Value);
                foreach (var child in childrenList)
                {
                    definitions.AddRange(_metadataAdapter.GetByParentId(child.Id.Value, Prirenor.Catalog.Objects.Definition).Cast<DefinitionJson>().ToList());
                }
            }

            foreach (var definition in definitions)
            {
                // The definition type is known only after mapping, so every definition is fetched
                // and mapped before the filter keeps only the Constant ones.
                var definitionProcessed = _definitionMapper.GetVocabularyDefinitionVO(_metadataAdapter.GetById(definition.Id.Value) as DefinitionJson);

                if (definitionProcessed.DefinitionType == Prirenor.BusinessEntities.Rules.Policies.EDefinitionType.Constant)
                {
                    returnedList.Add(definitionProcessed);
                }
            }

            return returnedList;
        }

        /// <summary>
        /// Collects descendant contexts depth by depth. For a vocabulary V with contexts A and B,
        /// where A has A1, the result is [A, B, A1]. All direct children come first, followed by
        /// each child's own subtree.
        /// </summary>
        private List<ContextVocabularyJson> GetAllChildrenContext(Guid guidParent)
        {
            var childrenList = new List<ContextVocabularyJson>();
            var contexts = _metadataAdapter.GetByParentId(guidParent, Prirenor.Catalog.Objects.Context).Cast<ContextVocabularyJson>().ToList();
            childrenList.AddRange(contexts);

            foreach (var context in contexts)
            {
                childrenList.AddRange(GetAllChildrenContext(context.Id.Value));
            }

            return childrenList;
        }

        #region Create

        /// <summary>
        /// Adds the precondition.
        /// </summary>
        /// <param name="idPolicyVersion">The identifier policy version.</param>
        /// <param name="idParentPrecondition">The identifier parent precondition.</param>
        /// <param name="precondition">The precondition.</param>
        /// <returns> Id of the new Precondition</returns>
        public Guid AddPrecondition(Guid idPolicyVersion, Guid idParentPrecondition, PreconditionVO precondition)
        {
            // A new Guid is always assigned, replacing any id carried by the value object, and the
            // method returns that new id.
            var obj = _preconditionMapper.GetPreconditionBE(precondition);

            obj.Id = Guid.NewGuid();
            // A non-empty parent precondition nests the new item under it. Otherwise the item is
            // placed directly under the policy version. The same rule is used by every add and
            // update method for preconditions, rules, decision tables and rule tables.
            if (idParentPrecondition != Guid.Empty)
            {
                obj.ParentId = idParentPrecondition;
            }
            else
            {
                obj.ParentId = idPolicyVersion;
            }

            _metadataAdapter.Add(obj, Prirenor.Catalog.Objects.Precondition);

            return obj.Id.Value;
        }

        /// <summary>
        /// Adds the policy rule.
        /// </summary>
        /// <param name="idPolicyVersion">The identifier policy version.</param>
        /// <param name="idParentPrecondition">The identifier parent precondition.</param>
        /// <param name="policyRule">The policyRule.</param>
        /// <returns>Id of the new Rule</returns>
        public Guid AddPolicyRule(Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleVO policyRule)
        {
            // Uses the same pattern as AddPrecondition: a fresh id, then a parent chosen between
            // the precondition and the policy version.
            var obj = _policyRuleMapper.GetPolicyRuleBE(policyRule);

            obj.Id = Guid.NewGuid();
            if (idParentPrecondition != Guid.Empty)
            {
                obj.ParentId = idParentPrecondition;
            }
            else
            {
                obj.ParentId = idPolicyVersion;
            }

            _metadataAdapter.Add(obj, Prirenor.Catalog.Objects.PolicyRule);

            return obj.Id.Value;
        }

        /// <summary>
        /// Adds the decision table.
        /// </summary>
        /// <param name="idPolicyVersion">The identifier policy version.</param>
        /// <param name="idParentPrecondition">The identifier parent precondition.</param>
        /// <param name="decisionTable">The decision table.</param>
        /// <returns>Id of the new Decision Table</returns>
        public Guid AddDecisionTable(Guid idPolicyVersion, Guid idParentPrecondition, DecisionTableVO decisionTable)
        {
            // The decision table is mapped, given a new id, and placed under the chosen parent
            // before it is stored.
            var obj = _decisionTableMapper.GetDecisionTableBE(decisionTable);

            obj.Id = Guid.NewGuid();
            if (idParentPrecondition != Guid.Empty)
            {
                obj.ParentId = idParentPrecondition;
            }
            else
            {
                obj.ParentId = idPolicyVersion;
            }

            _metadataAdapter.Add(obj, Prirenor.Catalog.Objects.DecisionTable);

            return obj.Id.Value;
        }

        /// <summary>
        /// Adds the policy rule table.
        /// </summary>
        /// <param name="idPolicyVersion">The identifier policy version.</param>
        /// <param name="idParentPrecondition">The identifier parent precondition.</param>
        /// <param name="policyRuleTable">The policy rule table.</param>
        /// <returns>Id of the new Policy Rule Table</returns>
        public Guid AddPolicyRuleTable(Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleTableVO policyRuleTable)
        {
            // Rule tables follow the same create steps under the RuleTable catalog type.
            var obj = _ruleTableMapper.GetPolicyRuleTableBE(policyRuleTable);

            obj.Id = Guid.NewGuid();
            if (idParentPrecondition != Guid.Empty)
            {
                obj.ParentId = idParentPrecondition;
            }
            else
            {
                obj.ParentId = idPolicyVersion;
            }

            _metadataAdapter.Add(obj, Prirenor.Catalog.Objects.RuleTable);

            return obj.Id.Value;
        }

        /// <summary>
        /// Adds the policy documentation.
        /// </summary>
        /// <param name="policyDocumentation">The policy documentation.</param>
        /// <returns>Id of the new Policy Documentation</returns>
        public Guid AddPolicyDocumentation(PolicyDocumentationVO policyDocumentation)
        {
            // Unlike the other add methods, no new id is assigned here. The returned id is the one
            // the mapped entity already carries, and the parent likewise comes from the value
            // object.
            var policyDocumentationMapper = new PolicyDocumentationMapper();
            var obj = policyDocumentationMapper.GetPolicyDocumentationBE(policyDocumentation);

            _metadataAdapter.Add(obj, Prirenor.Catalog.Objects.PolicyDocumentation);

            return obj.Id.Value;
        }

        /// <summary>
        /// Adds the definition.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <returns>Id of the new Definition</returns>
        public Guid AddDefinition(VocabularyDefinition definition)
        {
            // The id and parent of the definition come from the mapper's output. Nothing is set
            // here before the entity is added.
            var obj = _definitionMapper.GetVocabularyDefinitionBE(definition);

            _metadataAdapter.Add(obj, Prirenor.Catalog.Objects.Definition);

            return obj.Id.Value;
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates the precondition.
        /// </summary>
        /// <param name="idPolicyVersion">The identifier policy version.</param>
        /// <param name="idParentPrecondition">The identifier parent precondition.</param>
        /// <param name="precondition">The precondition.</param>
        /// <returns>Id of the new Policy Version</returns>
        public Guid UpdatePrecondition(Guid idPolicyVersion, Guid idParentPrecondition, PreconditionVO precondition)
        {
            // The id is kept from the value object. The parent is assigned again by the same rule
            // used when adding, so the update can move the item between a precondition and the
            // version.
            var obj = _preconditionMapper.GetPreconditionBE(precondition);

            if (idParentPrecondition != Guid.Empty)
            {
                obj.ParentId = idParentPrecondition;
            }
            else
            {
                obj.ParentId = idPolicyVersion;
            }

            _metadataAdapter.Update(obj);

            // After saving, the owning policy version is resolved from the updated object's id
            // through UtilMapper, and that version's id is returned to the caller.
            var guidPolicyVersion = (Guid)UtilMapper.GetPolicyVersion(obj.Id.Value, _metadataAdapter).Id;

            return guidPolicyVersion;
        }

        /// <summary>
        /// Updates the policy rule.
        /// </summary>
        /// <param name="idPolicyVersion">The identifier policy version.</param>
        /// <param name="idParentPrecondition">The identifier parent precondition.</param>
        /// <param name="policyRule">The policy rule.</param>
        /// <returns>Id of the new Policy Version</returns>
        public Guid UpdatePolicyRule(Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleVO policyRule)
        {
            // Updates the rule in place and then returns the id of the policy version that owns
            // it, found through UtilMapper.
            var obj = _policyRuleMapper.GetPolicyRuleBE(policyRule);

            if (idParentPrecondition != Guid.Empty)
            {
                obj.ParentId = idParentPrecondition;
            }
            else
            {
                obj.ParentId = idPolicyVersion;
            }

            _metadataAdapter.Update(obj);

            var guidPolicyVersion = (Guid)UtilMapper.GetPolicyVersion(obj.Id.Value, _metadataAdapter).Id;

            return guidPolicyVersion;
        }

        /// <summary>
        /// Updates the decision table.
        /// </summary>
        /// <param name="idPolicyVersion">The identifier policy version.</param>
        /// <param name="idParentPrecondition">The identifier parent precondition.</param>
        /// <param name="decisionTable">The decision table.</param>
        /// <returns>Id of the new Policy Version</returns>
        public Guid UpdateDecisionTable(Guid idPolicyVersion, Guid idParentPrecondition, DecisionTableVO decisionTable)
        {
            // Same update flow for decision tables: map, set the parent, update, then resolve the
            // owning version.
            var obj = _decisionTableMapper.GetDecisionTableBE(decisionTable);

            if (idParentPrecondition != Guid.Empty)
            {
                obj.ParentId = idParentPrecondition;
            }
            else
            {
                obj.ParentId = idPolicyVersion;
            }

            _metadataAdapter.Update(obj);

            var guidPolicyVersion = (Guid)UtilMapper.GetPolicyVersion(obj.Id.Value, _metadataAdapter).Id;

            return guidPolicyVersion;
        }

        /// <summary>
        /// Updates the policy rule table.
        /// </summary>
        /// <param name="idPolicyVersion">The identifier policy version.</param>
        /// <param name="idParentPrecondition">The identifier parent precondition.</param>
        /// <param name="policyRuleTable">The policy rule table.</param>
        /// <returns>Id of the new Policy Version</returns>
        public Guid UpdatePolicyRuleTable(Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleTableVO policyRuleTable)
        {
            // Same update flow for rule tables.
            var obj = _ruleTableMapper.GetPolicyRuleTableBE(policyRuleTable);

            if (idParentPrecondition != Guid.Empty)
            {
                obj.ParentId = idParentPrecondition;
            }
            else
            {
                obj.ParentId = idPolicyVersion;
            }

            _metadataAdapter.Update(obj);

            var guidPolicyVersion = (Guid)UtilMapper.GetPolicyVersion(obj.Id.Value, _metadataAdapter).Id;

            return guidPolicyVersion;
        }

        /// <summary>
        /// Updates the definition.
        /// </summary>
        /// <param name="definition">The definition.</param>
        public void UpdateDefinition(VocabularyDefinition definition)
        {
            // The definition is saved with whatever parent and id the mapper produced. No version
            // lookup follows.
            var definitionBE = _definitionMapper.GetVocabularyDefinitionBE(definition);

            _metadataAdapter.Update(definitionBE);
        }

        /// <summary>
        /// Updates the policy documentation.
        /// </summary>
        /// <param name="policyDocumentation">The policy documentation.</param>
        public void UpdatePolicyDocumentation(PolicyDocumentationVO policyDocumentation)
        {
            var policyDocumentationMapper = new PolicyDocumentationMapper();
            // The documentation mapper is created for the call, as in the load and add methods.
            var obj = policyDocumentationMapper.GetPolicyDocumentationBE(policyDocumentation);

            _metadataAdapter.Update(obj);
        }

        #endregion

        /// <summary>
        /// Chooses the parent with the same priority as GetConstantDefinitions, but falls back to
        /// the global identifier. Returns the first vocabulary id found, or Guid.Empty when there
        /// is none. Unlike GetIdVocabularyForWorkflow, it never creates a vocabulary.
        /// </summary>
        public Guid GetVocabularyId(int idApplication, int idWfClass, int idWorkflow)
        {
            Guid? guidParent = null;

            // Take uppermost parent
            if (idWorkflow > 0)
            {
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Workflow>(idWorkflow).Guid;
            }
            else if (idWfClass > 0)
            {
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.WorkflowClass>(idWfClass).Guid;
            }
            else if (idApplication > 0)
            {
                guidParent = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Application>(idApplication).Guid;
            }
            else
            {
                guidParent = globalVocabularyGuid;
            }

            var vocabularyList = _metadataAdapter.GetByParentId(guidParent.Value, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList();

            if (vocabularyList.Count > 0)
            {
                return vocabularyList[0].Id.Value;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Explicit interface implementation, so this entry is reachable only through an
        /// IPolicyManager reference. It returns the full global vocabulary, creating it if needed.
        /// </summary>
        VocabularyJson IPolicyManager.GetGlobalVocabularyComplete()
        {
            return GetGlobalVocabulary();
        }

        /// <summary>
        /// Gets the vocabulary by application.
        /// </summary>
        /// <param name="guidApplication">The unique identifier application.</param>
        /// <returns>The global vocabulary for the application.</returns>
        public VocabularyJson GetVocabularyByApplication(Guid? guidApplication)
        {
            // Returns the first vocabulary directly under the application, or null when there is
            // none. The argument's Value is read, so a null Guid? throws
            // InvalidOperationException.
            var vocabularyList = _metadataAdapter.GetByParentId(guidApplication.Value, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList();

            if (vocabularyList.Count > 0)
            {
                return (VocabularyJson)vocabularyList[0];
            }

            return null;
        }

        public VocabularyJson GetVocabularyByWorkFlow(Guid? guidWorkFlow)
        {
            // Same as GetVocabularyByApplication but for a workflow parent: the first vocabulary
            // found, or null.
            var vocabularyList = _metadataAdapter.GetByParentId(guidWorkFlow.Value, Prirenor.Catalog.Objects.Vocabulary).Cast<VocabularyJson>().ToList();

            if (vocabularyList.Count > 0)
            {
                return (VocabularyJson)vocabularyList[0];
            }

            return null;
        }

        public void AddPolicyChangeLog(
            EPolicyChangeType changeType,
            int idUser,
            string xmlCodeBefore,
            string xmlCodeAfter,
            Guid? idPolicyRule,
            Guid? idDecisionTable,
            Guid? idPolicy,
            Guid? idPolicyVersion,
            Guid? idDefinition)
        {
            // Don't add any log
        }

        /// <summary>
        /// Resets the override.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="guidObject">The unique identifier object.</param>
        /// <returns>Boolean gets the result from Reset Override</returns>
        public bool ResetOverride(EOverridablePolicyObject objectType, Guid guidObject)
        {
            // Every listed object type resets through the same adapter call on the given Guid. A
            // type outside the listed cases leaves the result false.
            var results = false;
            switch (objectType)
            {
                case EOverridablePolicyObject.Policy:
                    results = _metadataAdapter.ResetOverride(guidObject);
                    break;
                case EOverridablePolicyObject.PolicyVersion:
                    results = _metadataAdapter.ResetOverride(guidObject);
                    break;
                case EOverridablePolicyObject.Precondition:
                    results = _metadataAdapter.ResetOverride(guidObject);
                    break;
                case EOverridablePolicyObject.PolicyRule:
                    results = _metadataAdapter.ResetOverride(guidObject);
                    break;
                case EOverridablePolicyObject.DecisionTable:
                    results = _metadataAdapter.ResetOverride(guidObject);
                    break;
                case EOverridablePolicyObject.Variable:
                    results = _metadataAdapter.ResetOverride(guidObject);
                    break;
                case EOverridablePolicyObject.Function:
                    results = _metadataAdapter.ResetOverride(guidObject);
                    break;
            }

            return results;
        }

        private VocabularyJson CreateNewVocabulary(Guid? guidParent)
        {
            var guidVocabulary = Guid.NewGuid();
            var vocabulary = new VocabularyJson();
            vocabulary.Id = guidVocabulary;
            vocabulary.CatalogName = "Vocabulary:" + guidVocabulary;
            vocabulary.ParentId = guidParent;
            _metadataAdapter.Add(vocabulary, Prirenor.Catalog.Objects.Vocabulary);

            return vocabulary;
        }

        public int GetIdBaseEntityForWorkflow(int idWorkflow)
        {
            using (IDataProvider dataProviderUtil = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Resolves the workflow's application id through its class and category, and reads
                // the first row of the result.
                string query = @"SELECT WFCLASS.idWfClass, CATEGORY.idApplication FROM WORKFLOW
                            INNER JOIN WFCLASS  ON WORKFLOW.idWFClass = WFCLASS.idWfClass
                            INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory
                            WHERE WORKFLOW.idWorkflow = @idWorkflow";

                dataProviderUtil.AddParameter("@idWorkflow", EDataType.Int, 0, idWorkflow);

                int idApplication;
                using (var ds = new DataSet())
                {
                    var drParentsId = dataProviderUtil.RunQuery(query, "Vocabulary", false, ds).Tables[0].Rows[0];
                    idApplication = Convert.ToInt32(drParentsId["idApplication"]);
                }

                // The base entity is the entity whose name equals the application's name. Its id
                // is returned as an int.
                var sqlQuery = @"SELECT idEnt FROM APPLICATION INNER JOIN ENTITY ON APPLICATION.appName = ENTITY.entName
                                WHERE idApplication = " + idApplication;

                return Convert.ToInt32(dataProviderUtil.RunQueryScalar(sqlQuery));
            }
        }

        public int GetIdBaseEntityForPolicy(Guid idPolicy)
        {
            // The policy's parent is tried as a workflow, then as a class, then as an application.
            // Each match loads whatever is needed to reach the application id.
            var objPolicy = _metadataAdapter.GetById(idPolicy) as Policy;
            var guidParent = objPolicy.ParentId.Value;
            int idApplication = 0;

            var workflow = DataContext.Processes.GetObjectByGuid<Prirenor.BusinessEntities.Processes.Workflow>(guidParent);
            if (workflow != null)
            {
                // Loads the class, category and application one by one and attaches them to the
                // workflow object, walking workflow to class to category to application.
                workflow.WorkflowClass = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.WorkflowClass>(workflow.IdWorkflowClass);
                workflow.WorkflowClass.Category = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Category>(workflow.WorkflowClass.IdCategory);
                workflow.WorkflowClass.Category.Application = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Application>(workflow.WorkflowClass.Category.IdApplication);
                idApplication = workflow.WorkflowClass.Category.Application.Id;
            }
            else
            {
                var wfclass = DataContext.Processes.GetObjectByGuid<Prirenor.BusinessEntities.Processes.WorkflowClass>(guidParent);
                if (wfclass != null)
                {
                    // For a class parent, only its category is loaded, and the category supplies
                    // the application id.
                    idApplication = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Category>(wfclass.IdCategory).IdApplication;
                }
                else
                {
                    var application = DataContext.Processes.GetObjectByGuid<Prirenor.BusinessEntities.Processes.Application>(guidParent);
                    if (application != null)
                    {
                        idApplication = application.Id;
                    }
                }
            }

            // If the parent matched none of the three types, idApplication stays 0 and the query
            // below still runs with 0.
            using (IDataProvider dataProviderUtil = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                var query = @"SELECT ENTITY.idEnt FROM APPLICATION 
                                INNER JOIN ENTITY ON APPLICATION.appName = ENTITY.entName 
                                WHERE APPLICATION.idApplication = @idApplication";

                dataProviderUtil.AddParameter("@idApplication", EDataType.Int, 0, idApplication);

                return Convert.ToInt32(dataProviderUtil.RunQueryScalar(query));
            }
        }

        public bool ExistsPolicyItemName(Guid idPolicy, Guid idPolicyVersion, string policyItemName)
        {
            // Each item type is checked under both the policy and the version, and the first match
            // returns true. A name used by a decision table, rule, rule table or precondition
            // blocks the same name for any of the others.
            if (_metadataAdapter.ExistByName(Prirenor.Catalog.Objects.DecisionTable, policyItemName, idPolicy) ||
                _metadataAdapter.ExistByName(Prirenor.Catalog.Objects.DecisionTable, policyItemName, idPolicyVersion))
            {
                return true;
            }

            if (_metadataAdapter.ExistByName(Prirenor.Catalog.Objects.PolicyRule, policyItemName, idPolicy) ||
                _metadataAdapter.ExistByName(Prirenor.Catalog.Objects.PolicyRule, policyItemName, idPolicyVersion))
            {
                return true;
            }

            if (_metadataAdapter.ExistByName(Prirenor.Catalog.Objects.RuleTable, policyItemName, idPolicy) ||
                _metadataAdapter.ExistByName(Prirenor.Catalog.Objects.RuleTable, policyItemName, idPolicyVersion))
            {
                return true;
            }

            if (_metadataAdapter.ExistByName(Prirenor.Catalog.Objects.Precondition, policyItemName, idPolicy) ||
                _metadataAdapter.ExistByName(Prirenor.Catalog.Objects.Precondition, policyItemName, idPolicyVersion))
            {
                return true;
            }

            return false;
        }

        public VocabularyParentType GetVocabularyParentType(Guid vocabularyGuid)
        {
            var parentType = VocabularyParentType.None;
            var vocabulary = _metadataAdapter.GetById(vocabularyGuid) as VocabularyJson;

            // A vocabulary with no parent is Global. Otherwise the resolver is asked first for an
            // application id and then for a workflow id, where 0 means not found. Any parent
            // resolving to neither is also Global.
            if (vocabulary.ParentId.HasValue)
            {
                if (_erResolver.GetApplicationId(vocabulary.ParentId) != 0)
                {
                    parentType = VocabularyParentType.Application;
                }
                else if (_erResolver.GetWorkflowId(vocabulary.ParentId) != 0)
                {
                    parentType = VocabularyParentType.Process;
                }
                else
                {
                    parentType = VocabularyParentType.Global;
                }
            }
            else
            {
                parentType = VocabularyParentType.Global;
            }

            return parentType;
        }

        /// <summary>
        /// Gets the global vocabulary.
        /// </summary>
        /// <returns>The Vocabulary for the global vocabulary</returns>
        private VocabularyJson GetGlobalVocabulary()
        {
            // Finds or creates the vocabulary tied to the fixed global identifier. Every
            // GetVocabulariesFor method and GetConstantDefinitions reach it through this call.
            return AddVocabulary(globalVocabularyGuid);
        }

        /// <summary>
        /// Gets the global vocabulary.
        /// </summary>
        /// <param name="guidVocabularyGlobal">The unique identifier vocabulary global.</param>
        /// <returns>The global vocabulary</returns>
        private VocabularyJson GetGlobalVocabulary(Guid guidVocabularyGlobal)
        {
            return AddVocabulary(guidVocabularyGlobal);
        }

        /// <summary>
        /// Adds the global vocabulary.
        /// </summary>
        /// <param name="vocabulary"> The Vocabulary for the global vocabulary</param>
        private void AddGlobalVocabulary(VocabularyJson vocabulary)
        {
            // Guards against a null vocabulary before it is added to the catalog.
            if (vocabulary == null)
            {
                throw new ArgumentNullException("vocabulary");
            }

            _metadataAdapter.Add(vocabulary, Prirenor.Catalog.Objects.Vocabulary);
        }

        /// <summary>
        /// Adds the vocabulary.
        /// </summary>
        /// <returns>The Vocabulary for the global vocabulary</returns>
        private VocabularyJson AddVocabulary(Guid globalVocabularyId)
        {
            // IMPORTANT: Checks for the name as well because the workspace will exist in the stream as well, i.e the ID will exist but not the name.
            // In this cases, a new Global Vocabulary will be created in each workspace; otherwise there will be relation problems within the methods that use the Global-Vocabulary-GUID.
            if (_metadataAdapter.ExistByName(Prirenor.Catalog.Objects.Vocabulary, "Global Vocabulary", parentId: globalVocabularyId))
            {
                // The CatalogName fallback below is set only on the returned object. It is not
                // written back through the adapter.
                var vocabulary = _metadataAdapter.GetByName(Prirenor.Catalog.Objects.Vocabulary, "Global Vocabulary", parentId: globalVocabularyId) as VocabularyJson;

                if (string.IsNullOrEmpty(vocabulary.CatalogName))
                {
                    vocabulary.CatalogName = "Global Vocabulary";
                }

                return vocabulary;
            }

            // Workspace exists but the global-vocabulary name doesn't?
            if (_metadataAdapter.ExistsById(globalVocabularyId))
            {
                // When the id exists but the name lookup failed, the stored object with that id is
                // returned, again with "Global Vocabulary" filled in as its name if the name is
                // empty.
                var vocabulary = _metadataAdapter.GetById(globalVocabularyId) as VocabularyJson;

                if (string.IsNullOrEmpty(vocabulary.CatalogName))
                {
                    vocabulary.CatalogName = "Global Vocabulary";
                }

                return vocabulary;
            }

            // Neither the name nor the id was found, so a new global vocabulary is created with
            // the given id.
            return CreateGlobalVocabulary(globalVocabularyId);
        }

        /// <summary>
        /// Creates the global vocabulary.
        /// </summary>
        /// <returns>The vocabulary created</returns>
        private VocabularyJson CreateGlobalVocabulary(Guid globalVocabularyId)
        {
            // The global vocabulary is parented on the current workspace, which the metadata
            // manager resolves using the cache manager. DeployOnParent is set to true.
            var guidWorkspace = _metadataManager.GetWorkspaceId(_cacheManager);

            var vocabulary = new VocabularyJson { Id = globalVocabularyId, CatalogName = "Global Vocabulary", ParentId = guidWorkspace, DeployOnParent = true };

            AddGlobalVocabulary(vocabulary);

            return vocabulary;
        }
    }
}
