using PrireNor.PM.UI.Controls;
using Crainiate.ERM4;
using System.Drawing;
using System.Diagnostics.Contracts;


namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Draws the chart's overlays after the base render: the selected lane or milestone highlight,
    /// each shape's icons, then the shortcut menu. The chart is fixed at construction and read on
    /// every pass.
    /// </summary>
    public class DiagramRender<T>
        :	Render where T : DiagramFlowChart
    {
        Brush _objBrush;
        readonly T _flowChart = null;

        private Color _fillingColor = Color.DarkGray;

        public DiagramRender(T flowChart)
        {
            _flowChart = flowChart;
            this.DrawSelections = true ;

            _objBrush = new SolidBrush(Color.Black);
        }

        protected T FlowChart
        {
            get
            {
                return _flowChart;
            }
        }

        /// <summary>
        /// The order sets the stacking. The highlight is drawn first and the shortcut menu last, so
        /// the shape icons never paint over the menu.
        /// </summary>
        protected override void OnPostRender(Graphics graphics)
        {
            base.OnPostRender(graphics);

            this.HighlightActiveElement(graphics);


            // Elements that are not BaseShape have no icons and are skipped.
            foreach (Element element in _flowChart.Elements)
            {
                var shape = element as PrireNor.PM.UI.Shapes20.BaseShape;

                if (shape == null)
                    continue;

                // Each shape draws its icons in its own local coordinates. The translation is
                // appended, so it applies after any zoom or scroll already on the matrix, and is
                // scaled by ScaleFactor to match.
                var transform = graphics.Transform;

                //Translate the transformation matrix based on the element's location
                graphics.TranslateTransform(shape.X * this.ScaleFactor, shape.Y * this.ScaleFactor, System.Drawing.Drawing2D.MatrixOrder.Append);

                shape.RenderIcons(graphics);

                // Restoring per element stops translations from adding up from one shape to the
                // next.
                graphics.Transform = transform;
            }

            this.RenderPieMenu(graphics);
        }

        /// <summary>
        /// Only lanes and milestones that sit in a pool get a highlight. Any other active element,
        /// or none, draws nothing.
        /// </summary>
        protected virtual void HighlightActiveElement(Graphics graphics)
        {
            if (this._flowChart.ActiveElement is Shapes20.LaneShape)
            {
                Shapes20.LaneShape activeElement = (Shapes20.LaneShape)this._flowChart.ActiveElement;

                if (activeElement.PoolContainer != null)
                {
                    PointF labelLocation = activeElement.GetLabelLocation();

                    // The pen takes the lane's own border colour, so the highlight matches the
                    // shape rather than using a fixed selection colour.
                    using (Pen pen = new Pen(activeElement.BorderColor, 2))
                    {
                        // Starts at the label location offset by the lane position, moved 2 units
                        // left so the line sits just outside the label edge.
                        var x = labelLocation.X + activeElement.X - 2;
                        var y = labelLocation.Y + activeElement.Y;
                        var height = activeElement.Height;

                        graphics.DrawLine(pen, x, y, x, y + height);
                        // The second vertical line is 30 units to the right of the first, framing
                        // the label strip. The bottom line then runs from there to the lane's full
                        // width.
                        graphics.DrawLine(pen, x + 30, y, x + 30, y + height);
                        graphics.DrawLine(pen, x + 30, y + height, x + activeElement.Width, y + height);
                    }
                }
            }
            else if (this._flowChart.ActiveElement is Shapes20.MilestoneShape)
            {
                Shapes20.MilestoneShape activeElement = (Shapes20.MilestoneShape)this._flowChart.ActiveElement;

                if (activeElement.PoolContainer != null)
                {
                    using (Pen pen = new Pen(activeElement.BorderColor, 2))
                    {
                        // The milestone position is relative to its pool, so the pool offset is
                        // added. x is the milestone's right edge.
                        var x = activeElement.PoolContainer.X + activeElement.X + activeElement.Width;
                        var y = activeElement.PoolContainer.Y + activeElement.Y;
                        var height = activeElement.Height;

                        var triangleLenght = 15;

                        // A 15-unit diagonal out and back forms a pointer that ends at y + 30.
                        // From there a straight line runs down to the full milestone height.
                        graphics.DrawLine(pen, x, y, x + triangleLenght, y + triangleLenght);
                        graphics.DrawLine(pen, x + triangleLenght, y + triangleLenght, x, y + 30);
                        graphics.DrawLine(pen, x, y + 30, x, y + height);
                    }
                }
            }
        }

        /// <summary>
        /// Renders the shortcut menu graphics, only if the menu is visible.
        /// </summary>
        /// <param name="graphics">The graphics that should be used to render the pie menu</param>
        protected virtual void RenderPieMenu(Graphics graphics)
        {
            //We will only render the menu if it is visible
            if (this._flowChart.PieMenu.Visible == false) return;

            //Store the graphics current tranformation matrix so we can restore it later
            var transform = graphics.Transform;
            // The menu is given the current zoom before rendering, so its own drawing scales with
            // the diagram.
            this._flowChart.PieMenu.ScaleFactor = this.ScaleFactor;

            //Translate the transformation matrix based on the element's location
            graphics.TranslateTransform(this._flowChart.PieMenu.X * this.ScaleFactor, this._flowChart.PieMenu.Y * this.ScaleFactor, System.Drawing.Drawing2D.MatrixOrder.Append);

            //Call the render method of the pie menu, so it is drawn
            this._flowChart.PieMenu.Render(graphics);

            //Restore the graphics transformation matrix
            graphics.Transform = transform;
        }

    }
}
