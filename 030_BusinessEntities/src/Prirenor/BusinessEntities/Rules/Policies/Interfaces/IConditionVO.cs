using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Rules.Policies.Interfaces
{
    /// <summary>
    /// Condition in a policy: an operator applied to the list of arguments. Operator is the only
    /// settable member. getVocabularyData returns a read-only map keyed by string, so callers
    /// cannot add entries through it.
    /// </summary>
    public interface IConditionVO
    {
        /// <summary>
        /// Relational operator to be applied in the condition.
        /// </summary>
        OperatorVO Operator { get; set; }

        /// <summary>
        /// Condition type.
        /// </summary>
        EConditionType ConditionType { get; }

        /// <summary>
        /// Gets the arguments the condition operator will be applied.
        /// </summary>
        /// <returns>Arguments the condition is related in</returns>
        List<ArgumentVO> getArguments();

        /// <summary>
        /// Get all the vocabulary items this Condition VO represents.
        /// </summary>
        /// <returns></returns>
        IReadOnlyDictionary<string, IVocabularyData> getVocabularyData();

        /// <summary>
        /// Get the value as a string.
        /// </summary>
        /// <returns></returns>
        string getStringValue();
    }
}
