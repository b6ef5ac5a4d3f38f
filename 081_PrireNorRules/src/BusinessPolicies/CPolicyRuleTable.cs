/*
 * Holds a rule table as a list of rule codes, one CRuleCode per record entry, and evaluates them
 * all in turn against the same vocabulary; each rule decides for itself whether its then or else
 * actions run.
 */
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.Rules.BusinessPolicies.ExecutionStatement;

namespace PrireNor.Rules.BusinessPolicies
{
    public class CPolicyRuleTable : CPolicyItem
    {
        ArrayList rulesCode;

        public CPolicyRuleTable(PolicyRuleTableVO ruleTable, PolicyVersionVO policyVersion):base(policyVersion)
        {
            this.policyItem = ruleTable;

            rulesCode = new ArrayList();
            foreach (RuleCodeVO item in ruleTable.RulesCode)
            {
                this.rulesCode.Add(new CRuleCode(item));
            }
        }

        protected override void internalEval(CVocabulary vocabulary, PolicyLogger logger)
        {
            foreach (CRuleCode item in this.rulesCode)
            {
                item.eval(vocabulary, logger);
            }
        }

        protected override Dictionary<string, VocabularyData> internalGetUsedVocabulary()
        {
            // Vocabulary is read from the table record as a whole, not gathered from the
            // individual rule codes.
            return this.policyItem.UsedVocabulary.CloneVocabulary();
        }
    }
}
