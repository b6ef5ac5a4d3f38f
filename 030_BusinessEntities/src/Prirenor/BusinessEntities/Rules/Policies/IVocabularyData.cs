using System;
using Prirenor.DA.Defs;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Read-only view of one vocabulary entry. Value is an untyped object, so read DataType before
    /// casting it.
    /// </summary>
    public interface IVocabularyData
    {
        /// <summary>
        /// Vocabulary identifier
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Key in the vocabulary
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Destination use of the vocabulary
        /// </summary>
        EDestinationUse Use { get; }

        /// <summary>
        /// Data type of the value
        /// </summary>
        EDataType DataType { get; }

        /// <summary>
        /// Value assigned
        /// </summary>
        Object Value { get; }

        /// <summary>
        /// Vocabulary context
        /// </summary>
        VocabularyContext VocabularyContext { get; }

        /// <summary>
        /// Gets the value as a string.
        /// </summary>
        /// <returns></returns>
        string getStringValue();
    }
}
