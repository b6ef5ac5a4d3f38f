/*
 * Prints a flow-chart diagram on one page. OnPrintPage reads the page's margin bounds and the
 * diagram size, shrinks the drawing to fit them but never enlarges it, and optionally clips and
 * fills the background. It then shifts and scales the graphics so that Render draws the diagram
 * from the margin corner. With no diagram set, the page stays blank.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Controls.Printing
{
    /// <summary>
    /// Prints a diagram: its elements, in the order of the render list, scaled to fit the page's
    /// margin bounds (Clip keeps the drawing inside them).
    /// </summary>
    public class PrintDocument : System.Drawing.Printing.PrintDocument
    {
        public PrintDocument(DiagramFlowChart diagram)
        {
            Diagram = diagram;
            Render = new Render();
        }

        public DiagramFlowChart Diagram { get; set; }

        public Render Render { get; private set; }

        public bool DrawBackground { get; set; }

        public bool DrawShadows { get; set; }

        public bool Clip { get; set; }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            if (Diagram == null)
            {
                return;
            }

            Rectangle bounds = e.MarginBounds;
            SizeF size = Diagram.DiagramSize;
            // Scale is the smaller of the width and height ratios, capped at 1. For example,
            // bounds of 600x800 and a 1200x1000 diagram give min(0.5, 0.8) = 0.5. Max(1f, …) keeps
            // a zero-size diagram from dividing by zero.
            float scale = Math.Min(1f, Math.Min(bounds.Width / Math.Max(1f, size.Width), bounds.Height / Math.Max(1f, size.Height)));
            Graphics graphics = e.Graphics;
            if (Clip)
            {
                graphics.SetClip(bounds);
            }
            if (DrawBackground)
            {
                using (Brush brush = new SolidBrush(Diagram.BackColor))
                {
                    graphics.FillRectangle(brush, bounds.X, bounds.Y, size.Width * scale, size.Height * scale);
                }
            }
            // The background is filled before any transform, so it scales its own size by hand.
            // Translating before scaling means diagram coordinates are scaled first and then
            // offset to the margin corner.
            graphics.TranslateTransform(bounds.X, bounds.Y);
            graphics.ScaleTransform(scale, scale);
            Render.Diagram = Diagram;
            Render.Render(graphics);
            e.HasMorePages = false;
        }
    }
}
