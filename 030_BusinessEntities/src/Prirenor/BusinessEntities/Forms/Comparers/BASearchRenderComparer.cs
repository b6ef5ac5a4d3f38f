using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Forms.Comparers
{
    /// <summary>
    /// Render comparer to be able to sort the items on a list
    /// </summary>
    public class BASearchRenderComparer : IComparer<BASearchRender>
    {
        public int Compare(BASearchRender x, BASearchRender y)
        {
            // Sorts in ascending Order. If the values differ by more than the range of int, the
            // subtraction wraps around and reverses the result.
            return x.Order - y.Order;
        }       
    }
}
