using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using Prirenor.Metadata.BusinessRules.Vocabularies;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the business policies and vocabularies (042's pages, 072's policy handler).
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
    /// </summary>
    public class CBLBusinessPolicy : IBLBusinessPolicy
    {
        public PolicyVO getPolicyByGuid(Guid guidPolicy)
        {
            throw new NotImplementedException();
        }

        public ArrayList getAllPolicies()
        {
            throw new NotImplementedException();
        }

        public ArrayList getPolicies(int idProcess, int idApplication, int idWorkflow, ICredential oCredential, bool isNeccesaryLoadAllPolicies = true)
        {
            throw new NotImplementedException();
        }

        public ArrayList getPolicyVersions(Guid idPolicy, bool isNeccesaryLoadAllPolicies = true)
        {
            throw new NotImplementedException();
        }

        public ArrayList getPolicyItems(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public PolicyRuleVO getPolicyRule(Guid idPolicyRule, Guid idPolicy, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public DecisionTableVO getDecisionTable(Guid idDecisionTable, Guid idPolicy, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public PreconditionVO getPrecondition(Guid idPrecondition, Guid idPolicy, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public ArrayList GetDefinitionsByVocabulary(Guid vocabulary)
        {
            throw new NotImplementedException();
        }

        public PolicyRuleTableVO getPolicyRuleTable(Guid idPolicyRuleTable, Guid idPolicy, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public PolicyDocumentationVO getPolicyDocumentation(Guid idPolicyDocumentation)
        {
            throw new NotImplementedException();
        }

        public PolicyVO getPolicyFromPolicyItem(PolicyItemVO policyItem)
        {
            throw new NotImplementedException();
        }

        public Guid addPolicyItem(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PolicyItemVO policyItem, int idUser)
        {
            throw new NotImplementedException();
        }

        public void updatePolicyItem(PolicyItemVO policyItem, int idUser)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, VocabularyData> evalPolicy(string policyName, Dictionary<string, VocabularyData> vocabulary)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, VocabularyData> evalPolicy(string policyName, int version, Dictionary<string, VocabularyData> vocabulary)
        {
            throw new NotImplementedException();
        }

        public ArrayList getVocabulariesForPolicy(Guid idPolicy)
        {
            throw new NotImplementedException();
        }

        public ArrayList getVocabularyContexts(ArrayList alVocabularies, Guid parentVocabularyContextId)
        {
            throw new NotImplementedException();
        }

        public ArrayList getVocabularyDefinitions(ArrayList alVocabularies)
        {
            throw new NotImplementedException();
        }

        public ArrayList getVocabularyContextDefinitions(ArrayList alVocabularies, Guid idVContext)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, VocabularyData> getPolicyVocabulary(string policyName)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, VocabularyData> getPolicyVocabulary(string policyName, int version)
        {
            throw new NotImplementedException();
        }

        public ArrayList getAvailableVocabulary(Guid idPolicy)
        {
            throw new NotImplementedException();
        }

        public ArrayList getConstantDefinitions(int idApplication, int idProcess, int idWorkflow)
        {
            throw new NotImplementedException();
        }

        public VocabularyDefinition getVocabularyDefinition(Guid idDefinition)
        {
            throw new NotImplementedException();
        }

        public VocabularyDefinition getVocabularyDefinitionByName(string definitionName)
        {
            throw new NotImplementedException();
        }

        public VocabularyContext getVocabularyContext(Guid idVocabularyContext)
        {
            throw new NotImplementedException();
        }

        public VocabularyPermissions getVocabularyPermissions(int idApplication, int idWfClass, int idWorkflow, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public VocabularyPermissions GetVocabularyPermissions(Guid vocabulary, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public void updateConstantDefinition(VocabularyDefinition definition, int idUser)
        {
            throw new NotImplementedException();
        }

        public VocabularyJson GetGlobalVocabulary()
        {
            throw new NotImplementedException();
        }

        public VocabularyJson GetVocabularyByApllication(Guid? guidApplication)
        {
            throw new NotImplementedException();
        }

        public VocabularyJson GetVocabularyByWorkFlow(Guid? guidWorkFlow)
        {
            throw new NotImplementedException();
        }

        public CApplicationCollection getAllApplications()
        {
            throw new NotImplementedException();
        }

        public CApplicationVO getApplicationById(int idApp)
        {
            throw new NotImplementedException();
        }

        public CApplicationVO getAllApplicationById(Guid idApplication)
        {
            throw new NotImplementedException();
        }

        public ArrayList getApplicationProcesses(int idApplication)
        {
            throw new NotImplementedException();
        }

        public ProcessVO getProcessDefinition(int idWfClass)
        {
            throw new NotImplementedException();
        }

        public ArrayList getProcessWorkflows(int idWfClass)
        {
            throw new NotImplementedException();
        }

        public ArrayList getProcessWorkflow(int idWfClass)
        {
            throw new NotImplementedException();
        }

        public ArrayList getRelatedEntityValues(int idRelatedEntity)
        {
            throw new NotImplementedException();
        }

        public bool existsPolicyItemName(Guid idPolicy, Guid idPolicyVersion, string policyItemName)
        {
            throw new NotImplementedException();
        }

        public PolicyPermissions getPolicyPermissions(Guid guidPolicy, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public bool resetOverride(EOverridablePolicyObject objectType, Guid idObject, int idUser)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
