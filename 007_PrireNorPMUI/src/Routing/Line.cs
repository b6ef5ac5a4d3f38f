/*
 * Describes a routing segment between two float points and derives its travel direction, its axis
 * and its length from them. Only Start and End are stored, so every property is recomputed on each
 * read.
 */
using System;
using System.Drawing;

namespace PrireNor.PM.UI.Routing
{
    public struct Line
    {
        public PointF Start;
        public PointF End;

        public Line(PointF start, PointF end)
        {
            this.Start = start;
            this.End = end;
        }

        /// <summary>
        /// X is tested before Y, so a diagonal segment reports its horizontal direction:
        /// (0,0)-&gt;(3,4) gives Right. Equal points fall through to Up.
        /// </summary>
        public ERouteDirection Direction
        {
            get
            {
                if (this.Start.X < this.End.X)
                    return ERouteDirection.Right;
                if (this.Start.X > this.End.X)
                    return ERouteDirection.Left;
                if (this.Start.Y < this.End.Y)
                    return ERouteDirection.Down;
                return ERouteDirection.Up;
            }
        }

        /// <summary>
        /// Only an equal X counts as vertical, so a diagonal segment reports Horizontal and a
        /// zero-length one reports Vertical.
        /// </summary>
        public EOrientation Orientation
        {
            get
            {
                if (this.Start.X == this.End.X)
                    return EOrientation.Vertical;
                return EOrientation.Horizontal;
            }
        }

        /// <summary>
        /// Axis-aligned segments skip the square root. Others use the Euclidean distance:
        /// (0,0)-&gt;(3,4) gives 5.
        /// </summary>
        public float Long
        {
            get
            {
                if (this.Start.X == this.End.X)
                    return Math.Abs(this.End.Y - this.Start.Y);
                if (this.Start.Y == this.End.Y)
                    return Math.Abs(this.End.X - this.Start.X);

                return (float)Math.Sqrt(Math.Pow((this.End.X - this.Start.X), 2) + Math.Pow((this.End.Y - this.Start.Y), 2));
            }
        }
    }
}
