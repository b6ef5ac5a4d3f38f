namespace PrireNor.Organization.SCIM.Schema.Filters
{
    /// <summary>
    /// A node of the expression tree built from SCIM filters.
    /// </summary>
    public class TreeNode
    {
        public IScimFilter Filter { get; set; }

        public TreeNode Left { get; set; }

        public TreeNode Right { get; set; }
    }
}
