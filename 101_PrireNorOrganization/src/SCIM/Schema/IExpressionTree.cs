using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// The member order sets the numeric values, so reordering changes them.
    /// </summary>
    public enum ComparisonOperator
    {
        Equals,
        GreaterThan,
        NoEquals,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual
    };
}

namespace PrireNor.Organization.SCIM.Schema.Filters
{
    /// <summary>
    /// Builds and evaluates a boolean tree from the SCIM filters.
    /// </summary>
    public interface IExpressionTree
    {
        /// <summary>
        /// Separates the filters by their logical operator, then construct a tree based in the filter attributes, and return their roots
        /// </summary>
        /// <param name="scimFilters">List of the filters filters obtianned from the url</param>
        /// <param name="attributeName">Attribute name which you need to get value of current node</param>
        /// <param name="tail">scim.userType</param>
        /// <param name="userResourceAsJson">user json</param>
        /// <returns>If the tree was constructed correctly or not</returns>
        TreeNode ConstructTree(IReadOnlyCollection<IScimFilter> scimFilters, string attributeName, string tail, JProperty userResourceAsJson);

        /// <summary>
        /// Given a tree, uses in-order to return the boolean evaluation
        /// </summary>
        /// <param name="tree">The tree you need to evaluate</param>
        void InOrder(TreeNode tree);
    }
}
