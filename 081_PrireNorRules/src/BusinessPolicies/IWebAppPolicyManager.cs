using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Log;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.Rules.BusinessPolicies.Operators;
using PrireNor.Rules.BusinessPolicies.ExecutionStatement;
using Prirenor.BusinessEntities;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using Prirenor.Metadata.BusinessRules.Vocabularies;

namespace PrireNor.Rules.BusinessPolicies
{
    /// <summary>
    /// Inteface for the Business Policy
    /// </summary>
    public interface IWebAppPolicyManager
    {
        IPolicyManager PolicyManager { get; }

        #region Policy Operations

        /// <summary>
        /// Returns a policy specified by the id
        /// </summary>
        /// <param name="idPolicy">Identifier of the policy (Guid)</param>
        /// <returns>Instance of Policy initialized with the policy</returns>
        CPolicy GetPolicy(Guid idPolicy, bool isNeccesaryLoadAllPolicies = true);

        /// <summary>
        /// Returns the policy specified by its policy version id
        /// </summary>
        /// <param name="guidPolicyVersion">Identifier of a policy version (Guid)</param>
        /// <returns>Instance of Policy initialized with the policy</returns>
        CPolicy GetPolicyByPolicyVersion(Guid guidPolicyVersion);

        /// <summary>
        /// Returns the policy specified by its name
        /// </summary>
        /// <param name="policyName">Name of the policy</param>
        /// <returns>Instance of Policy initialized with the policy</returns>
        CPolicy GetPolicyByName(string policyName);

        /// <summary>
        /// Returns the policy specified by a guid policy item (i.e. policy rule, etc.)
        /// </summary>
        /// <param name="idPolicyItem">Identifier of policy item (Guid)</param>
        /// <returns>The policy for the specified item</returns>
        PolicyVO GetPolicyFromPolicyItem(PolicyItemVO policyItem);

        /// <summary>
        /// Returns the policy rule specified by the id
        /// </summary>
        /// <param name="idPolicyRule">Identifier of the policy rule (Guid)</param>
        /// <returns>value object with the policy rule</returns>
        PolicyRuleVO GetPolicyRule(Guid idPolicyRule);

        /// <summary>
        /// Returns the decision table specified by the id
        /// </summary>
        /// <param name="idDecisionTable">Identifier of the decision table (Guid)</param>
        /// <returns>value object with the policy rule</returns>
        DecisionTableVO GetDecisionTable(Guid idDecisionTable);

        /// <summary>
        /// Returns a precondition specified by its id
        /// </summary>
        /// <param name="idPrecondition">Identifier of the precondition (Guid)</param>
        /// <returns>Value object with the precondition</returns>
        PreconditionVO GetPrecondition(Guid idPrecondition);

        /// <summary>
        /// Returns the policy rule specified by the id
        /// </summary>
        /// <param name="idPolicyRuleTable">Identifier of the policy rule table (Guid)</param>
        /// <returns>value object with the policy rule</returns>
        PolicyRuleTableVO GetPolicyRuleTable(Guid idPolicyRuleTable);

        /// <summary>
        /// get definition
        /// </summary>
        /// <param name="idDefinition"></param>
        /// <returns></returns>
        VocabularyDefinition GetVocabularyDefinition(Guid idDefinition);

        /// <summary>
        /// get vocabulary definition
        /// </summary>
        /// <param name="definitionName"></param>
        /// <returns></returns>
        VocabularyDefinition GetVocabularyDefinitionByName(string definitionName);

        /// <summary>
        /// Returns a vocabulary context specified by its id
        /// </summary>
        /// <param name="idVocabularyContext">Identifier of the vocabulary context (Guid)</param>
        /// <returns>value object with the policy rule</returns>
        VocabularyContext GetVocabularyContext(Guid idVocabularyContext);

        /// <summary>
        /// Returns the policy documentation specified by the id
        /// </summary>
        /// <param name="idPolicyDocumentation">Identifier of the policy documentation (Guid)</param>
        /// <returns>value object with the policy documentation</returns>
        PolicyDocumentationVO GetPolicyDocumentation(Guid idPolicyDocumentation);

        /// <summary>
        /// Returns the policies asociated to the process, application and workflow specified.
        /// It also return the global policies (Process=0, Application=0 and Workflow = 0)
        /// </summary>
        /// <param name="idProcess">Identifier of the process</param>
        /// <param name="idApplication">Identifier of the application</param>
        /// <param name="idWorkflow">Identifier of the workflow</param>
        /// <returns>and arrayList of policies</returns>
        ArrayList GetPolicies(int idProcess, int idApplication, int idWorkflow, bool isNeccesaryLoadAllPolicies = true);

