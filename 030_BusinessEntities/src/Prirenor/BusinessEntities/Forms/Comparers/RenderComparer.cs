using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Forms.Comparers
{
    /// <summary>
    /// Render comparer to be able to sort the items on a list
    /// </summary>
    public class RenderComparer : IComparer<Render>
    {
        public int Compare(Render x, Render y)
        {
            // Sorts in ascending Order. Renders with the same Order compare as 0, so their
            // relative position is not fixed.
            return x.Order - y.Order;
        }       
    }
}
