using System.Collections.Generic;

namespace PrireNor.Authorization.BL.Model
{
    /// <summary>
    /// A category node of the pages tree.
    /// </summary>
    public class CategoryNodeAuthorization
    {
        public string CategoryType { get; set; }

        public List<WebPageAuthorization> Pages { get; set; }

        public List<CategoryNodeAuthorization> SubCategories { get; set; }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Gets the pages of this node and of all its sub categories.
        /// </summary>
        /// <returns>Pages list.</returns>
        public List<WebPageAuthorization> GetAllLeaves()
        {
            var leaves = new List<WebPageAuthorization>();

            // Null Pages or SubCategories count as empty. Own pages come first, then each
            // subcategory depth-first, in list order.
            if (Pages != null)
            {
                leaves.AddRange(Pages);
            }

            if (SubCategories != null)
            {
                foreach (var subCategory in SubCategories)
                {
                    // Recursion assumes the tree has no cycles. A node reachable from itself would
                    // recurse until the stack overflows.
                    leaves.AddRange(subCategory.GetAllLeaves());
                }
            }

            return leaves;
        }
    }
}
