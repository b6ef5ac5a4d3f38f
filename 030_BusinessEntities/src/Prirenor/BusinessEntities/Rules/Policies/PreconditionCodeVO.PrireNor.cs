using System;
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Info associated with every policy precondition code.
    /// </summary>
    [Serializable]
    public class PreconditionCodeVO
    {
        /// <summary>
        /// Conditions list.
        /// </summary>
        private ArrayList conditions;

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
            set{ conditions = value; }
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
            // There is no setter: the table is created once and only grows when
            // BuildPreconditionCodeContent runs.
            get{ return usedVocabulary; }            
        }

        /// <summary>
        /// RootElement X/set.
        /// </summary>
        private string rootElement = "";
        public string RootElement
        {
            get { return rootElement; }
            set { rootElement = value; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public PreconditionCodeVO()
        {
            // No operator is assigned, so ConditionsOperator starts at 0 until it is set.
            conditions = new ArrayList();            
            usedVocabulary = new Hashtable();
        }

        /// <summary>
        /// Builds the precondition code content.
        /// </summary>
        public void BuildPreconditionCodeContent()
        {
            loadVocabulary();
        }

        /// <summary>
        /// Loads vocabulary.
        /// </summary>
        private void loadVocabulary()
        {
            IConditionVO conditionVO;
            Hashtable usedVoc;
            VocabularyData vocabularyData;
            // Every element must implement IConditionVO, or the foreach cast throws
            // InvalidCastException.
            foreach (IConditionVO aux in conditions)
            {
                conditionVO = (IConditionVO)aux;
                usedVoc = conditionVO.getVocabularyData();
                foreach (DictionaryEntry entry in usedVoc)
                {
                    vocabularyData = (VocabularyData)entry.Value;
                    // Duplicate keys across conditions are dropped and the first entry is kept;
                    // repeated calls only add entries, never remove them.
                    if (!usedVocabulary.Contains(vocabularyData.Key))
                    {
                        usedVocabulary.Add(vocabularyData.Key, vocabularyData);
                    }
                }
            }
        }
    }
}
