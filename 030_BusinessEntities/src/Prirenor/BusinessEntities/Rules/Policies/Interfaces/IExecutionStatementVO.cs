using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;

namespace Prirenor.BusinessEntities.Rules.Policies.Interfaces
{
    /// <summary>
    /// Execution statement in a policy. It exposes its kind and the vocabulary items it uses as a
    /// read-only map keyed by string.
    /// </summary>
    public interface IExecutionStatementVO
    {
        /// <summary>
        /// Tells whether this statement is a Set or an Action.
        /// </summary>
        EExecutionStatementType StatementType { get; }

        /// <summary>
        /// Get all the vocabulary items this Execution Statement VO represents.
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
