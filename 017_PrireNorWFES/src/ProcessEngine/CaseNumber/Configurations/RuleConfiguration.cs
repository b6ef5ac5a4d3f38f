/*
 * Builds the case number by evaluating the business rule that metadata names for it.
 */
using System;
using PrireNor.WFES;
using PrireNor.Web.Interfaces.BusinessRules;
using Prirenor.Metadata.ProcessEngine.CaseNumbering;

namespace Prirenor.WFES.ProcessEngine.CaseNumber.Configurations
{
    internal class RuleConfiguration : ICaseNumberGenerator
    {
        private readonly IRuleManager _ruleManager;
        
        public RuleConfiguration(IRuleManager ruleManager)
        {
            _ruleManager = ruleManager;
        }

        /// <summary>
        /// <see cref="ICaseNumberGenerator.GenerateCaseNumber"/>
        /// </summary>
        public string GenerateCaseNumber(Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber caseNumber, ICAPIWorkItem apiWorkItem)
        {
            // The cast holds when CaseNumberManager chose this generator, because it does so only
            // when Rule is set. Without scopes, the rule is run with the application id and
            // surrogate key. With scopes, it is run with the work item's scope and the work item
            // itself.
            return !apiWorkItem.SupportScopes
                ? _ruleManager.EvalRule((Guid) caseNumber.Rule, apiWorkItem.IdApplication, apiWorkItem.SurrogateKeyApplication, apiWorkItem.WorkingCredential).ToString()
                : _ruleManager.EvalRule((Guid)caseNumber.Rule, apiWorkItem.Scope, String.Empty, apiWorkItem.WorkingCredential,apiWorkItem, 0).ToString();
        }
    }
}
