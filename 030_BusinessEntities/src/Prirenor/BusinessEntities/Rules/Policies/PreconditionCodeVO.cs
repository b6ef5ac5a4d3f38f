namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Collections.Generic;

    using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

    /// <summary>
    /// Class that contains the conditions code related to a Precondition
    /// </summary>
    [Serializable()]
    public class PreconditionCodeVO
    {
        /// <summary>
        /// variable that contains the information realted to a condition language
        /// </summary>
        private List<IConditionVO> conditions;

        /// <summary>
        /// Logical operator apply to all the conditions in PreconditiosVO
        /// </summary>
        private int conditionsOperator;

        /// <summary>
        /// Variable to store all vocabulary used in the Precondition Code
        /// </summary>
        private Dictionary<string, IVocabularyData> usedVocabulary;

        /// <summary>
        /// Variable to store the root element
        /// </summary>
        private string rootElement = "";

        /// <summary>
        /// Return the condtions in the Precondition
        /// </summary>
        public List<IConditionVO> Conditions
        {
            // The setter replaces the list without rebuilding the vocabulary; call
            // BuildPreconditionCodeContent afterwards.
            get
            {
                return this.conditions;
            }
            set
            {
                this.conditions = value;
            }
        }

        /// <summary>
        /// Return the conditions operator (AND/OR) in the precondition
        /// </summary>
        public int ConditionsOperator
        {
            // An untyped int with no validation is used for the AND or OR choice; the mapping of
            // values lives elsewhere.
            get
            {
                return this.conditionsOperator;
            }
            set
            {
                this.conditionsOperator = value;
            }
        }

        /// <summary>
        /// return the information of vocabulary used in the code
        /// </summary>
        public IReadOnlyDictionary<string, IVocabularyData> UsedVocabulary
        {
            // Returns a read-only view of the dictionary, so external callers cannot add entries;
            // InternalUsedVocabulary gives the assembly direct access.
            get { return this.usedVocabulary.ToReadOnlyDictionary(); }
        }

        /// <summary>
        /// return the information of vocabulary used in the code
        /// </summary>
        internal Dictionary<string, IVocabularyData> InternalUsedVocabulary
        {
            get { return this.usedVocabulary; }
        }

        /// <summary>
        /// Root element
        /// </summary>
        public string RootElement
        {
            get { return this.rootElement; }
            set { this.rootElement = value; }
        }

        /// <summary>
        /// Basic constructor
        /// </summary>
        public PreconditionCodeVO()
        {
            //Initialize all variables
            this.conditions = new List<IConditionVO>();
            // The vocabulary starts empty and is filled only by BuildPreconditionCodeContent, not
            // when conditions are added.
            this.usedVocabulary = new Dictionary<string, IVocabularyData>();
        }

        /// <summary>
        /// Calculate the vocabulary, data depences,... for the Precondition Code
        /// </summary>
        public void BuildPreconditionCodeContent()
        {
            //load the vocabulary used in the code.
            this.usedVocabulary = loadVocabulary(this);
        }

        /// <summary>
        /// load the vocabulary used in the Precondition
        /// </summary>
        /// <param name="vo">PreconditionCodeVO</param>
        private static Dictionary<string, IVocabularyData> loadVocabulary(PreconditionCodeVO vo)
        {
            Dictionary<string, IVocabularyData> result = new Dictionary<string, IVocabularyData>();

            //Load Vocabulary of the Conditions
            foreach (IConditionVO cvo in vo.conditions)
            {
                foreach (var vd in cvo.getVocabularyData())
                {
                    IVocabularyData tmpVD = vd.Value;
                    // Conditions are read in list order and the first entry for each key is kept.
                    if (!result.ContainsKey(tmpVD.Key))
                    {
                        result.Add(tmpVD.Key, tmpVD);
                    }
                }
            }

            return result;
        }
    }
}
