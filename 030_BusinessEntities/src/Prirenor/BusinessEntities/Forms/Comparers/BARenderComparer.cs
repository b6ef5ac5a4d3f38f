/*
 * Sorts BARender items by Order ascending: a smaller Order gives a negative result.
 */
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Forms.Comparers
{
    public class BARenderComparer : IComparer<BARender>
    {
        public int Compare(BARender x, BARender y)
        {
            return x.Order - y.Order;
        }
    }
}