        /// <summary>
        /// Returns all the policies without field filtering
        /// </summary>
        /// <returns>an ArrayList of policies</returns>
        ArrayList GetAllPolicies();

        /// <summary>
        /// Returns the vocabulary available above the policy specified by the id
        /// Returns a VocabularyVO and VocabularyContexVO
        /// </summary>
        /// <param name="idPolicy">identifier of the policy</param>
        /// <returns>a list of vocabularies </returns>
        ArrayList GetAvailableVocabulary(Guid idPolicy);

        /// <summary>
        /// Retrieve the value of the rating related entity
        /// </summary>
        /// <param name="idRelatedEntity"></param>
        /// <returns></returns>
        ArrayList GetRelatedEntityValues(int idRelatedEntity);

        /// <summary>
        /// Retrieve a list of category definitions for a workflow
        /// </summary>
        /// <param name="idApplication">Id application</param>
        /// <param name="idProcess">Id process</param>
        /// <param name="idWorkflow">Id workflow</param>
        /// <returns></returns>
        ArrayList GetConstantDefinitions(int idApplication, int idProcess, int idWorkflow);

        /// <summary>
        /// Obtiene los workflows de un proceso en particular
        /// </summary>
        /// <param name="idWfClass">Id del processo</param>
        /// <returns>Lista de Workflows que pertenecen al proceso seleccionado</returns>
        List<WorkflowVO> GetProcessWorkflows(int idWfClass);

        /// <summary>
        /// Lista los procesos por id de aplicacion
        /// </summary>
        /// <param name="idApplication">Id de la aplicacion</param>
        /// <returns>Lista de procesos que estan asociados a la aplicacion</returns>
        List<ProcessVO> GetApplicationProcesses(int idApplication);

        /// <summary>
        /// Returns the policies rules contained inside an policy vesion and included inside
        /// a precondition
        /// </summary>
        /// <param name="idPolicyVersion">Identifier of policy version</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <returns>an arraylist of policy rules</returns>
        ArrayList GetPolicyRules(Guid idPolicyVersion, Guid idParentPrecondition);

        /// <summary>
        /// Returns the decision tables contained inside an policy vesion and included inside
        /// a precondition
        /// </summary>
        /// <param name="idPolicyVersion">Identifier of policy version</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <returns>an arraylist of decision tables</returns>
        ArrayList GetDecisionTables(Guid idPolicyVersion, Guid idParentPrecondition);

        /// <summary>
        /// Returns the policies rules tables contained inside an policy vesion and included inside
        /// a precondition
        /// </summary>
        /// <param name="idPolicyVersion">Identifier of policy version</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <returns>an arraylist of policy rule tables</returns>
        ArrayList GetPolicyRuleTables(Guid idPolicyVersion, Guid idParentPrecondition);

        /// <summary>
        /// Returns the precondition contained inside an policy vesion and included inside
        /// a precondition
        /// </summary>
        /// <param name="idPolicyVersion">Identifier of policy version</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <returns>an arraylist of precondition</returns>
        ArrayList GetPreconditions(Guid idPolicyVersion, Guid idParentPrecondition);

        /// <summary>
        /// Returns all the policies items contained inside an policy vesion and included inside
        /// a precondition
        /// </summary>
        /// <param name="idPolicyVersion">Identifier of policy version</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <returns>an arraylist of precondition, policies rules, decision tables and policies rules table</returns>
        ArrayList GetPolicyItems(Guid idPolicyVersion, Guid idParentPrecondition);

        /// <summary>
        /// Returns the vocabulary used by a given policy verisons/precondition rules 
        /// </summary>
        /// <param name="idPolicyVersion">Identifier of policy version</param>
        /// <returns>an ArrayList of VocabularyVO</returns>
        ArrayList GetVocabulariesForPolicy(Guid idPolicy);

        /// <summary>
        /// Returns the vacabulary contexts associated with a PolicyRule or PolicyRulesTable
        /// </summary>
        /// <param name="alVocabularies">ArrayList with the vocabularies</param>
        /// <param name="parentVocabularyContextId">Parent vocabulary context identifier</param>
        /// <returns>an ArrayList of VocabularyContext ValueObjects</returns>
        ArrayList GetVocabularyContexts(ArrayList alVocabularies, Guid parentVocabularyContextId);

