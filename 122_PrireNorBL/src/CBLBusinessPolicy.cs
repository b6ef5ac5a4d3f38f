/*
 * Fetches the policy manager from the service locator on every call and passes policy, item and
 * vocabulary requests on to it. Reads that depend on the user check permissions through a new
 * policy or vocabulary authorization manager per call. Policy lists drop what the user may not
 * view, and returned items get an Editable flag from the modify permission. Adding or updating an
 * item picks the manager method by the item's runtime type. Applications come from the process
 * definition manager, one process read runs its own query, and no state is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;
using PrireNor.Authorization;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.WFES;
using PrireNor.WFES.DA;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the business policies and vocabularies (042's pages, 072's policy
    /// handler): policies, their items and vocabularies are handed on to 081's
    /// <see cref="IWebAppPolicyManager"/>, the user's permissions to 057's policy and vocabulary
    /// authorization managers (as its UserAuthorization does)
    /// and the applications to 017's <see cref="CProcessDefinitionManager"/>.
    /// </summary>
    public class CBLBusinessPolicy : IBLBusinessPolicy
    {
        private static IWebAppPolicyManager Policies
        {
            // Resolved on every access, so the facade holds no reference to the manager.
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service; }
        }

        /// <summary>Whether the user may change the policy's items (its modify permission).</summary>
        private static bool CanModify(Guid idPolicy, ICredential credential)
        {
            // Builds a new authorization manager for the policy on each call.
            return new CPolicyAuthorizationManager(idPolicy).GetPolicyPermissions(credential).bCanModifyRecords;
        }

        /// <summary>An item as the user sees it: editable when the user may change its policy.</summary>
        private static T Editable<T>(T item, Guid idPolicy, ICredential credential) where T : PolicyItemVO
        {
            // A null item comes back as null, with no permission lookup.
            if (item != null)
            {
                item.Editable = CanModify(idPolicy, credential);
            }
            return item;
        }

        public PolicyVO getPolicyByGuid(Guid guidPolicy)
        {
            // Only the value object of the loaded policy is returned.
            return Policies.GetPolicy(guidPolicy).VO;
        }

        public ArrayList getAllPolicies()
        {
            // Returns the manager's list as it is, with no permission filtering, unlike
            // getPolicies below.
            return Policies.GetAllPolicies();
        }

        public ArrayList getPolicies(int idProcess, int idApplication, int idWorkflow, ICredential oCredential, bool isNeccesaryLoadAllPolicies = true)
        {
            // The policies the user may view (057), as their value objects.
            ArrayList policies = new ArrayList();
            // Keeps the manager's order. Each policy gets its own view check through
            // getPolicyPermissions, so n policies mean n new authorization managers.
            foreach (CPolicy policy in Policies.GetPolicies(idProcess, idApplication, idWorkflow, isNeccesaryLoadAllPolicies))
            {
                if (getPolicyPermissions(policy.VO.Guid, oCredential).bCanViewData)
                {
                    policies.Add(policy.VO);
                }
            }
            return policies;
        }

        public ArrayList getPolicyVersions(Guid idPolicy, bool isNeccesaryLoadAllPolicies = true)
        {
            ArrayList versions = new ArrayList();
            // Keeps the order of the policy's PolicyVersions and copies out only their value
            // objects.
            foreach (CPolicyVersion version in Policies.GetPolicy(idPolicy, isNeccesaryLoadAllPolicies).PolicyVersions)
            {
                versions.Add(version.VO);
            }
            return versions;
        }

        public ArrayList getPolicyItems(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, ICredential oCredential)
        {
            ArrayList items = Policies.GetPolicyItems(idPolicyVersion, idParentPrecondition);
            // Every item belongs to the same policy, so one permission check serves them all. The
            // flag is set on the items in the returned list itself.
            bool editable = CanModify(idPolicy, oCredential);
            foreach (PolicyItemVO item in items)
            {
                item.Editable = editable;
            }
            return items;
        }

        public PolicyRuleVO getPolicyRule(Guid idPolicyRule, Guid idPolicy, ICredential oCredential)
        {
            // Sets Editable from the modify permission of idPolicy. idPolicy must be the policy
            // that owns the item, because only that policy is checked.
            return Editable(Policies.GetPolicyRule(idPolicyRule), idPolicy, oCredential);
        }

        public DecisionTableVO getDecisionTable(Guid idDecisionTable, Guid idPolicy, ICredential oCredential)
        {
            return Editable(Policies.GetDecisionTable(idDecisionTable), idPolicy, oCredential);
        }

        public PreconditionVO getPrecondition(Guid idPrecondition, Guid idPolicy, ICredential oCredential)
        {
            return Editable(Policies.GetPrecondition(idPrecondition), idPolicy, oCredential);
        }

        public ArrayList GetDefinitionsByVocabulary(Guid vocabulary)
        {
            return Policies.GetDefinitionsByVocabulary(vocabulary);
        }

        public PolicyRuleTableVO getPolicyRuleTable(Guid idPolicyRuleTable, Guid idPolicy, ICredential oCredential)
        {
            // Follows the same pattern as getPolicyRule: the item is fetched, then flagged from
            // the given policy's modify permission.
            return Editable(Policies.GetPolicyRuleTable(idPolicyRuleTable), idPolicy, oCredential);
        }

        public PolicyDocumentationVO getPolicyDocumentation(Guid idPolicyDocumentation)
        {
            return Policies.GetPolicyDocumentation(idPolicyDocumentation);
        }

        public PolicyVO getPolicyFromPolicyItem(PolicyItemVO policyItem)
        {
            return Policies.GetPolicyFromPolicyItem(policyItem);
        }

        public Guid addPolicyItem(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PolicyItemVO policyItem, int idUser)
        {
            // Each kind of item has its own add in 081 (the pages pass the item they edit).
            if (policyItem is PreconditionVO)
            {
                // Returns the guid that the manager's add method gives back.
                return Policies.AddPrecondition(idPolicy, idPolicyVersion, idParentPrecondition, (PreconditionVO)policyItem, idUser);
            }
            if (policyItem is DecisionTableVO)
            {
                return Policies.AddDecisionTable(idPolicy, idPolicyVersion, idParentPrecondition, (DecisionTableVO)policyItem, idUser);
            }
            if (policyItem is PolicyRuleTableVO)
            {
                return Policies.AddPolicyRuleTable(idPolicy, idPolicyVersion, idParentPrecondition, (PolicyRuleTableVO)policyItem, idUser);
            }
            // Anything that is not one of the three types above is cast to PolicyRuleVO. Any other
            // type makes the cast throw InvalidCastException, while a null item passes the cast
            // and reaches AddPolicyRule as null.
            return Policies.AddPolicyRule(idPolicy, idPolicyVersion, idParentPrecondition, (PolicyRuleVO)policyItem, idUser);
        }

        public void updatePolicyItem(PolicyItemVO policyItem, int idUser)
        {
            // Uses the same type order as addPolicyItem, so an item is dispatched to the matching
            // update.
            if (policyItem is PreconditionVO)
            {
                Policies.UpdatePrecondition((PreconditionVO)policyItem, idUser);
            }
            else if (policyItem is DecisionTableVO)
            {
                Policies.UpdateDecisionTable((DecisionTableVO)policyItem, idUser);
            }
            else if (policyItem is PolicyRuleTableVO)
            {
                Policies.UpdatePolicyRuleTable((PolicyRuleTableVO)policyItem, idUser);
            }
            else
            {
                // A null item also ends up here and reaches UpdatePolicyRule as null.
                Policies.UpdatePolicyRule((PolicyRuleVO)policyItem, idUser);
            }
        }

        public Dictionary<string, VocabularyData> evalPolicy(string policyName, Dictionary<string, VocabularyData> vocabulary)
        {
            // Passes no version; the overload below names one explicitly.
            return Policies.EvalPolicy(policyName, vocabulary);
        }

        public Dictionary<string, VocabularyData> evalPolicy(string policyName, int version, Dictionary<string, VocabularyData> vocabulary)
        {
            return Policies.EvalPolicy(policyName, version, vocabulary);
        }

        public ArrayList getVocabulariesForPolicy(Guid idPolicy)
        {
            return Policies.GetVocabulariesForPolicy(idPolicy);
        }

        public ArrayList getVocabularyContexts(ArrayList alVocabularies, Guid parentVocabularyContextId)
        {
            return Policies.GetVocabularyContexts(alVocabularies, parentVocabularyContextId);
        }

        public ArrayList getVocabularyDefinitions(ArrayList alVocabularies)
        {
            return Policies.GetVocabularyDefinitions(alVocabularies);
        }

        public ArrayList getVocabularyContextDefinitions(ArrayList alVocabularies, Guid idVContext)
        {
            return Policies.GetVocabularyContextDefinitions(alVocabularies, idVContext);
        }

        public Dictionary<string, VocabularyData> getPolicyVocabulary(string policyName)
        {
            return Policies.GetPolicyVocabulary(policyName);
        }

        public Dictionary<string, VocabularyData> getPolicyVocabulary(string policyName, int version)
        {
            return Policies.GetPolicyVocabulary(policyName, version);
        }

        public ArrayList getAvailableVocabulary(Guid idPolicy)
        {
            return Policies.GetAvailableVocabulary(idPolicy);
        }

        public ArrayList getConstantDefinitions(int idApplication, int idProcess, int idWorkflow)
        {
            // The three ids are handed on unchanged, and the manager decides which constants they
            // select.
            return Policies.GetConstantDefinitions(idApplication, idProcess, idWorkflow);
        }

        public VocabularyDefinition getVocabularyDefinition(Guid idDefinition)
        {
            return Policies.GetVocabularyDefinition(idDefinition);
        }

        public VocabularyDefinition getVocabularyDefinitionByName(string definitionName)
        {
            return Policies.GetVocabularyDefinitionByName(definitionName);
        }

        public VocabularyContext getVocabularyContext(Guid idVocabularyContext)
        {
            return Policies.GetVocabularyContext(idVocabularyContext);
        }

        public VocabularyPermissions getVocabularyPermissions(int idApplication, int idWfClass, int idWorkflow, ICredential oCredential)
        {
            // Resolves the vocabulary guid from the three ids, then runs the same check as
            // GetVocabularyPermissions.
            return GetVocabularyPermissions(Policies.GetVocabularyId(idApplication, idWfClass, idWorkflow), oCredential);
        }

        public VocabularyPermissions GetVocabularyPermissions(Guid vocabulary, ICredential oCredential)
        {
            // Builds a new manager for that vocabulary on every call.
            return new CVocabularyAuthorizationManager(vocabulary).GetVocabularyPermissions(oCredential);
        }

        public void updateConstantDefinition(VocabularyDefinition definition, int idUser)
        {
            Policies.UpdateDefinition(definition, idUser);
        }

        public VocabularyJson GetGlobalVocabulary()
        {
            return Policies.GetGlobalVocabulary();
        }

        public VocabularyJson GetVocabularyByApllication(Guid? guidApplication)
        {
            return Policies.GetVocabularyForApplication(guidApplication);
        }

        public VocabularyJson GetVocabularyByWorkFlow(Guid? guidWorkFlow)
        {
            return Policies.GetVocabularyForWorkFlow(guidWorkFlow);
        }

        public CApplicationCollection getAllApplications()
        {
            return CProcessDefinitionManager.getApplications();
        }

        public CApplicationVO getApplicationById(int idApp)
        {
            return CProcessDefinitionManager.getApplicationById(idApp);
        }

        public CApplicationVO getAllApplicationById(Guid idApplication)
        {
            // Searches all applications linearly by guid. The first match wins, and null comes
            // back when none matches.
            foreach (CApplicationVO application in CProcessDefinitionManager.getApplications().Items)
            {
                if (application.Guid == idApplication)
                {
                    return application;
                }
            }
            return null;
        }

        public ArrayList getApplicationProcesses(int idApplication)
        {
            // Copies the manager's sequence into a new ArrayList for callers of the non-generic
            // type; getProcessWorkflows and getProcessWorkflow below do the same.
            return new ArrayList(Policies.GetApplicationProcesses(idApplication));
        }

        public ProcessVO getProcessDefinition(int idWfClass)
        {
            // The process (workflow class) by its id, with the columns 081's process list reads.
            DataTable table = DataAccess.Instance().getFromDBAsDataTable(
                "SELECT idWfClass, wfClsName, wfClsDisplayName, guidWFClass FROM WFCLASS WHERE idWfClass = @idWfClass", "WfClass",
                provider => provider.AddParameter("@idWfClass", EDataType.Int, 0, idWfClass));
            // Returns null when the query gives no table or a table with no rows.
            if (table == null || table.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = table.Rows[0];
            // Only the first row is read, and the guid is handed to ProcessVO as text.
            return new ProcessVO(Convert.ToInt32(row["idWfClass"]), row["wfClsName"].ToString(), row["wfClsDisplayName"].ToString(), row["guidWFClass"].ToString());
        }

        public ArrayList getProcessWorkflows(int idWfClass)
        {
            return new ArrayList(Policies.GetProcessWorkflows(idWfClass));
        }

        public ArrayList getProcessWorkflow(int idWfClass)
        {
            return new ArrayList(Policies.GetProcessWorkflow(idWfClass));
        }

        public ArrayList getRelatedEntityValues(int idRelatedEntity)
        {
            return Policies.GetRelatedEntityValues(idRelatedEntity);
        }

        public bool existsPolicyItemName(Guid idPolicy, Guid idPolicyVersion, string policyItemName)
        {
            return Policies.ExistsPolicyItemName(idPolicy, idPolicyVersion, policyItemName);
        }

        public PolicyPermissions getPolicyPermissions(Guid guidPolicy, ICredential oCredential)
        {
            // Builds a new manager on every call, and getPolicies calls this once per policy it
            // lists.
            return new CPolicyAuthorizationManager(guidPolicy).GetPolicyPermissions(oCredential);
        }

        public bool resetOverride(EOverridablePolicyObject objectType, Guid idObject, int idUser)
        {
            // Returns the manager's result unchanged.
            return Policies.ResetOverride(objectType, idObject, idUser);
        }

        /// <summary>
        /// Every dependency is fetched per call, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
