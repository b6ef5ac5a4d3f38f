using Prirenor.Expression.XPath.Elements;

namespace Prirenor.Expression.XPath.Interfaces
{
    /// <summary>
    /// Interface for an XPath statement visitor.
    /// </summary>
    public interface IXPathVisitor
    {
        /// <summary>
        /// Pre-visit the element. 
        /// </summary>
        /// <param name="element">XPath element to prevoisit</param>
        void PreVisit(XPathElement element);
        /// <summary>
        /// Visit the element.
        /// </summary>
        /// <param name="element">XPath element to visit</param>
        object Visit(XPathElement element);
        /// <summary>
        /// Post-visit the element. 
        /// </summary>
        /// <param name="element">XPath element to postvisit</param>
        void PostVisit(XPathElement element);
    }
}
