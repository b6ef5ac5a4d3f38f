/*
 * Defines a right-pointing chevron outline for breadcrumb buttons: a flat left edge notched inward
 * and a pointed right tip, each half the bounds' height deep. Inner and outer shapes are built by
 * the same path routine.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View
{
    class ArrowButtonShapeDescriptor : ShapeDescriptor
    {
        public override bool CanDrawShape(Rectangle bounds)
        {
            // Shapes are only drawn for a non-negative origin and a size above 10 pixels each way,
            // so the half-height notch and tip always fit.
            return bounds.X >= 0 && bounds.Y >= 0 && bounds.Width > 10 && bounds.Height > 10;
        }

        public override GraphicsPath GetInnerShape(Rectangle bounds, int borderSize)
        {
            return GetShapePath(bounds, borderSize == 0 ? 0 : borderSize - 1, 2);
        }

        public override GraphicsPath GetShape(Rectangle bounds)
        {
            return GetShapePath(bounds, 0, 2);
        }

        private GraphicsPath GetShapePath(Rectangle bounds, int borderSize, int cornerSize)
        {
            var graphicsPath = new GraphicsPath();
            // For bounds (0,0,40,20), offset is 10 and the figure runs
            // (0,0)→(30,0)→(40,10)→(30,20)→(0,20)→(10,10), then closes. Consecutive AddLine
            // segments are joined automatically.
            var offset = bounds.Height / 2;

            graphicsPath.AddLine(bounds.X, bounds.Y, bounds.Right - offset, bounds.Y);
            graphicsPath.AddLine(bounds.Right, bounds.Y + offset, bounds.Right - offset, bounds.Bottom);
            graphicsPath.AddLine(bounds.X, bounds.Bottom, bounds.X + offset, bounds.Y + offset);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }
    }
}
