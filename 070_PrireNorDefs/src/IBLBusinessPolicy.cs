using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using PrireNor.Defs.WFES;

namespace PrireNor.Defs
{
    /// <summary>
    /// Method names mix lower and upper camel case, so look for both spellings when searching; the
    /// ArrayList results carry no type information.
    /// </summary>
    public interface IBLBusinessPolicy : IDisposable
    {
        /// <summary>
        /// Gets the policy object by guid.
        /// </summary>
        /// <param name="guidPolicy">The GUID policy.</param>
        /// <returns>PolicyVO.</returns>
        PolicyVO getPolicyByGuid(Guid guidPolicy);

        /// <summary>
        /// Gets all policies.
        /// </summary>
        /// <returns>Policy collection.</returns>
        ArrayList getAllPolicies();

        /// <summary>
        /// Gets the policies.
        /// </summary>
        /// <param name="idProcess">The id process.</param>
        /// <param name="idApplication">The id application.</param>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <param name="oCredential">The credential.</param>
        /// <param name="isNeccesaryLoadAllPolicies">if set to <c>true</c> [is neccesary load all policies].</param>
        /// <returns>Policy collection.</returns>
        ArrayList getPolicies(int idProcess, int idApplication, int idWorkflow, ICredential oCredential, bool isNeccesaryLoadAllPolicies = true);

        /// <summary>
        /// Gets the policy versions.
        /// </summary>
        /// <param name="idPolicy">The id policy.</param>
        /// <param name="isNeccesaryLoadAllPolicies">if set to <c>true</c> [is neccesary load all policies].</param>
        /// <returns>Policy versions collection.</returns>
        ArrayList getPolicyVersions(Guid idPolicy, bool isNeccesaryLoadAllPolicies = true);

        /// <summary>
        /// Gets the policy items.
        /// </summary>
        /// <param name="idPolicy">The id policy.</param>
        /// <param name="idPolicyVersion">The id policy version.</param>
        /// <param name="idParentPrecondition">The id parent precondition.</param>
        /// <param name="oCredential">The credential.</param>
        /// <returns>Policy Items.</returns>
        ArrayList getPolicyItems(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, ICredential oCredential);

        /// <summary>
        /// Gets the policy rule.
        /// </summary>
        /// <param name="idPolicyRule">The id policy rule.</param>
        /// <param name="idPolicy">The id policy.</param>
        /// <param name="oCredential">The credential.</param>
        /// <returns>PolicyRuleVO.</returns>
        PolicyRuleVO getPolicyRule(Guid idPolicyRule, Guid idPolicy, ICredential oCredential);

        /// <summary>
        /// Gets the decision table.
        /// </summary>
        /// <param name="idDecisionTable">The id decision table.</param>
        /// <param name="idPolicy">The id policy.</param>
        /// <param name="oCredential">The credential.</param>
        /// <returns>DecisionTableVO.</returns>
        DecisionTableVO getDecisionTable(Guid idDecisionTable, Guid idPolicy, ICredential oCredential);

        /// <summary>
        /// Gets the precondition.
        /// </summary>
        /// <param name="idPrecondition">The id precondition.</param>
        /// <param name="idPolicy">The id policy.</param>
        /// <param name="oCredential">The credential.</param>
        /// <returns>PreconditionVO.</returns>
        PreconditionVO getPrecondition(Guid idPrecondition, Guid idPolicy, ICredential oCredential);

        /// <summary>
        /// Gets the definitions by vocabulary.
        /// </summary>
        /// <param name="vocabulary">The vocabulary.</param>
        /// <returns>VocabularyDefinition collection.</returns>
        ArrayList GetDefinitionsByVocabulary(Guid vocabulary);

        /// <summary>
        /// Gets the policy rule table.
        /// </summary>
        /// <param name="idPolicyRuleTable">The id policy rule table.</param>
        /// <param name="idPolicy">The id policy.</param>
        /// <param name="oCredential">The credential.</param>
        /// <returns>PolicyRuleTableVO.</returns>
        PolicyRuleTableVO getPolicyRuleTable(Guid idPolicyRuleTable, Guid idPolicy, ICredential oCredential);

        /// <summary>
        /// Gets the policy documentation.
        /// </summary>
        /// <param name="idPolicyDocumentation">The id policy documentation.</param>
        /// <returns>PolicyDocumentationVO.</returns>
        PolicyDocumentationVO getPolicyDocumentation(Guid idPolicyDocumentation);

        /// <summary>
        /// Gets the parent policy from policy item.
        /// </summary>
        /// <param name="policyItem">The policy item.</param>
        /// <returns>PolicyVO.</returns>
        PolicyVO getPolicyFromPolicyItem(PolicyItemVO policyItem);

