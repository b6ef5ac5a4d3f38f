/*
 * Exposes an XPathComplexWrapper as an XPath item of a boolean expression, reading and writing its
 * text through the wrapper's Format.
 */
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class BooleanXPathComplex : IXPathItem
    {
        #region Variables
        private XPathComplexWrapper _complexXPath;
        #endregion

        #region Properties
        public XPathComplexWrapper ComplexXPath
        {
            get 
            {
                return _complexXPath;
            }
            set { }
        }

        public string Value
        {
            get
            {
                // Unlike the vocabulary and assignee wrappers, this returns null rather than the
                // stored Format when the wrapper did not parse, and it does not reassign
                // ValueObject first.
                if (_complexXPath.IsParsedSuccesfully)
                {
                    return _complexXPath.Format;
                }

                return null;
            }
            set
            {
                // Writes Format whether or not the wrapper parsed before.
                _complexXPath.Format = value;
            }
        }

        #endregion
        
        #region Constructos
        
        public BooleanXPathComplex(XPathComplexWrapper complexXPath)
        {
            _complexXPath = complexXPath;
        }
        #endregion

    }
}
