/*
 * Lets an xpath-with-scopes wrapper act as an xpath item in a boolean expression, exposing the
 * wrapper's text through Value.
 */
using System;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class BooleanXPathSimpleWithScope : IXPathItem
    {
        private XPathSimpleWithScopesWrapper _xPathSimpleWithScopes;

        public XPathSimpleWithScopesWrapper XPathSimpleWithScopes
        {
            get { return _xPathSimpleWithScopes; }
            set {  }
        }

        public String Value
        {
            get
            {
                // Format is returned only when the wrapper parsed successfully, and null
                // otherwise. The setter writes Format straight through to the wrapper, and both
                // throw if no wrapper was given.
                if (_xPathSimpleWithScopes.IsParsedSuccesfully)
                    return _xPathSimpleWithScopes.Format;

                return null;
            }
            set
            {
                _xPathSimpleWithScopes.Format = value;
            }
        }

        public BooleanXPathSimpleWithScope(XPathSimpleWithScopesWrapper xPathSimpleWithScopes)
        {
            _xPathSimpleWithScopes = xPathSimpleWithScopes;
        }
    }
}
