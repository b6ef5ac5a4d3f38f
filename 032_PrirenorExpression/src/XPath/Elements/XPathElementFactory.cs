/*
 * Picks the XPathElement subclass for a grammar type name, so that parser reductions and terminal
 * tokens become typed nodes.
 */
using System;
using System.Linq;
using Prirenor.Expression.XPath.Elements;

namespace Prirenor.Expression.XPath.Elements
{
    static class XPathElementFactory
    {
        /// <summary>
        /// The checks run in this order: Function, the constant types, the function identifier
        /// types, the operator types, then WithExpression. Any other name gives a plain
        /// XPathElement.
        /// </summary>
        internal static XPathElement CreateElement(string type)
        {
            if (type == XPathElementTypes.Function)
            {
                return new XPathFunctionElement(type);               
            }
            if(XPathElementTypes.KnownConstants.Contains(type)) 
            {
                return new XPathConstantElement(type);                
            }

            if (XPathElementTypes.KnownFunctions.Contains(type))
            {
                return new XPathFunctionIdentifierElement(type);
            }

            if (XPathElementTypes.KnownOperators.Contains(type))
            {
                return new XPathOperatorElement(type);
            }

            if (XPathElementTypes.WithExpression == type)
            {
                return new XPathWithElement(type);
            }

            return new XPathElement(type);

        }

        /// <summary>
        /// Terminals whose type name is an operator type become operator elements holding the
        /// token. Everything else, including calls with an empty type, becomes an
        /// XPathLexicalElement built from the token.
        /// </summary>
        internal static XPathElement CreateLexicalElement(string type, string token)
        {
            if (XPathElementTypes.KnownOperators.Contains(type))
            {
                return new XPathOperatorElement(type, token);
            }
            return new XPathLexicalElement(token);
        }
    }
}
