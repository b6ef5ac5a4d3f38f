using System.Drawing;
using DevComponents.DotNetBar;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// This is a rounded rectangle with a notch of about 6 pixels cut into the middle of its right
    /// edge, which gives a tab look.
    /// </summary>
    internal class TabStyleButtonShape : ShapeDescriptor
    {
        /// <summary>
        /// Gets whether shape can be drawn in input rectangle
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public override bool CanDrawShape(Rectangle bounds)
        {
            // Bounds of 10 or less have no room for the 2 pixel corners and the 6 pixel notch, and
            // negative origins are rejected.
            return bounds.X >= 0 && bounds.Y >= 0 && 
                bounds.Width > 10 && bounds.Height > 10;
        }


        /// <summary>
        /// Gets the inner shape for the button. This is the background path area.
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="borderSize"></param>
        /// <returns></returns>
        public override GraphicsPath GetInnerShape(Rectangle bounds, int borderSize)
        {
            // The inner path is inset by one pixel less than the border, so the background
            // slightly overlaps the border stroke instead of leaving a gap. A border of 0 gives no
            // inset.
            return GetShapePath(bounds, borderSize > 0 ? borderSize - 1 : 0, 2);
        }

        /// <summary>
        /// Gets the shape for the button. This is the border area.
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public override GraphicsPath GetShape(Rectangle bounds)
        {
            return GetShapePath(bounds, 0, 2);
        }

        /// <summary> 
        /// Constructs a grpahics path with shape information for the button
        /// </summary>
        /// <param name="bounds">Rectangle bounds</param>
        /// <param name="borderSize">Size of the border being drawn for the button</param>
        /// <param name="cornerSize">Radius of the corner</param>
        /// <returns>Path for the button</returns>
        private GraphicsPath GetShapePath(Rectangle bounds, int borderSize, int cornerSize)
        {
            GraphicsPath path = new GraphicsPath();
            var middleHeight = bounds.Height / 2;

            // Top Right corner
            path.AddArc(
                bounds.Right - (2 * cornerSize) - borderSize,
                bounds.Y + borderSize,
                (2 * cornerSize),
                (2 * cornerSize),
                270,
                90);

            // Right middle corner
            path.AddLine(
                bounds.Right - borderSize,
                bounds.Y + middleHeight - 6,
                bounds.Right - borderSize - 6,
                bounds.Y + middleHeight);

            // These two lines form a V that points inward 6 pixels at half height. For example, a
            // height of 30 puts the notch between Y+9 and Y+21, with its tip at Y+15.
            path.AddLine(
                bounds.Right - borderSize - 6,
                bounds.Y + middleHeight,
                bounds.Right - borderSize,
                bounds.Y + middleHeight + 6);

            // Bottom Right corner
            path.AddArc(
                bounds.Right - (2 * cornerSize) - borderSize,
                bounds.Bottom - (2 * cornerSize) - borderSize,
                (2 * cornerSize),
                (2 * cornerSize),
                0,
                90);

            // Bottom Left corner
            path.AddArc(
                bounds.X + borderSize,
                bounds.Bottom - (2 * cornerSize) - borderSize,
                (2 * cornerSize),
                (2 * cornerSize),
                90,
                90);

            // Top Left corner
            path.AddArc(
                bounds.X + borderSize,
                bounds.Y + borderSize,
                (2 * cornerSize),
                (2 * cornerSize),
                180,
                90);
                        
            // Closing the figure joins the top left arc back to the top right arc, which draws the
            // top edge.
            path.CloseFigure();

            return path;
        }
    }
}
