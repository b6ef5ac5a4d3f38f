using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Cache;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entity.BusinessKey;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Rules.BusinessPolicies;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Catalog;
using Prirenor.Metadata;
using System.Linq;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using EDataType = Prirenor.DA.Defs.EDataType;
using EDefinitionType = Prirenor.BusinessEntities.Rules.Policies.EDefinitionType;

namespace PrireNor.Rules.BusinessPolicies
{
    /// <summary>
    /// Defines the policy manager
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class WebAppPolicyManager : IWebAppPolicyManager
    {
        #region members

        /// <summary>
        /// The class is registered as a singleton, so this one instance and its injected managers
        /// serve every caller. All caching goes through the process-wide GlobalCache, not through
        /// instance fields.
        /// </summary>
        private IPolicyManager _policyManager;

        private IMetadataAdapterService _metadataAdapter;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="policyManager">The policy manager</param>
        public WebAppPolicyManager(IPolicyManager policyManager, IMetadataAdapterService metadataAdapter)
        {
            _policyManager = policyManager;
            _metadataAdapter = metadataAdapter;
        }
        #region Properties

        /// <summary>
        /// Gets the policy manager
        /// </summary>
        public Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.IPolicyManager PolicyManager
        {
            get
            {
                return _policyManager;
            }
        }
        #endregion

        #region Policies

        /// <summary>
        /// Retrieves a policy given it's identifier
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="isNeccesaryLoadAllPolicies">Determine whether the function will evaluate all versions of the policy</param>
        /// <returns>Loaded policy</returns>
        public CPolicy GetPolicy(Guid idPolicy, bool isNeccesaryLoadAllPolicies = true)
        {
            // Policies are cached in region "POL" under the Guid string. GetPolicyByName caches
            // into the same region under the policy name, so a policy can be held there under two
            // keys.
            CPolicy policy = isNeccesaryLoadAllPolicies ? (CPolicy)CCacheManager.GlobalCache.GetData("POL", idPolicy.ToString()) : null;

            // On a miss the policy is loaded and wrapped in a CPolicy, which receives the manager
            // and the load-all-versions flag. Only objects built with the flag set are cached; a
            // caller passing false always gets an object built with that flag.
            if (policy == null)
            {
                policy = new CPolicy(_policyManager.LoadPolicy(idPolicy), _policyManager, isNeccesaryLoadAllPolicies);

                //Save to cache
                if (isNeccesaryLoadAllPolicies)
                    CCacheManager.GlobalCache.Add("POL", idPolicy.ToString(), policy);
            }

            return policy;
        }

        /// <summary>
        /// Drops every cached policy: a policy is held in "POL" under its Guid and its name, and
        /// inside the per-scope lists of "PLS", so a change to one policy clears both regions.
        /// </summary>
        private static void RemoveCachedPolicies()
        {
            CCacheManager.GlobalCache.Remove("POL", "*");
            CCacheManager.GlobalCache.Remove("PLS", "*");
        }

        /// <summary>
        /// Retrieves a policy by it's policy version
        /// </summary>
        /// <param name="guidPolicyVersion">The policy version identifier</param>
        /// <returns>The CPolicy object</returns>
        public CPolicy GetPolicyByPolicyVersion(Guid guidPolicyVersion)
        {
            // This resolves in two steps: version Guid to policy Guid, using its own cache region,
            // then policy Guid to policy through the "POL" cache.
            return this.GetPolicy(this.GetPolicyGuidByPolicyVersionGuid(guidPolicyVersion));
        }

        private Guid GetPolicyGuidByPolicyVersionGuid(Guid guidPolicyVersion)
        {
            // Region "POLGUID" maps a version Guid string to a boxed Guid. A miss comes back as
            // null and casts to an empty Guid?.
            Guid? result = (Guid?)CCacheManager.GlobalCache.GetData("POLGUID", guidPolicyVersion.ToString());

            // If the loaded version has no GuidPolicy, result stays without a value and is still
            // stored in the cache.
            if (!result.HasValue)
            {
                result = this._policyManager.LoadPolicyVersion(guidPolicyVersion).GuidPolicy;

                //Save to cache
                CCacheManager.GlobalCache.Add("POLGUID", guidPolicyVersion.ToString(), result);
            }

            // Value throws InvalidOperationException when the version carried no policy Guid.
            return result.Value;
        }

        /// <summary>
        /// Retrieves a policy by it's name
        /// </summary>
        /// <param name="policyName">Policy name</param>
        /// <returns>Loaded policy</returns>
        public CPolicy GetPolicyByName(string policyName)
        {
            //Search the policy in the cache
            CPolicy policy = (CPolicy)CCacheManager.GlobalCache.GetData("POL", policyName);

            // A miss loads the policy by name and always passes true, so every version is
            // evaluated for policies fetched by name.
            if (policy == null)
            {
                policy = new CPolicy(_policyManager.LoadPolicyByName(policyName, Guid.Empty), _policyManager, true);

                //Save to cache
                CCacheManager.GlobalCache.Add("POL", policyName, policy);
            }

            return policy;
        }

        /// <summary>
        /// Retrieves a policy given a policy item
        /// </summary>
        /// <param name="policyItem">Policy item</param>
        /// <returns>The retrieved policy</returns>
        public PolicyVO GetPolicyFromPolicyItem(PolicyItemVO policyItem)
        {
            // PolicyVersion.GuidPolicy is nullable; Value throws InvalidOperationException when it
            // is unset.
            System.Guid guidPolicy = policyItem.PolicyVersion.GuidPolicy.Value;
            return this.GetPolicy(guidPolicy).VO;
        }

        /// <summary>
        /// Retrieves a Policy rule given it's identifier
        /// </summary>
        /// <param name="idPolicyRule">Policy identifier</param>
        public PolicyRuleVO GetPolicyRule(Guid idPolicyRule)
        {
            // Region "POL_RULE" holds single rules under the rule Guid string. GetPolicyRules
            // stores lists in the same region under "{version}-{parent}" keys.
            PolicyRuleVO policyRule = (PolicyRuleVO)CCacheManager.GlobalCache.GetData("POL_RULE", idPolicyRule.ToString());

            if (policyRule == null)
            {
                policyRule = _policyManager.LoadPolicyRule(idPolicyRule);

                //Save to cache
                CCacheManager.GlobalCache.Add("POL_RULE", idPolicyRule.ToString(), policyRule);
            }

            return policyRule;
        }

        /// <summary>
        /// Retrieves a decision table given it's identifier
        /// </summary>
        /// <param name="idDecisionTable">Decision table identifier</param>
        public DecisionTableVO GetDecisionTable(Guid idDecisionTable)
        {
            // Region "DCSNTBL" is shared in the same way: single tables by Guid, and lists by
            // "{version}-{parent}".
            DecisionTableVO decisionTable = (DecisionTableVO)CCacheManager.GlobalCache.GetData("DCSNTBL", idDecisionTable.ToString());

            if (decisionTable == null)
            {
                decisionTable = _policyManager.LoadDecisionTable(idDecisionTable);

                //Save to cache
                CCacheManager.GlobalCache.Add("DCSNTBL", idDecisionTable.ToString(), decisionTable);
            }

            return decisionTable;
        }

        /// <summary>
        /// Retrieves a precondition by it's identifier
        /// </summary>
        /// <param name="idPrecondition">Precondition identifier</param>
        /// <returns></returns>
        public PreconditionVO GetPrecondition(Guid idPrecondition)
        {
            // Region "PRECDTNS" holds single preconditions by Guid and precondition lists by
            // "{version}-{parent}".
            PreconditionVO precondition = (PreconditionVO)CCacheManager.GlobalCache.GetData("PRECDTNS", idPrecondition.ToString());

            if (precondition == null)
            {
                precondition = _policyManager.LoadPrecondition(idPrecondition);

                //Save to cache
                CCacheManager.GlobalCache.Add("PRECDTNS", idPrecondition.ToString(), precondition);
            }

            return precondition;
        }

        /// <summary>
        /// Retrieves a policy rule table by it's identifier
        /// </summary>
        /// <param name="idPolicyRuleTable">Policy rule table identifier</param>
        public PolicyRuleTableVO GetPolicyRuleTable(Guid idPolicyRuleTable)
        {
            // The region name "POL_ RULETBL" contains a space. Every add and remove for rule
            // tables uses exactly this spelling, so the strings must stay identical.
            PolicyRuleTableVO policyRuleTable = 
                (PolicyRuleTableVO)CCacheManager.GlobalCache.GetData("POL_ RULETBL", idPolicyRuleTable.ToString());

            if (policyRuleTable == null)
            {
                policyRuleTable = _policyManager.LoadPolicyRuleTable(idPolicyRuleTable);

                //Save to cache
                CCacheManager.GlobalCache.Add("POL_ RULETBL", idPolicyRuleTable.ToString(), policyRuleTable);
            }

            return policyRuleTable;
        }

        /// <summary>
        /// Retrieves a Definition given the idDefinition
        /// </summary>
        /// <param name="idDefinition">idDefinition</param>
        /// <returns>Definition object</returns>
        public VocabularyDefinition GetVocabularyDefinition(Guid idDefinition)
        {
            try
            {
                // An empty Guid returns null at once, with no cache lookup and no load.
                if (idDefinition == Guid.Empty) return null;
                // Definitions share region "DEF" with GetVocabularyDefinitionByName. There they
                // are keyed by name; here they are keyed by Guid string.
                VocabularyDefinition definition = (VocabularyDefinition)CCacheManager.GlobalCache.GetData("DEF", idDefinition.ToString());

                if (definition == null)
                {
                    definition = _policyManager.LoadVocabularyDefinition(idDefinition);

                    //Save to cache
                    CCacheManager.GlobalCache.Add("DEF", idDefinition.ToString(), definition);
                }

                return definition;
            }
            catch (Exception ex)
            {
                // Any failure in lookup or load is rethrown as a new Exception. Its message
                // carries the requested Guid and the original message, and the original
                // InnerException is passed on as the inner exception.
                var e = new Exception("Could not find the Vocabulary Definition for the GUID ' " + idDefinition.ToString() + "' " + ex.Message, ex.InnerException);
                throw e;

            }
        }

        /// <summary>
        /// Retrieves a Definition given the name
        /// </summary>
        /// <param name="definitionName">definition name</param>
        /// <returns>Definition object</returns>
        public VocabularyDefinition GetVocabularyDefinitionByName(string definitionName)
        {
            // A lookup by name shares the "DEF" region with lookups by Guid. UpdateDefinition
            // removes both keys for this reason.
            VocabularyDefinition definition = (VocabularyDefinition)CCacheManager.GlobalCache.GetData("DEF", definitionName);

            if (definition == null)
            {
                definition = _policyManager.LoadVocabularyDefinitionByName(definitionName);

                //Save to cache
                CCacheManager.GlobalCache.Add("DEF", definitionName, definition);
            }

            return definition;
        }

        /// <summary>
        /// Retrieves a vocabulary context given it's identifier
        /// </summary>
        /// <param name="idVocabularyContext">Vocabulary context identifier</param>
        public VocabularyContext GetVocabularyContext(Guid idVocabularyContext)
        {
            VocabularyContext context = (VocabularyContext)CCacheManager.GlobalCache.GetData("CTX", idVocabularyContext.ToString());

            if (context == null)
            {
                context = _policyManager.LoadVocabularyContext(idVocabularyContext);

                //Save to cache
                CCacheManager.GlobalCache.Add("CTX", idVocabularyContext.ToString(), context);
            }

            return context;
        }

        /// <summary>
        /// Retrieves a PolicyDocumentationVO given the idPolicyDocumentation
        /// </summary>
        /// <param name="idPolicyDocumentation">The policy documentation identifier</param>
        /// <returns></returns>
        public PolicyDocumentationVO GetPolicyDocumentation(Guid idPolicyDocumentation)
        {
            // This is not cached; every call loads from the policy manager.
            PolicyDocumentationVO policyDocumentation = PolicyManager.LoadPolicyDocumentation(idPolicyDocumentation);
            return policyDocumentation;
        }

        /// <summary>
        /// Retrieves a list of policies related to the application,
        /// work flow and process.
        /// </summary>
        /// <param name="idApplication">Application id</param>
        /// <param name="idWorkflow">work flow id</param>
        /// <param name="idProcess">Process id</param>
        /// <param name="isNeccesaryLoadAllPolicies">Determine whether the function will evaluate all versions of the policy</param>
        /// <returns>Collection of policies in CPolicy</returns>
        public ArrayList GetPolicies(int idProcess, int idApplication, int idWorkflow, bool isNeccesaryLoadAllPolicies = true)
        {
            // The key joins process, application and workflow in that order, for example process
            // 5, application 2, workflow 7 gives "5_2_7". The load-all-versions flag is not part
            // of the key.
            string cacheKey = idProcess.ToString() + "_" + idApplication.ToString() + "_" + idWorkflow.ToString();
            ArrayList policies = (ArrayList)CCacheManager.GlobalCache.GetData("PLS", cacheKey);

            if (policies == null)
            {
                policies = new ArrayList();
                // Each returned PolicyVO is wrapped in a CPolicy. The whole wrapped list is cached
                // as one ArrayList under region "PLS".
                ArrayList policiesVO = _policyManager.GetPolicies(idProcess, idApplication, idWorkflow);

                foreach (PolicyVO policy in policiesVO)
                {
                    policies.Add(new CPolicy(policy, _policyManager, isNeccesaryLoadAllPolicies));
                }

                //Save to cache
                CCacheManager.GlobalCache.Add("PLS", cacheKey, policies);
            }

            return policies;
        }

        /// <summary>
        /// Retrieves all the Policies
        /// </summary>
        /// <returns>Collection of all policies</returns>
        public ArrayList GetAllPolicies()
        {
            // Not cached; each call goes to the policy manager.
            return _policyManager.GetAllPolicies();
        }
        #endregion

        #region Vocabulary

        /// <summary>
        /// Retrieves the list of available definitions to show in the policy formula,
        /// given the context
        /// </summary>
        /// <param name="idPolicy">The policy identifier</param>
        /// <returns>A list of available definitions in DefinitionVO</returns>
        public ArrayList GetAvailableVocabulary(Guid idPolicy)
        {
            // The policy's vocabularies are resolved first, and their definitions are then
            // gathered across all of them.
            ArrayList vocabularies = _policyManager.GetVocabulariesForPolicy(idPolicy);
            return _policyManager.GetVocabularyDefinitions(vocabularies);
        }

        /// <summary>
        /// Retrieves a related entity list
        /// </summary>
        /// <param name="idRelatedEntity">Related entity identifier</param>
        /// <returns>Hashtables: key(Entity surrogate key, value: Displat value)</returns>
        public ArrayList GetRelatedEntityValues(int idRelatedEntity)
        {
            //Prepare result
            ArrayList result = new ArrayList();

            // Each element of the result is a Hashtable with the keys "key", "displayValue" and
            // "tooltip", one per entity in the related entity's list.
            CEntity entity = CEntityManager.GetEntity(idRelatedEntity);
            
            //Gets a list of entities given the StaticListId
            foreach (CEntity staticList in entity.GetEntityList())
            {
                //generate collection
                Hashtable list = new Hashtable();
                list.Add("key", staticList.SurrogateKeyValue);
                // Both text values go through JavaScriptStringEncode, which escapes quotes,
                // backslashes and control characters, so the strings can be placed inside a
                // JavaScript string literal.
                list.Add("displayValue", HttpUtility.JavaScriptStringEncode(BusinessKeyCEntityExtension.DisplayAttribValue(staticList)));
                list.Add("tooltip", HttpUtility.JavaScriptStringEncode(staticList.DisplayAttribValue));
                result.Add(list);
            }

            return result;
        }

        /// <summary>
        /// Constant definitions
        /// </summary>
        /// <param name="idApplication">Application identifier</param>
        /// <param name="idProcess">Process identifier</param>
        /// <param name="idWorkflow">Workflow identifier</param>
        /// <returns>List with constant definitions</returns>
        public ArrayList GetConstantDefinitions(int idApplication, int idProcess, int idWorkflow)
        {
            // The key comes from GetCacheKey, which keeps only the first positive id it checks, so
            // requests that share that id share one cached list.
            string cacheKey = GetCacheKey(idApplication, idProcess, idWorkflow);
            ArrayList constantDefinitions = (ArrayList)CCacheManager.GlobalCache.GetData("CTDEF", cacheKey);

            if (constantDefinitions != null)
            {
                return constantDefinitions;
            }

            // Any exception from the load gives an empty list. That empty list is not cached,
            // so the next call tries the load again.
            try
            {
                constantDefinitions = _policyManager.GetConstantDefinitions(idApplication, idProcess, idWorkflow);
            }
            catch (Exception)
            {
                return new ArrayList();
            }

            //-- Add to the cache
            CCacheManager.GlobalCache.Add("CTDEF", cacheKey, constantDefinitions);
            return constantDefinitions;
        }

        /// <summary>
        /// Gets the application processes associated to a vocabulary context
        /// </summary>
        /// <param name="idApplication">Application identifier</param>
        /// <returns>List of application processes</returns>
        public List<ProcessVO> GetApplicationProcesses(int idApplication)
        {
            // Region "APPWFCLS" is keyed by the application id string. The list comes from the
            // database only on a miss.
            List<ProcessVO> result = (List<ProcessVO>)CCacheManager.GlobalCache.GetData("APPWFCLS", idApplication.ToString());

            if (result == null)
            {
                result = this.GetApplicationProcessesDA(idApplication);
                CCacheManager.GlobalCache.Add("APPWFCLS", idApplication.ToString(), result);
            }

            return result;
        }

        /// <summary>
        /// Gets the process workflows associated to a vocabulary context
        /// </summary>
        /// <param name="idWfClass">WFClass identifier</param>
        /// <returns>List of process workflows</returns>
        public List<WorkflowVO> GetProcessWorkflows(int idWfClass)
        {
            // Region "WFCLSWKW" is keyed by the WfClass id string.
            List<WorkflowVO> result = (List<WorkflowVO>)CCacheManager.GlobalCache.GetData("WFCLSWKW", idWfClass.ToString());

            if (result == null)
            {
                result = this.GetProcessWorkflowsDA(idWfClass);
                CCacheManager.GlobalCache.Add("WFCLSWKW", idWfClass.ToString(), result);
            }

            return result;
        }

        /// <summary>
        /// Gets the process workflows associated to a vocabulary context
        /// </summary>
        /// <param name="idWfClass">WFClass identifier</param>
        /// <returns>List of process workflows</returns>
        public List<WorkflowCompleteVO> GetProcessWorkflow(int idWfClass)
        {
            // Unlike GetProcessWorkflows, this is not cached and queries the database on every
            // call.
            List<WorkflowCompleteVO> result = this.GetProcessWorkflowsComplete(idWfClass);
            return result;
        }
        #endregion

        #region Policy Items

        /// <summary>
        /// Retrieves the policy rules given the policy identifier and a parent context
        /// </summary>
        /// <param name="idPolicyVersion">Policy identifier</param>
        /// <param name="idParentPrecondition">Parent precondition</param>
        /// <returns></returns>
        public ArrayList GetPolicyRules(Guid idPolicyVersion, Guid idParentPrecondition)
        {
            // Lists go into the same "POL_RULE" region as single rules, keyed by
            // "{version}-{parent}". Any removal of "*" in that region drops both kinds.
            ArrayList rules = (ArrayList)CCacheManager.GlobalCache.GetData("POL_RULE", idPolicyVersion + "-" + idParentPrecondition);

            if (rules == null)
            {
                rules = _policyManager.GetPolicyRules(idPolicyVersion, idParentPrecondition);
                CCacheManager.GlobalCache.Add("POL_RULE", idPolicyVersion + "-" + idParentPrecondition, rules);
            }

            return rules;
        }

        /// <summary>
        /// Retrieves the decision tables given the policy identifier and a parent context
        /// </summary>
        /// <param name="idPolicyVersion">Policy version identifier</param>
        /// <param name="idParentPrecondition">Parent precondition</param>
        /// <returns></returns>
        public ArrayList GetDecisionTables(Guid idPolicyVersion, Guid idParentPrecondition)
        {
            // The key has the form "{version Guid}-{parent Guid}", so the same version under a
            // different parent precondition is cached separately.
            ArrayList decitionTables = (ArrayList)CCacheManager.GlobalCache.GetData("DCSNTBL", idPolicyVersion + "-" + idParentPrecondition);

            if (decitionTables == null)
            {
                decitionTables = _policyManager.GetDecisionTables(idPolicyVersion, idParentPrecondition);
                CCacheManager.GlobalCache.Add("DCSNTBL", idPolicyVersion + "-" + idParentPrecondition, decitionTables);
            }

            return decitionTables;
        }

        /// <summary>
        /// Retrieves the policy rule tables given the policy identifier and a parent context
        /// </summary>
        /// <param name="idPolicyVersion">Policy identifier</param>
        /// <param name="idParentPrecondition">Parent precondition</param>
        public ArrayList GetPolicyRuleTables(Guid idPolicyVersion, Guid idParentPrecondition)
        {
            ArrayList policyRulesTable = (ArrayList)CCacheManager.GlobalCache.GetData("POL_ RULETBL", idPolicyVersion + "-" + idParentPrecondition);

            if (policyRulesTable == null)
            {
                policyRulesTable = _policyManager.GetPolicyRuleTables(idPolicyVersion, idParentPrecondition);
                CCacheManager.GlobalCache.Add("POL_ RULETBL", idPolicyVersion + "-" + idParentPrecondition, policyRulesTable);
            }

            return policyRulesTable;
        }

        /// <summary>
        /// Retrieves the preconditions given a policy version identifier and a parent context
        /// </summary>
        /// <param name="idPolicyVersion"></param>
        /// <param name="idParentPrecondition"></param>
        /// <returns></returns>
        public ArrayList GetPreconditions(Guid idPolicyVersion, Guid idParentPrecondition)
        {
            ArrayList preconditions = (ArrayList)CCacheManager.GlobalCache.GetData("PRECDTNS", idPolicyVersion + "-" + idParentPrecondition);

            if (preconditions == null)
            {
                preconditions = _policyManager.GetPreconditions(idPolicyVersion, idParentPrecondition);
                CCacheManager.GlobalCache.Add("PRECDTNS", idPolicyVersion + "-" + idParentPrecondition, preconditions);
            }
            return preconditions;
        }

        /// <summary>
        /// Gets all the policy items given a policy identifier
        /// </summary>
        /// <param name="idPolicyVersion">Policy identifier</param>
        /// <param name="idParentPrecondition">Parent precondition (Guid)</param>
        public ArrayList GetPolicyItems(Guid idPolicyVersion, Guid idParentPrecondition)
        {
            //Prepare the result list
            ArrayList policyItems = new ArrayList();

            // Items of four types are gathered first and then ordered by Sort. Sort relies on each
            // item's IComparable implementation and throws InvalidOperationException if two items
            // cannot be compared.
            policyItems.AddRange(GetPreconditions(idPolicyVersion, idParentPrecondition));
            policyItems.AddRange(GetPolicyRules(idPolicyVersion, idParentPrecondition));
            policyItems.AddRange(GetDecisionTables(idPolicyVersion, idParentPrecondition));
            policyItems.AddRange(GetPolicyRuleTables(idPolicyVersion, idParentPrecondition));
            // Sort reorders this new list only; the cached lists it was built from keep their
            // order.
            policyItems.Sort();

            return policyItems;
        }
        #endregion
        #region deprecated

        /// <summary>
        /// Retrieves the list of available vocabulary for a context
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <returns></returns>
        public ArrayList GetVocabulariesForPolicy(Guid idPolicy)
        {
            return _policyManager.GetVocabulariesForPolicy(idPolicy);
        }

        /// <summary>
        /// Retrieves the list of available contexts for the given context tree
        /// </summary>
        /// <param name="alVocabularies">Vocabularies list id</param>
        /// <param name="parentVocabularyContextId">Parent context id</param>
        /// <returns>ArrayList: ArrayList: Selected contexts and ArrayList: Contexts list</returns>
        public ArrayList GetVocabularyContexts(ArrayList alVocabularies, Guid parentVocabularyContextId)
        {
            // The third argument is always false here.
            return _policyManager.GetVocabularyContexts(alVocabularies, parentVocabularyContextId, false);
        }

        public ArrayList GetVocabularyDefinitions(ArrayList vocabularies)
        {
            return _policyManager.GetVocabularyDefinitions(vocabularies);
        }

        /// <summary>
        /// Retrieves the vocabulary context definitions
        /// </summary>
        /// <param name="alVocabularies">Vocabularies identifier list</param>
        /// <param name="idVContext">Policy context</param>
        /// <returns>Array with vocabulary context definitions</returns>
        public ArrayList GetVocabularyContextDefinitions(ArrayList alVocabularies, Guid idVContext)
        {
            // The overload that takes a context is called with false as its last argument.
            return _policyManager.GetVocabularyDefinitions(alVocabularies, idVContext, false);
        }

        /// <summary>
        /// Adds a precondition to a context
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="idPolicyVersion">Policy version identifier</param>
        /// <param name="idParentPrecondition">Parent precondition</param>
        /// <param name="precondition">Precondition to add</param>
        /// <param name="idUser">User identifier</param>
        /// <returns></returns>
        public Guid AddPrecondition(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PreconditionVO precondition, int idUser)
        {
            // Add precondition to the database
            Guid policyItemGuid = _policyManager.AddPrecondition(idPolicyVersion, idParentPrecondition, precondition);

            // Add to log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.PreconditionCreation, idUser, "", precondition.XmlCode, precondition.Guid, null, idPolicy, idPolicyVersion, null);

            //Remove from the cache
            RemoveCachedPolicies();
            // Clearing the whole item region drops both single preconditions and per-parent lists,
            // because a new item changes the lists under its parent.
            CCacheManager.GlobalCache.Remove("PRECDTNS", "*");
            // The companion "INT_" region is cleared along with the main region every time
            // preconditions change.
            CCacheManager.GlobalCache.Remove("INT_PRECDTNS", "*");

            return policyItemGuid;
        }

        /// <summary>
        /// Adds a new policy rule
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="idPolicyVersion">Policy version identifier</param>
        /// <param name="idParentPrecondition">Parent precondition</param>
        /// <param name="policyRule">PolicyRule to add</param>
		/// <param name="idUser">User identifier</param>
		/// <returns>Policy rule identifier</returns>
		public Guid AddPolicyRule(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleVO policyRule, int idUser)
        {
            // Add policy rule
            Guid policyItemGuid = _policyManager.AddPolicyRule(idPolicyVersion, idParentPrecondition, policyRule);

            // Add log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.PolicyRuleCreation, idUser, "", policyRule.XmlCode, policyRule.Guid, null, idPolicy, idPolicyVersion, null);

            //Remove from the cache
            RemoveCachedPolicies();
            // The rule regions use the prefix "_INT_" with a leading underscore, unlike the other
            // item types. Every place that clears rules uses this spelling.
            CCacheManager.GlobalCache.Remove("POL_RULE", "*");
            CCacheManager.GlobalCache.Remove("_INT_POL_RULE", "*");

            return policyItemGuid;
        }

        /// <summary>
        /// Adds a new decision table
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="idPolicyVersion">Policy version identifier</param>
        /// <param name="idParentPrecondition">Parent precondition</param>
        /// <param name="decisionTable">Decision table to add</param>
        /// <param name="idUser">User identifier</param>
        /// <returns></returns>
        public Guid AddDecisionTable(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, DecisionTableVO decisionTable, int idUser)
        {
            //Add Decision table
            Guid policyItemGuid = this._policyManager.AddDecisionTable(idPolicyVersion, idParentPrecondition, decisionTable);

            // Add to log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.DecisionTableCreation, idUser, "", decisionTable.XmlCode, null, decisionTable.Guid, idPolicy, idPolicyVersion, null);

            //Remove from the cache
            RemoveCachedPolicies();
            CCacheManager.GlobalCache.Remove("DCSNTBL", "*");
            CCacheManager.GlobalCache.Remove("INT_DCSNTBL", "*");

            return policyItemGuid;
        }

        /// <summary>
        /// Adds a new policy rule table
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="idPolicyVersion">Policy version identifier</param>
        /// <param name="idParentPrecondition">Parent precondition</param>
        /// <param name="policyRuleTable">Policy rule table to add</param>
        /// <param name="idUser">User identifier</param>
        /// <returns></returns>
        public Guid AddPolicyRuleTable(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleTableVO policyRuleTable, int idUser)
        {
            //Add policy rule table
            Guid policyItemGuid = this._policyManager.AddPolicyRuleTable(idPolicyVersion, idParentPrecondition, policyRuleTable);

            // Add to log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.PolicyRuleTableCreation, idUser, "", policyRuleTable.XmlCode, policyRuleTable.Guid, null, idPolicy, idPolicyVersion, null);

            //Remove from the cache
            RemoveCachedPolicies();
            // The region name with its space must match GetPolicyRuleTable and GetPolicyRuleTables
            // exactly, or stale entries survive the change.
            CCacheManager.GlobalCache.Remove("POL_ RULETBL", "*");
            CCacheManager.GlobalCache.Remove("INT_POL_ RULETBL", "*");

            return policyItemGuid;
        }

        /// <summary>
        /// Updates a policy rule
        /// </summary>
        /// <param name="policyRule">Policy rule to update</param>
        /// <param name="idUser">User identifier</param>
        public void UpdatePolicyRule(PolicyRuleVO policyRule, int idUser)
        {
            //get before-text
            string oldCode = _policyManager.LoadPolicyRule(policyRule.Guid).XmlCode;
            // The update returns a policy version Guid. The log and the cache removal use the
            // policy reached through that returned version, not the version on the incoming
            // object.
            Guid guidNewPolicyVersion = _policyManager.UpdatePolicyRule(policyRule.PolicyVersion.Guid, policyRule.GuidParent, policyRule);

            // GuidPolicy.Value throws InvalidOperationException if the returned version has no
            // policy Guid.
            Guid guidPolicy = _policyManager.LoadPolicyVersion(guidNewPolicyVersion).GuidPolicy.Value;

            //Update log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.PolicyRuleUpdate, idUser, oldCode, policyRule.XmlCode, policyRule.Guid, null, guidPolicy, guidNewPolicyVersion, null);

            //Remove from the cache
            RemoveCachedPolicies();
            CCacheManager.GlobalCache.Remove("POL_RULE", "*");
            CCacheManager.GlobalCache.Remove("_INT_POL_RULE", "*");
        }

        /// <summary>
        /// Updates a decision table
        /// </summary>
        /// <param name="decisionTable">Decision table to update</param>
        /// <param name="idUser">User identifier</param>
        public void UpdateDecisionTable(DecisionTableVO decisionTable, int idUser)
        {
            //get before-text
            string oldCode = _policyManager.LoadDecisionTable(decisionTable.Guid).XmlCode;
            // As with rules, the returned version Guid drives the policy lookup used for logging
            // and for the cache.
            Guid guidNewPolicyVersion = _policyManager.UpdateDecisionTable(decisionTable.PolicyVersion.Guid, decisionTable.GuidParent, decisionTable);

            Guid guidPolicy = _policyManager.LoadPolicyVersion(guidNewPolicyVersion).GuidPolicy.Value;

            //Update log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.DecisionTableUpdate, idUser, oldCode, decisionTable.XmlCode, null, decisionTable.Guid, guidPolicy, guidNewPolicyVersion, null);

            //Remove from the cache
            RemoveCachedPolicies();
            CCacheManager.GlobalCache.Remove("DCSNTBL", "*");
            CCacheManager.GlobalCache.Remove("INT_DCSNTBL", "*");
        }

        /// <summary>
        /// Updates a precondition
        /// </summary>
        /// <param name="precondition">Precondition to update</param>
        /// <param name="idUser">User identifier</param>
        public void UpdatePrecondition(PreconditionVO precondition, int idUser)
        {
            //get before-text
            string oldCode = _policyManager.LoadPrecondition(precondition.Guid).XmlCode;
            // The precondition's own PolicyVersion and GuidParent select where the update is made.
            Guid guidNewPolicyVersion = _policyManager.UpdatePrecondition(precondition.PolicyVersion.Guid, precondition.GuidParent, precondition);

            Guid guidPolicy = _policyManager.LoadPolicyVersion(guidNewPolicyVersion).GuidPolicy.Value;

            //Update log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.PreconditionUpdate, idUser, oldCode, precondition.XmlCode, precondition.Guid, null, guidPolicy, guidNewPolicyVersion, null);

            //Remove from the cache
            RemoveCachedPolicies();
            CCacheManager.GlobalCache.Remove("PRECDTNS", "*");
            CCacheManager.GlobalCache.Remove("INT_PRECDTNS", "*");
        }

        /// <summary>
        /// Updates a policy rule table
        /// </summary>
        /// <param name="policyRuleTable">Policy rule table to update</param>
        /// <param name="idUser">User identifier</param>
        public void UpdatePolicyRuleTable(PolicyRuleTableVO policyRuleTable, int idUser)
        {
            //get before-text
            PolicyRuleTableVO tmpRuleTable = this._policyManager.LoadPolicyRuleTable(policyRuleTable.Guid);

            // Rule tables have no single stored code to read, so the old code is rebuilt from the
            // stored table's rule codes.
            string oldCode = "";

            Prirenor.Metadata.BusinessRules.Policies.ISerializerFactory serializerFacory = Prirenor.Metadata.BusinessRules.Policies.SerializerFactoryManager.Instance.GetSerializerFactory(0);

            // Each rule code is serialized and appended with no separator. With no rule codes the
            // old value stays an empty string.
            foreach (RuleCodeVO ruleCode in tmpRuleTable.RulesCode)
            {
                //-- generate code
                oldCode += serializerFacory.GetRuleCodeSerializer().GetXmlCode(ruleCode);
            }

            // GuidParentPrecondition is nullable, and Value throws InvalidOperationException when
            // it is unset.
            Guid guidNewPolicyVersion = this._policyManager.UpdatePolicyRuleTable(policyRuleTable.PolicyVersion.Guid, policyRuleTable.GuidParentPrecondition.Value, policyRuleTable);
            Guid guidPolicy = this._policyManager.LoadPolicyVersion(guidNewPolicyVersion).GuidPolicy.Value;

            //Update log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.PolicyRuleTableUpdate, idUser, oldCode, policyRuleTable.XmlCode, policyRuleTable.Guid, null, guidPolicy, guidNewPolicyVersion, null);

            //Remove from the cache
            RemoveCachedPolicies();
            CCacheManager.GlobalCache.Remove("POL_ RULETBL", "*");
            CCacheManager.GlobalCache.Remove("INT_POL_ RULETBL", "*");
        }

        /// <summary>
        /// Updates a vocabulary definition
        /// </summary>
        /// <param name="definition">Definition to update</param>
        /// <param name="idUser">User identifier</param>
        public void UpdateDefinition(VocabularyDefinition definition, int idUser)
        {
            // The stored definition is read before the update. A null ConstantValue is logged as
            // an empty string.
            string oldCode = (_policyManager.LoadVocabularyDefinition(definition.Guid).ConstantValue != null
                                ? _policyManager.LoadVocabularyDefinition(definition.Guid).ConstantValue.ToString()
                                : string.Empty);

            // The update runs before the log entry is written, so a failed update leaves no log
            // entry.
            this._policyManager.UpdateDefinition(definition);

            // Both log values use the same markup. For example, Id 12 changing from 5 to 8 logs
            // <definition id="12" value="5"></definition> as the old value and the same markup
            // with value="8" as the new one.
            string oldXmlCode = "<definition id=\"" + definition.Id + "\" value=\"" + oldCode + "\"></definition>";
            string xmlCode = "<definition id=\"" + definition.Id + "\" value=\"" + definition.ConstantValue + "\"></definition>";

            //Update log
            _policyManager.AddPolicyChangeLog(EPolicyChangeType.DefinitionConstantUpdate, idUser, oldXmlCode, xmlCode, null, null, null, null, definition.Guid);

            //Remove from the cache
            CCacheManager.GlobalCache.Remove("DEF", definition.Guid.ToString());
            CCacheManager.GlobalCache.Remove("DEF", definition.Name);

            //If definition has influence on others policies...Remove all cache
            if (definition.DefinitionType == EDefinitionType.Constant)
            {
                // Constant definition lists are cached per scope in "CTDEF". Changing a constant
                // clears every scope, because any of them may contain it.
                CCacheManager.GlobalCache.Remove("CTDEF", "*");
            }
        }

        /// <summary>
        /// Gets the policy vocabulary
        /// </summary>
        /// <param name="policyName">Policy name</param>
        public Dictionary<string, VocabularyData> GetPolicyVocabulary(string policyName)
        {
            CPolicy policy = GetPolicyByName(policyName);
            // getLastVersion is applied to a policy cached by name, so the vocabulary comes from
            // the cached object and its latest version.
            CPolicyVersion policyVersion = policy.getLastVersion();
            return policyVersion.getUsedVocabulary();
        }
        /// <summary>
        /// Gets the policy vocabulary
        /// </summary>
        /// <param name="policyName">Policy name</param>
        /// <param name="version">Version</param>
        /// <returns></returns>
        public Dictionary<string, VocabularyData> GetPolicyVocabulary(string policyName, int version)
        {
            CPolicy policy = GetPolicyByName(policyName);
            // The version is picked by number from the policy that was cached by name.
            CPolicyVersion policyVersion = policy.getVersionByNumber(version);
            return policyVersion.getUsedVocabulary();
        }

        /// <summary>
        /// Evaluates a policy
        /// </summary>
        /// <param name="policyName">Policy name</param>
        public Dictionary<string, VocabularyData> EvalPolicy(string policyName, Dictionary<string, VocabularyData> vocabulary)
        {
            CPolicy policy = GetPolicyByName(policyName);
            CPolicyVersion policyVersion = policy.getLastVersion();
            return vocabulary;
        }
        /// <summary>
        /// Evaluates a policy
        /// </summary>
        /// <param name="policyName">Policy name</param>
        /// <param name="version">Version</param>
        /// <returns></returns>
        public Dictionary<string, VocabularyData> EvalPolicy(string policyName, int version, Dictionary<string, VocabularyData> vocabulary)
        {
            CPolicy policy = GetPolicyByName(policyName);
            CPolicyVersion policyVersion = policy.getVersionByNumber(version);
            return vocabulary;
        }
		#endregion
		#region Context

		/// <summary>
		/// Gets the vocabulary id given application, workflows and processes
		/// </summary>
		/// <param name="idApplication">Application identifier</param>
		/// <param name="idWfClass">Process identifier</param>
		/// <param name="idWorkflow">Workflow identifier</param>
		public Guid GetVocabularyId(int idApplication, int idWfClass, int idWorkflow)
        {
            // This is passed straight through with no caching.
            return _policyManager.GetVocabularyId(idApplication, idWfClass, idWorkflow);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Resets an object
        /// </summary>
        public bool ResetOverride(EOverridablePolicyObject objectType, Guid guidObject, int idUser)
        {
            //Set default params
            Guid guidPolicy = Guid.Empty;
            // Ids needed for cache removal are resolved before the reset, while the object can
            // still be loaded as it was.
            string definitionName = string.Empty;

            //Switch policy object type
            switch (objectType)
            {
                case EOverridablePolicyObject.Variable:
                    // The definition is cached under its name as well as its Guid.
                    definitionName = _policyManager.LoadVocabularyDefinition(guidObject).Name;
                    break;
                case EOverridablePolicyObject.Policy:
                    guidPolicy = guidObject;
                    break;
                case EOverridablePolicyObject.PolicyVersion:
                    guidPolicy = _policyManager.LoadPolicyVersion(guidObject).GuidPolicy.Value;
                    break;
                case EOverridablePolicyObject.PolicyRule:
                    PolicyRuleVO policyRule = _policyManager.LoadPolicyRule(guidObject);
                    // Policy items reach their policy through PolicyVersion.GuidPolicy, which goes
                    // through the cached GetPolicy.
                    guidPolicy = this.GetPolicyFromPolicyItem(policyRule).Guid;
                    break;
                case EOverridablePolicyObject.PolicyRuleTable:
                    PolicyRuleTableVO policyRuleTable = _policyManager.LoadPolicyRuleTable(guidObject);
                    guidPolicy = this.GetPolicyFromPolicyItem(policyRuleTable).Guid;
                    break;
                case EOverridablePolicyObject.Precondition:
                    PreconditionVO precondition = _policyManager.LoadPrecondition(guidObject);
                    guidPolicy = this.GetPolicyFromPolicyItem(precondition).Guid;
                    break;
                case EOverridablePolicyObject.DecisionTable:
                    DecisionTableVO decisionTable = _policyManager.LoadDecisionTable(guidObject);
                    guidPolicy = this.GetPolicyFromPolicyItem(decisionTable).Guid;
                    break;
            }

            //Perform overriding
            bool result = _policyManager.ResetOverride(objectType, guidObject);

            //Remove from cache
            if (result)
            {
                switch (objectType)
                {

                    case EOverridablePolicyObject.Variable:
                        CCacheManager.GlobalCache.Remove("DEF", guidObject.ToString());
                        CCacheManager.GlobalCache.Remove("DEF", definitionName);
                        // A reset definition may be a constant, so every constant-definitions
                        // scope is cleared.
                        CCacheManager.GlobalCache.Remove("CTDEF", "*");
                        break;
                    case EOverridablePolicyObject.Policy:
                        CCacheManager.GlobalCache.Remove("POL", guidPolicy.ToString());
                        break;
                    // A version reset removes only the owning policy entry; item regions are left
                    // in place.
                    case EOverridablePolicyObject.PolicyVersion:
                        CCacheManager.GlobalCache.Remove("POL", guidPolicy.ToString());
                        break;
                    case EOverridablePolicyObject.PolicyRule:
                        CCacheManager.GlobalCache.Remove("POL", guidPolicy.ToString());
                        CCacheManager.GlobalCache.Remove("POL_RULE", "*");
                        CCacheManager.GlobalCache.Remove("_INT_POL_RULE", "*");
                        break;
                    case EOverridablePolicyObject.PolicyRuleTable:
                        CCacheManager.GlobalCache.Remove("POL", guidPolicy.ToString());
                        CCacheManager.GlobalCache.Remove("POL_ RULETBL", "*");
                        CCacheManager.GlobalCache.Remove("INT_POL_ RULETBL", "*");
                        break;
                    case EOverridablePolicyObject.Precondition:
                        CCacheManager.GlobalCache.Remove("POL", guidPolicy.ToString());
                        CCacheManager.GlobalCache.Remove("PRECDTNS", "*");
                        CCacheManager.GlobalCache.Remove("INT_PRECDTNS", "*");
                        break;
                    case EOverridablePolicyObject.DecisionTable:
                        CCacheManager.GlobalCache.Remove("POL", guidPolicy.ToString());
                        CCacheManager.GlobalCache.Remove("DCSNTBL", "*");
                        CCacheManager.GlobalCache.Remove("INT_DCSNTBL", "*");
                        break;
                }
            }

            return result;
        }
        #endregion

        #region Policy management
        /// <summary>
        /// Validate exist policy item name
        /// </summary>
        /// <param name="idPolicyVersion">Policy version</param>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="policyItemName">Policy item name to validate</param>
        /// <returns>true if exist a policy item with the same name</returns>
        public bool ExistsPolicyItemName(Guid idPolicy, Guid idPolicyVersion, string policyItemName)
        {
            // This is passed straight through and not cached.
            return _policyManager.ExistsPolicyItemName(idPolicy, idPolicyVersion, policyItemName);
        }
        #endregion


        #region Vocabulary Management

        /// <summary>
        /// Gets all definitions
        /// </summary>
        /// <returns></returns>
        public List<DefinitionJson> GetAllDefinitions()
        {
            // Cast throws InvalidCastException if any returned object is not a DefinitionJson.
            return _metadataAdapter.GetAll(Objects.Definition, LoadType.FullLoad).Cast<DefinitionJson>().ToList();
        }

        /// <summary>
        /// Gets a definition
        /// </summary>
        /// <param name="definitionId"></param>
        /// <returns></returns>
        public DefinitionJson GetDefinition(Guid definitionId)
        {
            // With "as", an id that resolves to a different object type gives null instead of
            // throwing.
            return _metadataAdapter.GetById(definitionId, LoadType.FullLoad) as DefinitionJson;
        }

        /// <summary>
        /// Gets a definition by its path
        /// </summary>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public DefinitionJson GetDefinition(string xpath)
        {
            return GetAllDefinitions().FirstOrDefault(d => d.XPath != null && d.XPath.Xpath == xpath);
        }

        /// <summary>
        /// Check if context exists by id
        /// </summary>
        /// <param name="contextId"></param>
        /// <returns></returns>
        public bool ExistsContext(Guid contextId)
        {
            // This checks existence of an object by id only; the id is not confirmed to be a
            // context.
            return _metadataAdapter.ExistsById(contextId);
        }

        /// <summary>
        /// Gets a context by its id
        /// </summary>
        /// <param name="contextId"></param>
        /// <returns></returns>
        public ContextVocabularyJson GetContext(Guid contextId)
        {
            // This returns null when the id resolves to something other than a
            // ContextVocabularyJson.
            return _metadataAdapter.GetById(contextId, LoadType.FullLoad) as ContextVocabularyJson;
        }

        /// <summary>
        /// Gets a vocabulary by its id
        /// </summary>
        /// <param name="vocabularyId"></param>
        /// <returns></returns>
        public VocabularyJson GetVocabulary(Guid vocabularyId)
        {
            return _metadataAdapter.GetById(vocabularyId, LoadType.FullLoad) as VocabularyJson;
        }

        public VocabularyJson GetGlobalVocabulary()
        {
            // Not cached; each call loads the complete global vocabulary.
            return _policyManager.GetGlobalVocabularyComplete();
        }

        /// <summary>
        /// Get vocabulary according to the application
        /// </summary>
        /// <param name="guidApplication"> Application guid  </param>
        /// <returns>Vocabulary</returns>
        public VocabularyJson GetVocabularyForApplication(Guid? guidApplication)
        {
            // The nullable application Guid is passed through unchanged.
            return _policyManager.GetVocabularyByApplication(guidApplication);
        }

        /// <summary>
        /// Get vocabulary according to the workFlow
        /// </summary>
        /// <param name="idWorkflow">WorkFlow guid  </param>
        /// <returns>VocabularyContext</returns>
        public VocabularyJson GetVocabularyForWorkFlow(Guid? idWorkflow)
        {
            return _policyManager.GetVocabularyByWorkFlow(idWorkflow);
        }
        #endregion

        #region privates

        /// <summary>
        /// Generates a cache key
        /// </summary>
        /// <param name="idApplication">Application identifier</param>
        /// <param name="idWorkflow">Workflow identifier</param>
        /// <param name="idProcess">Process identifier</param>
        /// <returns></returns>
        private string GetCacheKey(int idApplication, int idProcess, int idWorkflow)
        {
            // The fallback covers the case where no id is positive; for example, all zeros give
            // "APP_0PROC_0WF_0". In that format the values are filled in workflow, process,
            // application order.
            var cacheKey = string.Format("APP_{0}PROC_{1}WF_{2}", idWorkflow, idProcess, idApplication);

            // Only the first positive id is kept, in the order workflow, process, application. For
            // example, (application 3, process 4, workflow 9) gives "APP_9", and (application 3,
            // process 0, workflow 0) gives "WF_3".
            if (idWorkflow > 0)
            {
                cacheKey = string.Format("APP_{0}", idWorkflow);
            }
            else
            {
                if (idProcess > 0)
                {
                    cacheKey = string.Format("PROC_{0}", idProcess);
                }
                else
                {
                    if (idApplication > 0)
                    {
                        cacheKey = string.Format("WF_{0}", idApplication);
                    }
                }
            }

            return cacheKey;
        }

        #region da

        /// <summary>
        /// Getst he application processes associated to a vocabulary context
        /// </summary>
        /// <param name="idApplication">Application identifier</param>
        /// <returns>List of application processes</returns>
        private List<ProcessVO> GetApplicationProcessesDA(int idApplication)
        {
            List<ProcessVO> result = new List<ProcessVO>();

            // Disposing the provider at the end of the using block releases it even when the query
            // throws.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataProvider.AddParameter("@application", EDataType.Int, 0, idApplication);
                // Only classes with an active workflow, flagged as 1, are returned.
                dataProvider.AddParameter("@active", EDataType.Int, 0, 1);

                // The joins can produce one row per matching workflow, so a class with several
                // active workflows can appear more than once. Rows are ordered by display name.
                using (DataSet ds = dataProvider.RunQuery("SELECT WFCLASS.idWfClass, WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, WFCLASS.guidWFClass FROM WFCLASS INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory INNER JOIN VWBA_WORKFLOW ON WFCLASS.idWfClass = VWBA_WORKFLOW.idWFClass WHERE CATEGORY.idApplication = @application AND VWBA_WORKFLOW.wfActive = @active order by wfClsDisplayName ", "WfClass"))
                {
                    //iterate datatable
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        //generate new process condition
                        ProcessVO process = new ProcessVO(Convert.ToInt32(dr["idWfClass"]), dr["wfClsName"].ToString(), dr["wfClsDisplayName"].ToString(), dr["guidWFClass"].ToString());
                        result.Add(process);
                    }
                    // Returning inside the using blocks still disposes the DataSet and the
                    // provider.
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the process workflows associated to a vocabulary context
        /// </summary>
        /// <param name="idWfClass">WFClass identifier</param>
        /// <returns>List of process workflows</returns>
        private List<WorkflowVO> GetProcessWorkflowsDA(int idWfClass)
        {
            List<WorkflowVO> result = new List<WorkflowVO>();

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataProvider.AddParameter("@idWfClass", EDataType.Int, 0, idWfClass);

                // All workflows of the class are returned, with no filter on the active flag.
                using (DataSet ds = dataProvider.RunQuery("SELECT idWorkflow, wfVersion FROM WORKFLOW WHERE idWfClass = @idWfClass", "WORKFLOW"))
                {
                    //iterate datatable
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        //generate new process condition
                        WorkflowVO statusWorkFlow = new WorkflowVO(Convert.ToInt32(dr["idWorkflow"]), dr["wfVersion"].ToString());
                        result.Add(statusWorkFlow);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the process workflows associated to a vocabulary context
        /// </summary>
        /// <param name="idWfClass">WFClass identifier</param>
        /// <returns>List of process workflows</returns>
        private List<WorkflowCompleteVO> GetProcessWorkflowsComplete(int idWfClass)
        {
            List<WorkflowCompleteVO> result = new List<WorkflowCompleteVO>();

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataProvider.AddParameter("@idWfClass", EDataType.Int, 0, idWfClass);

                using (DataSet ds = dataProvider.RunQuery("SELECT idWorkflow, wfVersion, guidWorkflow FROM WORKFLOW WHERE idWfClass = @idWfClass", "WORKFLOW"))
                {
                    //iterate datatable
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        //generate new process condition
                        WorkflowCompleteVO statusWorkFlow = new WorkflowCompleteVO(Convert.ToInt32(dr["idWorkflow"]), dr["wfVersion"].ToString(), Guid.Parse(dr["guidWorkflow"].ToString()));
                        result.Add(statusWorkFlow);
                    }
                    return result;
                }
            }
        }
        #endregion

        /// <summary>
        /// Obtains the list of definitions using this vocabulary
        /// </summary>
        /// <param name="vocabulary">Vocabulary Guid</param>
        /// <returns>List of definitions</returns>
        public ArrayList GetDefinitionsByVocabulary(Guid vocabulary)
        {
            // This is passed straight through and not cached.
            return _policyManager.GetDefinitionsByVocabulary(vocabulary);
        }

        #endregion
    }
}
