using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Rule body made of conditions joined by ConditionsOperator, statements run when they hold,
    /// and an else branch of statements.
    /// </summary>
    [Serializable]
    public class RuleCodeVO
    {
        #region Properties

        /// <summary>
        /// Gets or sets the conditions.
        /// </summary>
        /// <value>The conditions.</value>
        public List<IConditionVO> Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }

        /// <summary>
        /// Gets or sets the execution statements.
        /// </summary>
        /// <value>The execution statements.</value>
        public List<IExecutionStatementVO> ExecutionStatements
        {
            get { return executionStatements; }
            set { executionStatements = value; }
        }

        /// <summary>
        /// Gets or sets the else execution statements.
        /// </summary>
        /// <value>The else execution statements.</value>
        public List<IExecutionStatementVO> ElseExecutionStatements
        {
            get { return elseExecutionStatements; }
            set { elseExecutionStatements = value; }
        }

        /// <summary>
        /// Gets or sets the conditions operator.
        /// </summary>
        /// <value>The conditions operator.</value>
        public int ConditionsOperator
        {
            get { return conditionsOperator; }
            set { conditionsOperator = value; }
        }

        /// <summary>
        /// Contains the <see cref="VocabularyContext"/>s that this rule uses.
        /// NOTE: in this dictionary if a vocabulary is used many times from contexts of different order,
        /// only one reference is added and will be the vocabulary that was added first to the list.
        /// </summary>
        public IReadOnlyDictionary<string, IVocabularyData> UsedVocabulary
        {
            get
            {
                // Returns a read-only view, so callers cannot change the cached set. It stays
                // empty until BuildRuleContent runs.
                return this.usedVocabulary.ToReadOnlyDictionary();
            }
        }

        #endregion

        private List<IConditionVO> conditions;
        private List<IExecutionStatementVO> executionStatements;
        private List<IExecutionStatementVO> elseExecutionStatements;

        private int conditionsOperator;

        private Dictionary<string, IVocabularyData> usedVocabulary;

        public RuleCodeVO()
        {
            conditions = new List<IConditionVO>();
            executionStatements = new List<IExecutionStatementVO>();
            elseExecutionStatements = new List<IExecutionStatementVO>();
            this.usedVocabulary = new Dictionary<string, IVocabularyData>();
        }

        /// <summary>
        /// Builds the rule content.
        /// Loads all vocabularies and contexts
        /// </summary>
        public void BuildRuleContent()
        {
            // Must be called again after any change to the condition or statement lists, otherwise
            // UsedVocabulary keeps returning stale entries.
            this.usedVocabulary = loadVocabulary(this);
        }

        /// <summary>
        /// Loads the vocabulary and contexts for this vo
        /// </summary>
        /// <param name="vo"></param>
        /// <returns></returns>
        private static Dictionary<string, IVocabularyData> loadVocabulary(RuleCodeVO vo)
        {
            Dictionary<string, IVocabularyData> usedVocabulary = new Dictionary<string, IVocabularyData>();

            foreach (IConditionVO condition in vo.conditions)
            {
                foreach (KeyValuePair<string, IVocabularyData> entry in condition.getVocabularyData())
                {
                    IVocabularyData vocData = entry.Value;

                    // Uses the data's own Key rather than the entry's dictionary key, so
                    // deduplication depends on IVocabularyData.Key.
                    if (!usedVocabulary.ContainsKey(vocData.Key))
                        usedVocabulary.Add(vocData.Key, vocData);
                }
            }
            foreach (IExecutionStatementVO exmentSmnt in vo.executionStatements)
            {
                foreach (KeyValuePair<string, IVocabularyData> entry in exmentSmnt.getVocabularyData())
                {
                    IVocabularyData vocData = entry.Value;

                    if (!usedVocabulary.ContainsKey(vocData.Key))
                        usedVocabulary.Add(vocData.Key, vocData);
                }
            }
            foreach (IExecutionStatementVO exmentSmnt in vo.elseExecutionStatements)
            {
                foreach (KeyValuePair<string, IVocabularyData> entry in exmentSmnt.getVocabularyData())
                {
                    IVocabularyData vocData = entry.Value;

                    if (!usedVocabulary.ContainsKey(vocData.Key))
                        usedVocabulary.Add(vocData.Key, vocData);
                }
            }

            return usedVocabulary;
        }
    }
}