        /// <summary>
        /// Returns the definitions from a list of vocabularies
        /// </summary>
        /// <param name="idPolicyVersion">Identifier of policy version</param>
        /// <returns>an ArrayList of VocabularyDefinition ValueObjects</returns>
        ArrayList GetVocabularyDefinitions(ArrayList vocabularies);

        /// <summary>
        /// Returns the definitions from a list of vocabularies with the exception of
        /// a vocabulary context definition.  Used to get the ValueObjects to obtain a context and make it
        /// possible to access context members
        /// </summary>
        /// <param name="idPolicyVersion">Identifier of policy version</param>
        /// <param name="alVocabularies">an ArrayList of VocabularyVO</param>
        /// <returns>an ArrayList of VocabularyDefinition ValueObjects</returns>
        ArrayList GetVocabularyContextDefinitions(ArrayList alVocabularies, Guid idVContext);

        #endregion

        #region Policy Rules

        /// <summary>
        /// Adds a precondition to a given policy in a ggeiven policy version, as a child of other precondition
        /// </summary>
        /// <param name="idPolicy">Identifier of the policy</param>
        /// <param name="idPolicyVersion">Identifier of the policy version (Guid)</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <param name="precondition">Precondition description</param>
        /// <param name="idUser">Identifier of the user adding the policy</param>
        /// <returns>Identifier of the new precondition</returns>
        Guid AddPrecondition(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PreconditionVO precondition, int idUser);

        /// <summary>
        /// Add a policies rule to a given policy and given policy version, as a child of a given precondition
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="idPolicyVersion">Identifier of the policy version (Guid)</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <param name="policyRule">Policy rule description</param>
        /// <param name="idUser">Identifier of the user adding the precondition</param>
        /// <returns>Identifier of the new policy rule</returns>
        Guid AddPolicyRule(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleVO policyRule, int idUser);

        /// <summary>
        /// Add a decision table to a given policy in a given policy version, as child of a given precondition
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="idPolicyVersion">Identifier of the policy version  (Guid)</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <param name="decisionTable">Decision table description</param>
        /// <param name="idUser">Identifier of the user adding the precondition</param>
        /// <returns>Identifier of the new policy rule</returns>
        Guid AddDecisionTable(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, DecisionTableVO decisionTable, int idUser);

        /// <summary>
        /// Add a policy rule table to a given policy in a given policy version, as a child of a given precondition
        /// </summary>
        /// <param name="idPolicy">Policy identifier</param>
        /// <param name="idPolicyVersion">Identifier of the policy version to which the precondition will be asigned (Guid)</param>
        /// <param name="idParentPrecondition">Identifier of the parent precondition</param>
        /// <param name="policyRuleTable">Policy rule table description</param>
        /// <param name="idUser">Identifier of the user adding the precondition</param>
        /// <returns>Identifier of the new policy rule</returns>
        Guid AddPolicyRuleTable(Guid idPolicy, Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleTableVO policyRuleTable, int idUser);

        /// <summary>
        /// Obtiene los Estados asociado a un componente de vocabulario
        /// </summary>
        /// <param name="vocabulary">Id o guid del metadata segun sea el caso cuando se esta o no en sincronizacion G2N</param>
        /// <returns>Lista con los estados correspondientes al vocabulario</returns>
        ArrayList GetDefinitionsByVocabulary(Guid vocabulary);

        /// <summary>
        /// Sets the data for an existing policy rule
        /// </summary>
        /// <param name="policyRule">Policy rule value object</param>
        /// <param name="idUser">Identifier of the user adding the precondition</param>
        void UpdatePolicyRule(PolicyRuleVO policyRule, int idUser);

        /// <summary>
        /// Sets the data for an existing decision table
        /// </summary>
        /// <param name="decisionTable">Decision table value object</param>
        /// <param name="idUser">Identifier of the user adding the decisión table</param>
        void UpdateDecisionTable(DecisionTableVO decisionTable, int idUser);

        /// <summary>
        /// Update a precondition with its new data 
        /// </summary>
        /// <param name="precondition">Value object with the new precondition</param>
        /// <param name="idUser">Identifier of the user updating the policy</param>
        void UpdatePrecondition(PreconditionVO precondition, int idUser);

        /// <summary>
        /// Sets the data for an existing policy rule table
        /// </summary>
        /// <param name="policyRuleTable">Policy rule value object</param>
        /// <param name="idUser">Identifier of the user adding the precondition</param>
        void UpdatePolicyRuleTable(PolicyRuleTableVO policyRuleTable, int idUser);

