/*
 * Holds the parsed form of one rule: conditions joined by an integer logical operator, the
 * statements to run when they hold, and the else statements. BuildRuleContent gathers the
 * vocabulary referenced by all three lists into one Hashtable keyed by each VocabularyData.Key.
 * UsedVocabulary hands out that live table. The lists must be filled before BuildRuleContent runs;
 * items added later are not reflected until it runs again.
 */
using System;
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value Object that contains rule 
    /// information 
    /// </summary>
    [Serializable]
    public class RuleCodeVO
    {
        /// <summary>
        /// Rule Conditions.
        /// </summary>
        private ArrayList conditions;

        /// <summary>
        /// Rule Then actions.
        /// </summary>
        private ArrayList executionStatements;

        /// <summary>
        /// Else actions.
        /// </summary>
        private ArrayList elseExecutionStatements;

        /// <summary>
        /// Logical operator used for connecting conditions.
        /// </summary>
        private int conditionsOperator;
        
        /// <summary>
        /// Vocabulary hash table.
        /// </summary>
        private Hashtable usedVocabulary;

        /// <summary>
        /// Conditions X/Set.
        /// </summary>
        public ArrayList Conditions
        {
            get{ return conditions; }
            // Setting replaces the whole list; a null list makes loadVocabulary throw a
            // NullReferenceException when it enumerates it.
            set{ conditions = value; }
        }

        /// <summary>
        /// Execution Statements X/set.
        /// </summary>
        public ArrayList ExecutionStatements
        {
            get{ return executionStatements; }
            set{ executionStatements = value; }
        }

        /// <summary>
        /// Else Execution Statements X/set.
        /// </summary>
        public ArrayList ElseExecutionStatements
        {
            get{ return elseExecutionStatements; }
            set{ elseExecutionStatements = value; }
        }

        /// <summary>
        /// Condition operator X/set.
        /// </summary>
        public int ConditionsOperator
        {
            get{ return conditionsOperator; }
            set{ conditionsOperator = value; }
        }

        /// <summary>
        /// UsedVocabulary X/set.
        /// </summary>
        public Hashtable UsedVocabulary
        {
            // There is no setter: the table is created in the constructor and filled only by
            // loadVocabulary, and callers receive the same instance rather than a copy.
            get{ return usedVocabulary; }            
        }        

        /// <summary>
        /// Constructor
        /// </summary>        
        public RuleCodeVO()
        {
            // The lists start empty rather than null, so loadVocabulary can enumerate them before
            // anything is added.
            conditions = new ArrayList();
            executionStatements = new ArrayList();
            elseExecutionStatements = new ArrayList();
            usedVocabulary = new Hashtable();
        }

        /// <summary>
        /// Build rule content.
        /// </summary>
        public void BuildRuleContent()
        {
            // Repeated calls keep earlier entries and add only keys not yet present; nothing is
            // removed, even if a condition or statement has been taken out of its list.
            loadVocabulary();
        }

        /// <summary>
        /// Loads the vocabulary being used in the rule.
        /// </summary>
        private void loadVocabulary()
        {
            IConditionVO conditionVO;
            Hashtable usedVoc;
            VocabularyData vocabularyData;
            // Every element must implement IConditionVO, because the typed foreach casts each item
            // and throws InvalidCastException otherwise.
            foreach (IConditionVO aux in conditions)
            {
                conditionVO = (IConditionVO)aux;
                usedVoc = conditionVO.getVocabularyData();
                foreach (DictionaryEntry entry in usedVoc)
                {
                    // The key comes from the VocabularyData itself, not from the entry key of the
                    // source table.
                    vocabularyData = (VocabularyData)entry.Value;
                    // First one wins: if conditions A and B both use key K, A's entry is added and
                    // B's is skipped, leaving one entry for K. Checking first also avoids the
                    // ArgumentException that Hashtable.Add throws on a duplicate key.
                    if (!usedVocabulary.Contains(vocabularyData.Key))
                    {
                        usedVocabulary.Add(vocabularyData.Key, vocabularyData);
                    }
                }
            }
            IExecutionStatementVO isve;
            // Then-statements are merged after the conditions, so a key already taken from a
            // condition keeps the condition's VocabularyData.
            foreach (IExecutionStatementVO aux in executionStatements)
            {
                isve = (IExecutionStatementVO)aux;
                usedVoc = isve.getVocabularyData();
                foreach (DictionaryEntry entry in usedVoc)
                {
                    vocabularyData = (VocabularyData)entry.Value;
                    if (!usedVocabulary.Contains(vocabularyData.Key))
                    {
                        usedVocabulary.Add(vocabularyData.Key, vocabularyData);
                    }
                }
            }            
            // Else-statements are merged last and add only keys found in neither the conditions
            // nor the then-statements.
            foreach (IExecutionStatementVO aux in elseExecutionStatements)
            {
                isve = (IExecutionStatementVO)aux;
                usedVoc = isve.getVocabularyData();
                foreach (DictionaryEntry entry in usedVoc)
                {
                    vocabularyData = (VocabularyData)entry.Value;
                    if (!usedVocabulary.Contains(vocabularyData.Key))
                    {
                        usedVocabulary.Add(vocabularyData.Key, vocabularyData);
                    }
                }
            }
        }
    }
}
