using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Forms.Comparers
{
    /// <summary>
    /// Render comparer to be able to sort the items on a list
    /// </summary>
    public class BASearchRenderResultComparer : IComparer<BASearchRenderResult>
    {
        public int Compare(BASearchRenderResult x, BASearchRenderResult y)
        {
            // Sorts in ascending Order. A null x or y throws, because Order is read without any
            // check.
            return x.Order - y.Order;
        }       
    }
}
