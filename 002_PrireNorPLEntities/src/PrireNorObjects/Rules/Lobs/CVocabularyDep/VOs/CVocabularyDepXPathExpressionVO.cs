/*
 * Holds at most one vocabulary XPath item for a definition; a null item stands for empty stored
 * text. The wrapper binds Definition, this object, its manager and string storage into a
 * ValueObjectWrapper.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyDep.ManagerVO;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.VocabularyXPathItem;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyDep.VOs
{
    public class CVocabularyDepXPathExpressionVO : IValueObject
    {
        private IVocabularyXPathItem _xPathItemExpression;

        /// <summary>
        /// True exactly when no item is held; Serialize relies on it to return empty text.
        /// </summary>
        public bool IsEmptyValue
        {
            get
            {
                return _xPathItemExpression == null;
            }
        }
        /// <summary>
        /// Settable, so clearing the item makes the value empty again.
        /// </summary>
        public IVocabularyXPathItem XPathItemExpression
        {
            get
            {
                return _xPathItemExpression;
            }
            set
            {
                _xPathItemExpression = value;
            }
        }

        /// <summary>
        /// Constructor del XPathItemExpression
        /// </summary>
        /// <param name="xPathItemExpression">Vocabulario XPath a ejecutar</param>
        public CVocabularyDepXPathExpressionVO(IVocabularyXPathItem xPathItemExpression)
        {
            _xPathItemExpression = xPathItemExpression;
        }

        /// <summary>
        /// Used for empty stored text; IsEmptyValue is then true.
        /// </summary>
        public CVocabularyDepXPathExpressionVO()
        {
            _xPathItemExpression = null;
        }
    }

    /// <summary>
    /// The string constructor defers parsing to the manager's Deserialize; the other stores a ready
    /// object.
    /// </summary>
    public class CVocabularyDepXPathExpressionWrapper :
     ValueObjectWrapper<Definition, CVocabularyDepXPathExpressionVO, CVocabularyDepXPathExpressionManagerVO, string>
    {
        public CVocabularyDepXPathExpressionWrapper(Definition definition, string serializeFormat, IPersistenceManager persistenceManager)
            : base(definition, serializeFormat, persistenceManager)
        {
        }
        public CVocabularyDepXPathExpressionWrapper(Definition definition, CVocabularyDepXPathExpressionVO cVocabularyDepXPathExpressionVO, IPersistenceManager persistenceManager)
            : base(definition, cVocabularyDepXPathExpressionVO, persistenceManager)
        {
        }
    }
}
