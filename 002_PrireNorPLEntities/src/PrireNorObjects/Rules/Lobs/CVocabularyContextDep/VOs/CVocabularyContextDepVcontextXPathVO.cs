using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyContextDep.ManagerVO;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.VocabularyXPathItem;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyContextDep.VOs
{
    /// <summary>
    /// Holds at most one vocabulary XPath item for a vocabulary context; a null item stands for
    /// empty stored text. The wrapper binds VocabularyContext, this object, its manager and string
    /// storage into a ValueObjectWrapper.
    /// </summary>
    public class CVocabularyContextDepVcontextXPathVO : IValueObject
    {
        private IVocabularyXPathItem _vcontextXPath;

        /// <summary>
        /// True exactly when no XPath item is held, which is the state Deserialize gives for empty
        /// text and Serialize turns back into an empty string.
        /// </summary>
        public bool IsEmptyValue
        {
            get
            {
                return _vcontextXPath == null;
            }
        }
        /// <summary>
        /// Settable, so an item can be cleared to make the value empty again.
        /// </summary>
        public IVocabularyXPathItem VContextXPath
        {
            get
            {
                return _vcontextXPath;
            }
            set
            {
                _vcontextXPath = value;
            }
        }

        /// <summary>
        /// Used for empty stored text.
        /// </summary>
        public CVocabularyContextDepVcontextXPathVO()
        {
            _vcontextXPath = null;
        }

        public CVocabularyContextDepVcontextXPathVO(IVocabularyXPathItem vcontextXPath)
        {
            _vcontextXPath = vcontextXPath;
        }
    }

    /// <summary>
    /// The string constructor defers parsing to the manager's Deserialize; the other stores a ready
    /// object that Serialize turns back into text.
    /// </summary>
    public class CVocabularyContextDepVcontextXPathWrapper :
     ValueObjectWrapper<VocabularyContext, CVocabularyContextDepVcontextXPathVO, CVocabularyContextDepVcontextXPathManagerVO, string>
    {
        public CVocabularyContextDepVcontextXPathWrapper(VocabularyContext vocabularyContext, string serializeFormat, IPersistenceManager persistenceManager)
            : base(vocabularyContext, serializeFormat, persistenceManager)
        {
        }
        public CVocabularyContextDepVcontextXPathWrapper(VocabularyContext vocabularyContext, CVocabularyContextDepVcontextXPathVO cVocabularyDepXPathExpressionVO, IPersistenceManager persistenceManager)
            : base(vocabularyContext, cVocabularyDepXPathExpressionVO, persistenceManager)
        {
        }
    }
}
