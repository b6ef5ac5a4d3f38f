/*
 * Exposes a SimpleXpathWrapper as a vocabulary item, using the same Format-based Value logic as
 * the complex variant but for a simple XPath.
 */
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.VocabularyXPathItem
{
    public class VocabularySimpleXPathItem : IVocabularyXPathItem
    {
        #region Variables
        private readonly SimpleXpathWrapper _simpleXPath;
        #endregion

        #region Properties
        public SimpleXpathWrapper XPath
        {
            get 
            {
                return _simpleXPath;
            }
        }

        public string Value
        {
            get
            {
                // A successfully parsed wrapper gets its ValueObject reassigned to itself, so the
                // setter runs before Format is returned; otherwise Format is returned untouched.
                if (_simpleXPath.IsParsedSuccesfully)
                {
                    _simpleXPath.ValueObject = _simpleXPath.ValueObject;
                }
                return _simpleXPath.Format;
            }
            set
            {
                _simpleXPath.Format = value;
            }
        }
        #endregion
        
        #region Constructos
        
        /// <summary>
        /// No null check here, so Value throws later if simpleXPath is null.
        /// </summary>
        public VocabularySimpleXPathItem(SimpleXpathWrapper simpleXPath)
        {
            _simpleXPath = simpleXPath;
        }
        #endregion

    }
}
