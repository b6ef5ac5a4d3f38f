/*
 * Lets a simple xpath wrapper act as an xpath item in a boolean expression, exposing the wrapper's
 * text as Value.
 */
using System;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class BooleanXPathSimple : IXPathItem
    {
        private SimpleXpathWrapper _simpleXpath;

        public SimpleXpathWrapper SimpleXpath
        {
            get { return _simpleXpath; }
            set { _simpleXpath = value; }
        }

        public String Value
        {
            // Returns the wrapper's Format only after a successful parse, and null otherwise.
            // Setting Value writes Format on the wrapper, so a null wrapper throws in both
            // directions.
            get {
                if (_simpleXpath.IsParsedSuccesfully)
                    return _simpleXpath.Format;

                return null;
            }
            set{
                _simpleXpath.Format = value;
            }
       }

        public BooleanXPathSimple(SimpleXpathWrapper simpleXpath)
        {
            _simpleXpath = simpleXpath;
        }
    }
}
