using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;

namespace PrireNor.PL.Entities.Commons.XPaths
{
    /// <summary>
    /// Repesents a xpath element (fact or attribute or scope attribute) with filter subsection.
    /// </summary>
    public interface IComplexXPathItem : IXPathItem
    {
        /// <summary>
        /// Determines if this instance has filter or not.
        /// </summary>
        bool HasFilter { get;}
        /// <summary>
        /// Gets or sets the filter node for this instance
        /// </summary>
        INode FilterNode { get; set;}
    }
}