        /// <summary>
        /// Update a definition
        /// </summary>
        /// <param name="definition">Value object with the new definition</param>
        /// <param name="idUser">Identifier of the user updating the policy</param>
        void UpdateDefinition(VocabularyDefinition definition, int idUser);

        /// <summary>
        /// Returns the vocabulary used by a policy
        /// </summary>
        /// <param name="policyName">Name of the policy</param>
        /// <returns>the vocabulary of the policy</returns>
        Dictionary<string, VocabularyData> GetPolicyVocabulary(string policyName);
        /// <summary>
        /// Overload that reads the vocabulary of a specific policy version instead of the policy's
        /// default version.
        /// </summary>
        Dictionary<string, VocabularyData> GetPolicyVocabulary(string policyName, int version);


        /// <summary>
        /// Evals a complete policy against a given vocabulary
        /// </summary>
        /// <param name="idPolicy">Identifier of the policy. Policy has to be approved</param>
        /// <param name="vocabulary">a list of VocabularyVO</param>
        /// <returns>(IWebAppPolicyManager) returns the vocabulary evaluated</returns>
        Dictionary<string, VocabularyData> EvalPolicy(string policyName, Dictionary<string, VocabularyData> vocabulary);
        /// <summary>
        /// Overload that evaluates a specific policy version. It takes the same vocabulary input
        /// and returns the evaluated vocabulary.
        /// </summary>
        Dictionary<string, VocabularyData> EvalPolicy(string policyName, int version, Dictionary<string, VocabularyData> vocabulary);

        /// <summary>
        /// Returns the vocabulary identifier associated to the process or workflow
        /// </summary>
        /// <param name="idApplication">Application identifier</param>
        /// <param name="idWfClass">Process identifier</param>
        /// <param name="idWorkflow">Workflow identifier</param>
        /// <returns>Vocabualry identifier</returns>
        Guid GetVocabularyId(int idApplication, int idWfClass, int idWorkflow);

        /// <summary>
        /// This call restores the "override" state for an object and its contained objects
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="guidObject">Identifier of the object</param>
        /// <param name="idUser">Identifier of user restoring</param>
        /// <returns>True if successfull</returns>
        bool ResetOverride(EOverridablePolicyObject objectType, Guid guidObject, int idUser);

        /// <summary>
        /// Exsits if policy item by name
        /// </summary>
        /// <param name="idPolicy">Identifier of the policy</param>
        /// <param name="idPolicyVersion">Identifier of the policy version Guid</param>
        /// <param name="policyItemName">The name of policy item</param>
        /// <returns>If exists then true</returns>
        bool ExistsPolicyItemName(Guid idPolicy, Guid idPolicyVersion, String policyItemName);

        /// <summary>
        /// Obtains the instances of the definitions
        /// </summary>
        /// <returns></returns>
        List<DefinitionJson> GetAllDefinitions();

        /// <summary>
        /// Retrieves information about a specific definition
        /// </summary>
        /// <param name="definitionId"></param>
        /// <returns></returns>
        DefinitionJson GetDefinition(Guid definitionId);

        /// <summary>
        /// Retrieves the definition whose path is the given one
        /// </summary>
        /// <param name="xpath"></param>
        /// <returns></returns>
        DefinitionJson GetDefinition(string xpath);

        /// <summary>
        /// Check if a context exists
        /// </summary>
        /// <param name="contextId">Context ID to search</param>
        /// <returns>if it exists</returns>
        bool ExistsContext(Guid contextId);

        /// <summary>
        /// Gets context object
        /// </summary>
        /// <param name="contextId">Context guid to find</param>
        /// <returns></returns>
        ContextVocabularyJson GetContext(Guid contextId);

        /// <summary>
        /// Returns the vocabulary identified by its Guid.
        /// </summary>
        VocabularyJson GetVocabulary(Guid vocabularyId);

        VocabularyJson GetGlobalVocabulary();

        /// <summary>
        /// guidApplication can be null, and the interface does not define how a null value is
        /// handled.
        /// </summary>
        VocabularyJson GetVocabularyForApplication(Guid? guidApplication);

        /// <summary>
        /// idWorkflow can be null. Despite its name, it is a Guid, not the numeric workflow id used
        /// elsewhere in this interface.
        /// </summary>
        VocabularyJson GetVocabularyForWorkFlow(Guid? idWorkflow);

        /// <summary>
        /// Obtains the basic information
        /// </summary>
        /// <param name="idWfClass"></param>
        /// <returns></returns>
        List<WorkflowCompleteVO> GetProcessWorkflow(int idWfClass);
        #endregion
    }
}
