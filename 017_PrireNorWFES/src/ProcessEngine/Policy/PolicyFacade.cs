/*
 * Evaluates a policy version against a work item. It resolves the policy through the
 * IWebAppPolicyManager service and loads the version's items when they are not yet present. It
 * then builds a vocabulary whose idCase comes from the work item, and evaluates the version with
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PrireNor.PAL;
using PrireNor.Rules.BusinessPolicies;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.Policy
{
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class PolicyFacade : IPolicyFacade
    {
        public PolicyFacade()
        {}

        /// <summary>
        /// Evaluates a case policy
        /// </summary>
        /// <param name="versionPolicy">Version policy</param>
        /// <param name="capiWorkItem">API Workitem</param>
        /// <param name="scope">Scope</param>
        public void Eval(Guid versionPolicy, ICAPIWorkItem capiWorkItem, IScopeable scope)
        {
            var policyVersion = GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetPolicyByPolicyVersion(versionPolicy).getVersion(versionPolicy);

            // A null PolicyItems means the version is not loaded. The list is created first, then
            // rules, rule tables, decision tables and preconditions are loaded in that order. A
            // version whose PolicyItems is already non-null is evaluated without loading.
            if (policyVersion.PolicyItems == null)
            {
                policyVersion.PolicyItems = new ArrayList();
                policyVersion.loadPolicyRules();
                policyVersion.loadPolicyRuleTables();
                policyVersion.loadDecisionTables();
                policyVersion.loadPreconditions();
            }
            Dictionary<string, VocabularyData> vocab = policyVersion.getUsedVocabulary();

            var vars = new Hashtable();
            // The case id comes from the work item itself, not from a separate argument.
            vars.Add("idCase", capiWorkItem.IdCase);
            var voc = new CVocabulary(capiWorkItem, scope, vocab, vars);
            policyVersion.eval(voc);
        }
    }
}
