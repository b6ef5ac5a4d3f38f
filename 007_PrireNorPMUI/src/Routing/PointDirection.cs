/*
 * Pairs a routing point with the direction a route should take there. Constructors given no
 * direction use ERouteDirection.Any.
 */
using System.Drawing;

namespace PrireNor.PM.UI.Routing
{
    public struct PointDirection
    {
        public PointF Point;
        public ERouteDirection Direction;

        public PointDirection(float x, float y)
            : this(new PointF(x, y), ERouteDirection.Any)
        {
        }

        public PointDirection(float x, float y, ERouteDirection direction)
            : this(new PointF(x, y), direction)
        {
        }

        public PointDirection(PointF point)
            : this(point, ERouteDirection.Any)
        {
        }

        /// <summary>
        /// Every other constructor chains to this one, so fields are assigned only here.
        /// </summary>
        public PointDirection(PointF point, ERouteDirection direction)
        {
            this.Point = point;
            this.Direction = direction;
        }
    }
}