        /// <summary>
        /// Adds the policy item.
        /// </summary>
        /// <param name="idPolicy">The id policy.</param>
        /// <param name="idPolicyVersion">The id policy version.</param>
        /// <param name="idParentPrecondition">The id parent precondition.</param>
        /// <param name="policyItem">The policy item.</param>
        /// <param name="idUser">The id user.</param>
        /// <returns>Policy id.</returns>
        Guid addPolicyItem(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PolicyItemVO policyItem, int idUser);

        /// <summary>
        /// Updates the policy item.
        /// </summary>
        /// <param name="policyItem">The policy item.</param>
        /// <param name="idUser">The id user.</param>
        void updatePolicyItem(PolicyItemVO policyItem, int idUser);

        /// <summary>
        /// Evals the policy.
        /// </summary>
        /// <param name="policyName">Name of the policy.</param>
        /// <param name="vocabulary">The vocabulary.</param>
        /// <returns>Vocabulary collection.</returns>
        Dictionary<string, VocabularyData> evalPolicy(string policyName, Dictionary<string, VocabularyData> vocabulary);

        /// <summary>
        /// Evals the policy.
        /// </summary>
        /// <param name="policyName">Name of the policy.</param>
        /// <param name="version">The modified policy version.</param>
        /// <param name="vocabulary">The vocabulary.</param>
        /// <returns>Vocabulary collection.</returns>
        Dictionary<string, VocabularyData> evalPolicy(string policyName, int version, Dictionary<string, VocabularyData> vocabulary);

        /// <summary>
        /// Gets the vocabularies for policy.
        /// </summary>
        /// <param name="idPolicy">The id policy.</param>
        /// <returns>Vocabulary item collection.</returns>
        ArrayList getVocabulariesForPolicy(Guid idPolicy);

        /// <summary>
        /// Gets the vocabulary contexts.
        /// </summary>
        /// <param name="alVocabularies">The al vocabularies.</param>
        /// <param name="parentVocabularyContextId">The parent vocabulary context id.</param>
        /// <returns>VocabularyContext collection.</returns>
        ArrayList getVocabularyContexts(ArrayList alVocabularies, Guid parentVocabularyContextId);

        /// <summary>
        /// Gets the vocabulary definitions.
        /// </summary>
        /// <param name="alVocabularies">The al vocabularies.</param>
        /// <returns>VocabularyDefinition collection.</returns>
        ArrayList getVocabularyDefinitions(ArrayList alVocabularies);

        /// <summary>
        /// Gets the vocabulary context definitions.
        /// </summary>
        /// <param name="alVocabularies">The al vocabularies.</param>
        /// <param name="idVContext">The id v context.</param>
        /// <returns>VocabularyDefinition collection.</returns>
        ArrayList getVocabularyContextDefinitions(ArrayList alVocabularies, Guid idVContext);

        /// <summary>
        /// Gets the policy vocabulary.
        /// </summary>
        /// <param name="policyName">Name of the policy.</param>
        /// <returns>Vocabulary collection.</returns>
        Dictionary<string, VocabularyData> getPolicyVocabulary(string policyName);

        /// <summary>
        /// Gets the policy vocabulary.
        /// </summary>
        /// <param name="policyName">Name of the policy.</param>
        /// <param name="version">The policy version .</param>
        /// <returns>Vocabulary collection.</returns>
        Dictionary<string, VocabularyData> getPolicyVocabulary(string policyName, int version);

        /// <summary>
        /// Gets the available vocabulary.
        /// </summary>
        /// <param name="idPolicy">The id policy.</param>
        /// <returns>Vocabulary item collection.</returns>
        ArrayList getAvailableVocabulary(Guid idPolicy);

        /// <summary>
        /// Gets the constant definitions.
        /// </summary>
        /// <param name="idApplication">The id application.</param>
        /// <param name="idProcess">The id process.</param>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <returns>VocabularyDefinition collection.</returns>
        ArrayList getConstantDefinitions(int idApplication, int idProcess, int idWorkflow);

        /// <summary>
        /// Gets the vocabulary definition.
        /// </summary>
        /// <param name="idDefinition">The id definition.</param>
        /// <returns>VocabularyDefinition.</returns>
        VocabularyDefinition getVocabularyDefinition(Guid idDefinition);

        /// <summary>
        /// Gets the vocabulary definition by name.
        /// </summary>
        /// <param name="definitionName">Name of the definition.</param>
        /// <returns>VocabularyDefinition.</returns>
        VocabularyDefinition getVocabularyDefinitionByName(string definitionName);

