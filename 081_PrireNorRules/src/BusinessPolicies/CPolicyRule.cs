/*
 * Adapts one policy rule record into an evaluable policy item. The constructor turns the record's
 * rule code into a CRuleCode, evaluation passes the vocabulary and logger straight to it, and used
 * vocabulary comes from that same rule code.
 */
using PrireNor.Rules.BusinessPolicies.ExecutionStatement;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DataServices.Rules.Policies;
using System.Collections.Generic;


namespace PrireNor.Rules.BusinessPolicies
{
    public class CPolicyRule : CPolicyItem
    {
        private CRuleCode ruleCode;

        public CPolicyRule(PolicyRuleVO policyRule, PolicyVersionVO policyVersion): base(policyVersion)
        {
            this.policyItem = policyRule;
            this.ruleCode = new CRuleCode(policyRule.RuleCode);                 
        }
        
        protected override void internalEval(CVocabulary vocabulary, PolicyLogger logger)
        {
            this.ruleCode.eval(vocabulary, logger);            
        }

        protected override Dictionary<string, VocabularyData> internalGetUsedVocabulary()
        {
            // Converts the rule code's read-only map into the mutable dictionary type the base
            // class expects.
            return this.ruleCode.getUsedVocabulary().CloneVocabulary();
        }
    }
}
