/*
 * Vocabulary data items whose VocabularyContext is filled at construction. One is built from an
 * XPath with Guid.Empty as id and a null value. The other copies an existing item and also takes
 * over that item's context.
 */
using Prirenor.DA.Defs;
using System;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    public class VirtualVocabularyData : VocabularyData
    {
        public VirtualVocabularyData(string xPathExpression, EDataType dataType, EDestinationUse use, VocabularyContext vocabularyContext)
            : base(Guid.Empty, xPathExpression, null, dataType, use)
        {
            //Set vocabulary context
            this.vocabularyContext = vocabularyContext;
        }

        /// <summary>
        /// The base copy constructor copies only id, key, value, data type and use, so this
        /// constructor carries the context over itself. ValueSetted still starts false.
        /// </summary>
        public VirtualVocabularyData(IVocabularyData data)
            : base(data)
        {
            //Set vocabulary context
            this.vocabularyContext = data.VocabularyContext;
        }
    }
}