        /// <summary>
        /// Gets the vocabulary context.
        /// </summary>
        /// <param name="idVocabularyContext">The id vocabulary context.</param>
        /// <returns>VocabularyContext.</returns>
        VocabularyContext getVocabularyContext(Guid idVocabularyContext);

        /// <summary>
        /// Gets the vocabulary permissions.
        /// </summary>
        /// <param name="idApplication">The id application.</param>
        /// <param name="idWfClass">The id workflow class.</param>
        /// <param name="idWorkflow">The id work flow.</param>
        /// <param name="oCredential">The credential.</param>
        /// <returns>The vocabulary permissions.</returns>
        VocabularyPermissions getVocabularyPermissions(int idApplication, int idWfClass, int idWorkflow, ICredential oCredential);
        /// <summary>
        /// Differs from getVocabularyPermissions only in letter case, and takes a vocabulary GUID
        /// instead of application, class and workflow identifiers.
        /// </summary>
        VocabularyPermissions GetVocabularyPermissions(Guid vocabulary, ICredential oCredential);

        /// <summary>
        /// Updates the constant definition.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="idUser">The id user.</param>
        void updateConstantDefinition(VocabularyDefinition definition, int idUser);

        /// <summary>
        /// Gets the global vocabulary.
        /// </summary>
        /// <returns>VocabularyJson.</returns>
        VocabularyJson GetGlobalVocabulary();

        /// <summary>
        /// Gets the vocabulary of an application.
        /// </summary>
        /// <param name="guidApplication">GUID Application</param>
        VocabularyJson GetVocabularyByApllication(Guid? guidApplication);

        /// <summary>
        /// Gets the vocabulary of a workflow.
        /// </summary>
        /// <param name="guidWorkFlow">GUID WorkFlow</param>
        VocabularyJson GetVocabularyByWorkFlow(Guid? guidWorkFlow);

        /// <summary>
        /// Gets all applications.
        /// </summary>
        /// <returns>CApplicationCollection.</returns>
        CApplicationCollection getAllApplications();

        /// <summary>
        /// Gets the application by id.
        /// </summary>
        /// <param name="idApp">The id app.</param>
        /// <returns>CApplicationVO.</returns>
        CApplicationVO getApplicationById(int idApp);

        /// <summary>
        /// Gets all application by id.
        /// </summary>
        /// <param name="idApplication">The id application.</param>
        /// <returns>CApplicationVO.</returns>
        CApplicationVO getAllApplicationById(Guid idApplication);

        /// <summary>
        /// Gets the application processes.
        /// </summary>
        /// <param name="idApplication">The id application.</param>
        /// <returns>ArrayList.</returns>
        ArrayList getApplicationProcesses(int idApplication);

        /// <summary>
        /// Gets the process definition.
        /// </summary>
        /// <param name="idWfClass">The id workflow class.</param>
        /// <returns>ProcessVO.</returns>
        ProcessVO getProcessDefinition(int idWfClass);

        /// <summary>
        /// Gets the process workflows.
        /// </summary>
        /// <param name="idWfClass">The id workflow class.</param>
        /// <returns>ProcessWorkflows.</returns>
        ArrayList getProcessWorkflows(int idWfClass);

        /// <summary>
        /// Gets the process workflow.
        /// </summary>
        /// <param name="idWfClass">The id workflow class.</param>
        /// <returns>Single of ProcessWorkflows.</returns>
        ArrayList getProcessWorkflow(int idWfClass);

        /// <summary>
        /// Gets the related entity values.
        /// </summary>
        /// <param name="idRelatedEntity">The id related entity.</param>
        /// <returns>Related entity values.</returns>
        ArrayList getRelatedEntityValues(int idRelatedEntity);

        /// <summary>
        /// Checks the policy item name.
        /// </summary>
        /// <param name="idPolicy">The id policy.</param>
        /// <param name="idPolicyVersion">The id policy version.</param>
        /// <param name="policyItemName">Name of the policy item.</param>
        /// <returns><c>true</c> if existts a item with the given name, <c>false</c> otherwise.</returns>
        bool existsPolicyItemName(Guid idPolicy, Guid idPolicyVersion, string policyItemName);

        /// <summary>
        /// Gets the policy permissions.
        /// </summary>
        /// <param name="guidPolicy">The GUID policy.</param>
        /// <param name="oCredential">The credential.</param>
        /// <returns>PolicyPermissions.</returns>
        PolicyPermissions getPolicyPermissions(Guid guidPolicy, ICredential oCredential);

        /// <summary>
        /// Resets the override.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="idObject">The id object.</param>
        /// <param name="idUser">The id user.</param>
        /// <returns><c>true</c> if modified, <c>false</c> otherwise.</returns>
        bool resetOverride(EOverridablePolicyObject objectType, Guid idObject, int idUser);
    }
}
