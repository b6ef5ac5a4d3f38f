using System.Collections.Generic;

namespace PrireNor.BusinessEntities.Forms.Comparers
{
    /// <summary>
    /// Sorts the older renders by Order, as the newer RenderComparer does.
    /// </summary>
    public class RenderComparer : IComparer<Render>
    {
        public int Compare(Render x, Render y)
        {
            return x.Order - y.Order;
        }
    }
}
