/*
 * Models a precondition: a guarded group of policy items that run only when the precondition's
 * conditions pass. It also holds the condition and rule-code evaluators used by rules and rule
 * tables. CPrecondition loads its child rules, rule tables, decision tables and nested
 * preconditions in the constructor, each list read through the global cache under a key combining
 * the version guid and its own guid. On evaluation CPreconditionCode decides the guard, and if it
 * holds, each child receives this precondition's vocabulary contexts and is evaluated in sorted
 * order. CRuleCode applies the same AND/OR short-circuit logic, then runs either its then
 * statements or its else statements.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DataServices.Rules.Policies;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Rules.BusinessPolicies
{
    public class CPrecondition : CPolicyItem
    {
        /// <summary>
        /// Guard evaluated before any child runs.
        /// </summary>
        CPreconditionCode preconditionCode;
        /// <summary>
        /// Children of this precondition, sorted after loading. Nested preconditions build their
        /// own children recursively, so construction depth follows the depth of the stored
        /// precondition tree.
        /// </summary>
        private ArrayList preconditionItems;
        private IPolicyManager _policyManager;


        public CPrecondition(PreconditionVO precondition, PolicyVersionVO policyVersion, IPolicyManager policyManager):base(policyVersion)
        {
            this._policyManager = policyManager;
            this.policyItem = precondition;
            this.preconditionCode = new CPreconditionCode(precondition.Code);
            this.preconditionItems = new ArrayList();

            // All children are loaded eagerly here, so creating a top-level precondition builds
            // its whole subtree. Each node consults the cache or the manager once per item kind.
            this.loadPolicyRules();
            this.loadPolicyRuleTables();
            this.loadDecisionTables();
            this.loadPreconditions();

            this.preconditionItems.Sort();
        }


        private void loadPolicyRules()
        {

            //Get data from cache
            var preconditionTable = (ArrayList)Cache.CCacheManager.GlobalCache.GetData("_INT_POL_RULE", this.policyVersion.Guid.ToString() + "-" + this.policyItem.Guid);
            // The key appends this precondition's guid to the version guid, as in
            // "<version>-<precondition>". Its children are therefore cached apart from the
            // version's top-level lists, which use the same region names.
            if (preconditionTable == null)
            {
                // Passing its own guid, rather than Guid.Empty as CPolicyVersion does, scopes the
                // request to this precondition.
                preconditionTable = this._policyManager.GetPolicyRules(this.policyVersion.Guid, this.policyItem.Guid);

                Cache.CCacheManager.GlobalCache.Add("_INT_POL_RULE", this.policyVersion.Guid.ToString() + "-" + this.policyItem.Guid, preconditionTable);
            }
                        

            foreach (PolicyRuleVO item in preconditionTable)
            {
                this.preconditionItems.Add(new CPolicyRule(item, this.policyVersion));
            }
        }

        private void loadPolicyRuleTables()
        {

            //Get data from cache
            var policyRuleTables = (ArrayList)Cache.CCacheManager.GlobalCache.GetData("INT_POL_ RULETBL", this.policyVersion.Guid.ToString() + "-" + this.policyItem.Guid);
            if (policyRuleTables == null)
            {
                policyRuleTables = this._policyManager.GetPolicyRuleTables(this.policyVersion.Guid, this.policyItem.Guid);

                Cache.CCacheManager.GlobalCache.Add("INT_POL_ RULETBL", this.policyVersion.Guid.ToString() + "-" + this.policyItem.Guid, policyRuleTables);
            }
            

            foreach (PolicyRuleTableVO item in policyRuleTables)
            {
                this.preconditionItems.Add(new CPolicyRuleTable(item, this.policyVersion));
            }
        }

        private void loadDecisionTables()
        {
            //Get data from cache
            var decisionTables = (ArrayList)Cache.CCacheManager.GlobalCache.GetData("INT_DCSNTBL", this.policyVersion.Guid.ToString() + "-" + this.policyItem.Guid);
            if (decisionTables == null)
            {
                decisionTables = this._policyManager.GetDecisionTables(this.policyVersion.Guid, this.policyItem.Guid);

                Cache.CCacheManager.GlobalCache.Add("INT_DCSNTBL", this.policyVersion.Guid.ToString() + "-" + this.policyItem.Guid, decisionTables);
            }
            

            foreach (DecisionTableVO item in decisionTables)
            {
                this.preconditionItems.Add(new CDecisionTable(item, this.policyVersion));
            }
        }

        private void loadPreconditions()
        {
            //Get data from cache
            var preconditions = (ArrayList)Cache.CCacheManager.GlobalCache.GetData("INT_PRECDTNS", this.policyVersion.Guid.ToString() + "-" + this.policyItem.Guid);
            if (preconditions == null)
            {
                preconditions = this._policyManager.GetPreconditions(this.policyVersion.Guid, this.policyItem.Guid);

                Cache.CCacheManager.GlobalCache.Add("INT_PRECDTNS", this.policyVersion.Guid.ToString() + "-" + this.policyItem.Guid, preconditions);
            }
            

            foreach (PreconditionVO item in preconditions)
            {
                this.preconditionItems.Add(new CPrecondition(item, this.policyVersion, this._policyManager));
            }
        }

        protected override void internalEval(CVocabulary vocabulary, PolicyLogger logger)
        {            
            // Children run only when the guard holds. A false guard skips the whole subtree,
            // including nested preconditions, and only logs that fact.
            if (this.preconditionCode.evalCondition(vocabulary, logger))
            {
                logger.addEvent(string.Format("[Precondition {0} true, evaluating subitems]", this.policyItem.DisplayName));
               
                logger.addIndentation();
                
                foreach (CPolicyItem item in this.preconditionItems)
                {
                    // Each child is handed this precondition's vocabulary contexts just before its
                    // own eval, so a child evaluates within the contexts its parent holds at that
                    // moment.
                    item.CurrentContexts = this.getVocabularyContexts();
                    item.eval(vocabulary, logger);
                }

                logger.removeIndentation();
            }
            else
            {
                logger.addEvent(string.Format("[Precondition {0} false]", this.policyItem.DisplayName));
            }
        }

        protected override Dictionary<string, VocabularyData> internalGetUsedVocabulary()
        {
            // Starts from the guard's own vocabulary, so its keys take priority over any child
            // using the same key. Children then add only keys not yet present, with the first
            // child in sorted order winning.
            Dictionary<string, VocabularyData> resolutions = this.preconditionCode.getUsedVocabulary().CloneVocabulary();
            foreach (CPolicyItem item in this.preconditionItems)
            {
                Dictionary<string, VocabularyData> itemResolutions = item.getUsedVocabulary();
                if (itemResolutions != null) {

                    foreach (KeyValuePair<string, VocabularyData> itemResolution in itemResolutions) {

                        //To avoid duplicates
                        if (!resolutions.ContainsKey(itemResolution.Key)) {
                            var value = itemResolution.Value;
                            // Clears the value of each entry taken from a child; entries from the
                            // guard keep whatever the clone produced.
                            value.setValue(null);
                            resolutions.Add(itemResolution.Key, value);
                        }
                    }
                }
            }

            return resolutions;
        }
    }

    /// <summary>
    /// Holds the AND/OR combination of a precondition's conditions, each built by CConditionFactory
    /// from its condition record.
    /// </summary>
    internal class CPreconditionCode
    {
        PreconditionCodeVO preconditionCode;
        ArrayList conditions;

        public CPreconditionCode(PreconditionCodeVO preconditionCode)
        {
            this.preconditionCode = preconditionCode;
            this.conditions = new ArrayList();

            foreach (IConditionVO item in preconditionCode.Conditions)
            {
                this.conditions.Add(Condition.CConditionFactory.createCondition(item));
            }            
        }

        /// <summary>
        /// Short-circuits: with AND the result starts true and the loop stops at the first false;
        /// otherwise it starts false and stops at the first true. With no conditions, AND yields
        /// true and anything else yields false. Example: OR over [false, true, c] resolves two
        /// conditions, returns true and never resolves c.
        /// </summary>
        public bool evalCondition(CVocabulary vocabulary, PolicyLogger logger)
        {
            // Any operator value other than AND is treated as OR.
            bool conditionOperator = this.preconditionCode.ConditionsOperator == PolicyConstants.Conditions.AND;
            bool finalResult = conditionOperator;

            logger.addEvent(string.Format("Evaluating conditions with {0}", conditionOperator ? "AND": "OR"));
            logger.addIndentation();

            foreach (PrireNor.Rules.BusinessPolicies.Condition.CCondition condition in this.conditions)
            {
                bool result = condition.resolve(vocabulary, logger);
                logger.addEvent(string.Format("Condition <{0}> result is {1}", condition.getStringValue(), result.ToString().ToUpper()));

                if (conditionOperator)
                {
                    if (!result)
                    {
                        finalResult = false;
                        break;
                    }
                }
                else
                {
                    if (result)
                    {
                        finalResult = true;
                        break;
                    }
                }
            }

            logger.removeIndentation();

            return finalResult;
        }

        public IReadOnlyDictionary<string, IVocabularyData> getUsedVocabulary()
        {
            return this.preconditionCode.UsedVocabulary;
        }

    }

    /// <summary>
    /// Evaluates one rule: the same short-circuit condition logic as CPreconditionCode, followed by
    /// either the then statements or the else statements.
    /// </summary>
    internal class CRuleCode
    {
        RuleCodeVO ruleCode;
        ArrayList conditions;
        ArrayList thenExecutionStatements;
        ArrayList elseExecutionStatements;


        public CRuleCode(RuleCodeVO ruleCode)
        {
            this.ruleCode = ruleCode;
            this.conditions = new ArrayList();

            foreach (IConditionVO item in ruleCode.Conditions)
            {
                this.conditions.Add(Condition.CConditionFactory.createCondition(item));
            }

            this.thenExecutionStatements = new ArrayList();
            // Then and else statements are built once by CExecutionStatementFactory in record
            // order, which is the order they execute in.
            foreach (IExecutionStatementVO item in ruleCode.ExecutionStatements)
            {
                this.thenExecutionStatements.Add(BusinessPolicies.ExecutionStatement.CExecutionStatementFactory.createExecutionStatement(item));
            }

            this.elseExecutionStatements = new ArrayList();
            foreach (IExecutionStatementVO item in ruleCode.ElseExecutionStatements)
            {
                this.elseExecutionStatements.Add(BusinessPolicies.ExecutionStatement.CExecutionStatementFactory.createExecutionStatement(item));
            }
        }

        public void eval(CVocabulary vocabulary, PolicyLogger logger)
        {
            // As in evalCondition, only AND short-circuits on false, and every other operator
            // value behaves as OR. An empty condition list gives true for AND and false for OR, so
            // an AND rule with no conditions always runs its then statements.
            bool conditionOperator = this.ruleCode.ConditionsOperator == PolicyConstants.Conditions.AND;
            bool finalResult = conditionOperator;

            logger.addEvent(string.Format("Evaluating conditions with {0}", conditionOperator ? "AND" : "OR"));
            logger.addIndentation();

            foreach (PrireNor.Rules.BusinessPolicies.Condition.CCondition condition in this.conditions)
            {
                bool result = condition.resolve(vocabulary, logger);
                logger.addEvent(string.Format("Condition <{0}> result is {1}", condition.getStringValue(), result ? "TRUE" : "FALSE"));

                if (conditionOperator)
                {
                    if (!result)
                    {
                        finalResult = false;
                        break;
                    }
                }
                else
                {
                    if (result)
                    {
                        finalResult = true;
                        break;
                    }
                }
            }

            logger.removeIndentation();

            // Then statements run in list order against the shared vocabulary, so a later
            // statement can see changes made by earlier ones.
            if (finalResult)
            {
                logger.addIndentation();
                logger.addEvent(string.Format("Conditions successfully, executing actions"));

                foreach (PrireNor.Rules.BusinessPolicies.ExecutionStatement.CExecutionStatement item in this.thenExecutionStatements)
                {
                    logger.addEvent(string.Format("Executing <{0}>", item.getStringValue()));
                    item.execute(vocabulary, logger);
                }
                logger.removeIndentation();
            }
            else
            {
                // The else branch logs and indents only when there is at least one else statement;
                // an empty list makes a false result silent here.
                if (this.elseExecutionStatements.Count > 0)
                {
                    logger.addIndentation();
                    logger.addEvent(string.Format("Conditions did not execute successfully, executing else actions"));

                    foreach (PrireNor.Rules.BusinessPolicies.ExecutionStatement.CExecutionStatement item in this.elseExecutionStatements)
                    {
                        logger.addEvent(string.Format("Executing <{0}>", item.getStringValue()));
                        item.execute(vocabulary, logger);
                    }

                    logger.removeIndentation();
                }
            }

        }

        public IReadOnlyDictionary<string, IVocabularyData> getUsedVocabulary()
        {
            // Returns the record's read-only map; CPolicyRule converts it through CloneVocabulary
            // before handing it on.
            return this.ruleCode.UsedVocabulary;
        }

    }
}
