/*
 * Visitor for the XPath tree. XPathElement.Accept calls PreVisit, Visit and PostVisit around each
 * node's children and returns the Visit result of the node it starts from.
 */
using Prirenor.Expression.XPath.Elements;

namespace Prirenor.Expression.XPath.Interfaces
{
    public interface IXPathVisitor
    {
        object Visit(XPathElement node);
        object Visit(XPathConstantElement node);

        object Visit(XPathFunctionElement node);

        object Visit(XPathFunctionIdentifierElement node);

        object Visit(XPathLexicalElement node);

        object Visit(XPathOperatorElement node);

        object Visit(XPathWithElement node);

        void PreVisit(XPathElement node);
        void PostVisit(XPathElement node);
    }
}
