using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// Provides utility methods for several operations with points and rectangles.
    /// </summary>
    public static class DrawingUtil
    {
        /// <summary>
        /// Gets the distance between two given points.
        /// </summary>
        /// <param name="pointA">Point A.</param>
        /// <param name="pointB">Point B.</param>
        /// <returns>The distance between the two points.</returns>
        public static float GetDistance(PointF pointA, PointF pointB)
        {
            float dx = pointA.X - pointB.X;
            float dy = pointA.Y - pointB.Y;

            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Gets the middle point for a list of points.
        /// </summary>
        /// <param name="points">Point list.</param>
        /// <returns>The middle point.</returns>
        public static PointF GetLineMiddlePoint(List<PointF> points)
        {
            if (points != null && points.Count > 1)
            {
                // With an even count the two middle points are used, and with an odd count the
                // lower-index side: 5 points use indexes 1 and 2.
                int middlePosition = points.Count / 2;
                PointF prevPoint = points[middlePosition - 1];
                PointF nextPoint = points[middlePosition];

                // This is the midpoint of the middle segment, not the average of all points: (0,0)
                // and (10,4) give (5,2).
                return new PointF { X = prevPoint.X + ((nextPoint.X - prevPoint.X) / 2), Y = prevPoint.Y + ((nextPoint.Y - prevPoint.Y) / 2) };
            }

            // A null list or one with fewer than two points gives (0,0), which can't be told apart
            // from a real point at the origin.
            return new PointF();
        }

        /// <summary>
        /// Gets a rectangle which encloses all the points provided.
        /// </summary>
        /// <param name="points">Point list.</param>
        /// <returns>The bounding rectangle.</returns>
        public static RectangleF GetRectangle(List<PointF> points)
        {
            // The rectangle starts at zero size at the first point and only grows; an empty list
            // gives an empty rectangle at the origin.
            RectangleF area = new RectangleF();
            for (int i = 0; i < points.Count; i++)
            {
                PointF currentPoint = points[i];
                if (i == 0)
                {
                    // Utilize the first point as the initial location
                    area.Location = currentPoint;
                }
                else
                {
                    // Adapt the size and location to enclose the current point
                    if (currentPoint.X < area.X)
                    {
                        // Width must grow by the shift before X moves, because the growth is
                        // worked out from the old X.
                        area.Width += area.X - currentPoint.X;
                        area.X = currentPoint.X;
                    }
                    else if (currentPoint.X > area.Right)
                    {
                        // Right is X + Width, so setting Width from X stretches the right edge
                        // exactly out to the point.
                        area.Width = currentPoint.X - area.X;
                    }

                    if (currentPoint.Y < area.Y)
                    {
                        area.Height += area.Y - currentPoint.Y;
                        area.Y = currentPoint.Y;
                    }
                    else if (currentPoint.Y > area.Bottom)
                    {
                        area.Height = currentPoint.Y - area.Y;
                    }
                }
            }

            return area;
        }

        /// <summary>
        /// Gets a point which represents the specified rectangle's center.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        /// <returns>The rectangle's center.</returns>
        public static PointF GetRectangleCenter(RectangleF rectangle)
        {
            return new PointF
            {
                X = rectangle.X + (rectangle.Width / 2),
                Y = rectangle.Y + (rectangle.Height / 2)
            };
        }

        /// <summary>
        /// Gets the angle between two points.
        /// </summary>
        /// <param name="p1">First point.</param>
        /// <param name="p2">Second point.</param>
        /// <returns>The angle in radian.</returns>
        public static float GetAngle(PointF p1, PointF p2)
        {
            // Calculates the sides of a triangle
            float oppositeSide = p2.X - p1.X;
            // The Y difference is passed to Atan2 first, so the result is the usual screen angle
            // from p1 to p2 measured from the positive X axis; with Y growing downward it turns
            // clockwise.
            float adjacentSide = p2.Y - p1.Y;

            // Determines the angle between the triangle sides (tangent)
            return Convert.ToSingle(Math.Atan2(adjacentSide, oppositeSide));
        }

        /// <summary>
        /// Gets a point resulting from rotating the first point using the second point as a reference.
        /// </summary>
        /// <param name="rotatePoint">The point being rotated around the origin point.</param>
        /// <param name="originPoint">The origin point around which the rotation is being done.</param>
        /// <param name="angle">The angle towards which the rotation is being done.</param>
        /// <returns>The rotated point.</returns>
        public static PointF RotatePoint(PointF rotatePoint, PointF originPoint, float angle)
        {
            // This is the standard 2D rotation about originPoint, with the angle in radians;
            // turning (1,0) by pi/2 about (0,0) gives about (0,1).
            float newX = Convert.ToSingle((Math.Cos(angle) * (rotatePoint.X - originPoint.X)) - (Math.Sin(angle) * (rotatePoint.Y - originPoint.Y)) + originPoint.X);
            float newY = Convert.ToSingle((Math.Sin(angle) * (rotatePoint.X - originPoint.X)) + (Math.Cos(angle) * (rotatePoint.Y - originPoint.Y)) + originPoint.Y);
            return new PointF(newX, newY);
        }

        /// <summary>
        /// Adjusts a single-line text turning it into a truncated string which can be rendered inside the indicated area.
        /// </summary>
        /// <param name="sourceText">The source text.</param>
        /// <param name="textFont">The text font.</param>
        /// <param name="containerAreaWidth">The container area's width.</param>
        /// <returns>The fitted text.</returns>
        public static string AdjustSingleLineTextToContainer(string sourceText, Font textFont, int containerAreaWidth)
        {
            StringBuilder displayedText = new StringBuilder();
            // A 1x1 bitmap is only needed to get a Graphics object for measuring text; nothing is
            // drawn on it.
            using (Bitmap temporalBitmap = new Bitmap(1, 1))
            {
                // This Graphics is not in a using block, so it is released by finalization and not
                // along with the bitmap.
                Graphics temporalGraphics = Graphics.FromImage(temporalBitmap);
                SizeF textSize = temporalGraphics.MeasureString(sourceText, textFont);
                const string TruncationIndicator = "...";
                // Ten points of the width are kept as a margin, both here and in the loop.
                if (textSize.Width > containerAreaWidth - 10)
                {
                    // Let's truncate the text because it doesn't fit the screen
                    foreach (char character in sourceText)
                    {
                        // Each step measures the current prefix with the ellipsis added, so the
                        // truncated result including "..." stays under the limit.
                        textSize = temporalGraphics.MeasureString(displayedText.ToString() + TruncationIndicator, textFont);
                        if (textSize.Width >= containerAreaWidth - 10)
                        {
                            // We have reached the limit
                            break;
                        }

                        displayedText.Append(character);
                    }

                    // The ellipsis is added even when no character fits, so a very narrow
                    // container returns just "...".
                    displayedText.Append(TruncationIndicator);
                    sourceText = displayedText.ToString();
                }
            }

            return sourceText;
        }
    }
}
