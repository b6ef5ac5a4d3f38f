/*
 * Exposes an XPathComplexWrapper as a vocabulary item. Value reads and writes the wrapper's
 * Format, and XPath gives direct access to the wrapper.
 */
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.VocabularyXPathItem
{
    public class VocabularyComplexXPathItem : IVocabularyXPathItem
    {
        #region Variables
        private readonly XPathComplexWrapper _complexXPath;
        #endregion

        #region Properties
        public XPathComplexWrapper XPath
        {
            get 
            {
                return _complexXPath;
            }
        }

        public string Value
        {
            get
            {
                // When parsing succeeded, ValueObject is assigned to itself so its setter runs
                // before Format is read; an unparsed wrapper returns Format exactly as it was last
                // set.
                if (_complexXPath.IsParsedSuccesfully)
                {
                    _complexXPath.ValueObject = _complexXPath.ValueObject;
                }
                return _complexXPath.Format;
            }
            set
            {
                _complexXPath.Format = value;
            }
        }

        #endregion
        
        #region Constructos
        
        /// <summary>
        /// The wrapper is stored without a check, so a null here makes every read of Value throw.
        /// </summary>
        public VocabularyComplexXPathItem(XPathComplexWrapper complexXPath)
        {
            _complexXPath = complexXPath;
        }
        #endregion

    }
}
