/*
 * Declares the contract for reading and editing business policies and their vocabularies. It
 * covers listing policies by workflow class, application and workflow, walking a policy's
 * versions, preconditions, rules, rule tables and decision tables, and loading, adding or updating
 * vocabulary contexts and definitions. Some lookups are keyed by integer ids and others by Guids,
 * and GetPolicies accepts either. The add and update methods for preconditions, rules, rule tables
 * and decision tables take the owning policy version and parent precondition and return a Guid.
 * Collections come back as untyped ArrayLists, except from the by-parent loaders, which return
 * generic lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies
{
    public interface IPolicyManager
    {
        ArrayList GetAllPolicies();

        /// <summary>
        /// The integer and nullable-Guid overloads differ only in parameter type. Both take
        /// workflow class, application and workflow in that order, whereas GetVocabularyId and
        /// GetConstantDefinitions take the application id first, so positional calls must follow
        /// each signature.
        /// </summary>
        ArrayList GetPolicies(Int32 idWfclass, Int32 idApplication, Int32 idWorkflow);

        ArrayList GetPolicies(Nullable<Guid> idWfclass, Nullable<Guid> idApplication, Nullable<Guid> idWorkflow);

        Guid GetVocabularyId(Int32 idApplication, Int32 idWfClass, Int32 idWorkflow);

        ArrayList GetVocabulariesForPolicy(Guid guidPolicy);

        ArrayList GetVocabulariesForApplication(Guid guidApplication);

        ArrayList GetVocabulariesForWorkflow(Guid guidWorkflow);

        ArrayList GetVocabulariesForWfClass(Guid guidWfClass);

        /// <summary>
        /// Default values of optional parameters such as isCatalog3 are compiled into each caller.
        /// A call made through this interface therefore uses the default declared here, whatever
        /// default an implementation declares.
        /// </summary>
        ArrayList GetVocabularyContexts(ArrayList alVocabularies, Guid guidParentVocabularyContext, bool isCatalog3 = false);

        ArrayList GetVocabularyContexts(Guid guidVocabulary);

        ArrayList GetVocabularyDefinitions(ArrayList alVocabularies);

        ArrayList GetVocabularyDefinitions(ArrayList alVocabularies, Guid? guidContext, bool isCatalog3 = false);

        ArrayList GetConstantDefinitions(Int32 idApplication, Int32 idWfClass, Int32 idWorkflow);

        Guid AddDefinition(VocabularyDefinition definition);

        VocabularyDefinition LoadVocabularyDefinition(Guid guidDefinition);

        VocabularyDefinition LoadVocabularyDefinitionByName(string definitionName, Guid? idParent = null);

        VocabularyContext LoadVocabularyContext(Guid guidVocabularyContext);

        void UpdateDefinition(VocabularyDefinition definition);

        /// <summary>
        /// Every target id is nullable, so one signature can log a change to a rule, a decision
        /// table, a policy, a version or a definition. The code before and after the change is
        /// passed as plain strings.
        /// </summary>
        void AddPolicyChangeLog(EPolicyChangeType changeType, Int32 idUser, String xmlCodeBefore,
                                        String xmlCodeAfter, Nullable<Guid> idPolicyRule, Nullable<Guid> idDecisionTable,
                                        Nullable<Guid> idPolicy, Nullable<Guid> idPolicyVersion, Nullable<Guid> idDefinition);

        Guid AddPrecondition(Guid idPolicyVersion, Guid idParentPrecondition, PreconditionVO precondition);

        Guid AddPolicyRule(Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleVO policyRule);

        Guid AddPolicyRuleTable(Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleTableVO policyRuleTable);

        Guid AddDecisionTable(Guid idPolicyVersion, Guid idParentPrecondition, DecisionTableVO decisionTable);

        Guid AddPolicyDocumentation(PolicyDocumentationVO policyDocumentation);

        PolicyVersionVO LoadPolicyVersion(Guid guidPolicyVersion);

        ArrayList GetPolicyVersions(Guid guidPolicy);

        PolicyVO LoadPolicy(Guid guidPolicy);

        ArrayList GetPreconditions(Guid guidPolicyVersion, Guid guidParentPrecondition);

        PreconditionVO LoadPrecondition(Guid guidPrecondition);

        ArrayList GetPolicyRules(Guid guidPolicyVersion, Guid guidPrecondition);

        PolicyRuleVO LoadPolicyRule(Guid guidPolicyRule);

        ArrayList GetPolicyRuleTables(Guid guidPolicyVersion, Guid guidPrecondition);

        PolicyRuleTableVO LoadPolicyRuleTable(Guid guidRuleTable);

        ArrayList GetDecisionTables(Guid guidPolicyVersion, Guid guidPrecondition);

        DecisionTableVO LoadDecisionTable(Guid guidDecisionTable);

        Int32 GetIdBaseEntityForPolicy(Guid idPolicy);

        Int32 GetIdBaseEntityForWorkflow(Int32 idWorkflow);

        PolicyDocumentationVO LoadPolicyDocumentation(Guid guidPolicyDocumentation);

        void UpdatePolicyDocumentation(PolicyDocumentationVO policyDocumentation);

        Guid UpdatePrecondition(Guid idPolicyVersion, Guid idParentPrecondition, PreconditionVO precondition);

        Guid UpdatePolicyRule(Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleVO policyRule);

        Guid UpdatePolicyRuleTable(Guid idPolicyVersion, Guid idParentPrecondition, PolicyRuleTableVO policyRuleTable);

        Guid UpdateDecisionTable(Guid idPolicyVersion, Guid idParentPrecondition, DecisionTableVO decisionTable);

        bool ResetOverride(EOverridablePolicyObject objectType, Guid guidObject);

        PolicyVO LoadPolicyByName(String policyName, Guid parentId);

        bool ExistsPolicyItemName(Guid idPolicy, Guid idPolicyVersion, String policyItemName);

        /// <summary>
        /// These by-parent loaders return the metadata types (RuleTable, PolicyRule, DecisionTable,
        /// Precondition) that the mapper interfaces convert to and from the VO types returned
        /// elsewhere here.
        /// </summary>
        System.Collections.Generic.List<RuleTable> LoadPolicyRuleTablesByParent(Guid guidParentVersion);

        System.Collections.Generic.List<PolicyRule> LoadPolicyRulesByParent(Guid guidParentVersion);

        System.Collections.Generic.List<DecisionTable> LoadDecisionTablesByParent(Guid guidParentVersion);

        System.Collections.Generic.List<Precondition> LoadPreconditionByParent(Guid guidParentVersion);

        Guid GetIdVocabularyForWorkflow(Guid guidWorkflow);

        Guid GetIdVocabularyForPolicy(Guid guidPolicy);

        VocabularyParentType GetVocabularyParentType(Guid vocabularyGuid);

        ArrayList GetGlobalVocabularyGuid();

        VocabularyJson GetGlobalVocabularyComplete();

        VocabularyJson GetVocabularyByApplication(Guid? guidApplication);

        VocabularyJson GetVocabularyByWorkFlow(Guid? guidWorkFlow);

        ArrayList GetDefinitionsByVocabulary(Guid vocabulary);
    }

    /// <summary>
    /// Each member has an explicit value, and the values do not follow declaration order. As a
    /// result, default(VocabularyParentType) and an uninitialised field are Application (0), not
    /// None (2).
    /// </summary>
    public enum VocabularyParentType
    {
        Global = 1,
        Application = 0,
        Process = 3,
        None = 2
    }
}
