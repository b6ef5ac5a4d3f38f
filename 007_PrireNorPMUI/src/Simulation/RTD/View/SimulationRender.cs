/*
 * Draws simulation results on top of a flow chart once the base render is done. OnPostRender first
 * decides whether statistics are shown at all, then picks the numeric or the percentage-bar view
 * from the shared button state. Both views walk the chart's elements, keep only shapes whose BPMN
 * element id is in both Results.ResultValues and StaticsticsContainersRectangles, and paint a
 * gradient container followed by one entry per selected statistic. The numeric view first widens
 * the container to fit its text, changing the StatisticRectangle objects held in the externally
 * set dictionary, so the new sizes carry over to later passes and to the bar view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using Brushes = System.Drawing.Brushes;
using Convert = System.Convert;
using Font = System.Drawing.Font;
using Pen = System.Drawing.Pen;
using Rectangle = System.Drawing.Rectangle;

namespace PrireNor.PM.UI.Simulation.RTD.View
{
    internal class SimulationRender<T> : Render where T : DiagramFlowChart
    {
        #region Constants

        /// <summary>
        /// Horizontal offset of the value text from its colour swatch; RenderNumericValue subtracts
        /// 3, so text starts 12 units right of the swatch's left edge.
        /// </summary>
        private const float DistanceBetweenValue = 15;
        private const float ColorBarWidth = 8;
        private const float ColorBarHeight = 8;
        /// <summary>
        /// Used both as slack when checking text width and as the value passed to
        /// ShapeUtil.DrawRoundedRectangle for the container outline.
        /// </summary>
        private const float Margin = 4;
        private static readonly Color TokenColor = Color.Red;
        /// <summary>
        /// The container gradient runs from this colour at the top-left to
        /// SecondColorContainerRectangle at the bottom-right.
        /// </summary>
        private static readonly Color FirstColorContainerRectangle = Color.White;
        private static readonly Color SecondColorContainerRectangle = Color.FromArgb(235, 238, 241);
        private static readonly Color FontColor = Color.FromArgb(56, 77, 114);

        #endregion

        #region Fields

        private readonly T _flowchart;
        private readonly SimulationButtonsState _buttonsState;

        /// <summary>
        /// The pen and brush below are shared by every draw call; PaintSolidRectangle recolours
        /// _borderRectanglePen and _rectangleBrush before each use, so their constructor colours
        /// are only starting values.
        /// </summary>
        private readonly Pen _tokenPen;
        private readonly Pen _borderContainerRectanglePen = new Pen(Color.DarkGray);
        private readonly Pen _borderRectanglePen = new Pen(Color.FromArgb(200, Color.White));
        private readonly SolidBrush _rectangleBrush = new SolidBrush(Color.FromArgb(200, Color.White));

        #endregion

        #region Constructors

        public SimulationRender(T flowchart, SimulationButtonsState buttonsState)
        {
            this._flowchart = flowchart;
            this._tokenPen = new Pen(TokenColor, 2f);
            this._buttonsState = buttonsState;
            // On by default, so statistics are drawn whenever Results is set unless a caller turns
            // this off.
            this.RenderStatistics = true;
        }

        #endregion

        #region Properties

        public bool RenderStatistics { get; set; }

        public RTDResultsModel Results { get; set; }

        public SimulationState SimulationState { get; set; }

        /// <summary>
        /// Keyed by BPMN element id; each entry holds the container rectangle and per-statistic
        /// rectangles keyed by the names used below, such as "TotalTime".
        /// </summary>
        public Dictionary<Guid, StatisticRectangle> StaticsticsContainersRectangles { get; set; }

        public string ScenarioTimeUnitText { get; set; }

        #endregion

        #region Runtime

        protected override void OnPostRender(Graphics graphics)
        {
            base.OnPostRender(graphics);

            // Statistics are skipped only when all three hold: RenderStatistics is off and the
            // simulation is neither completed nor paused; any one of them being otherwise lets
            // drawing go ahead.
            if (!this.RenderStatistics
                && this.SimulationState != SimulationState.Completed
                && this.SimulationState != SimulationState.Paused)
            {
                return;
            }

            // Without results nothing is drawn; StaticsticsContainersRectangles is read without
            // its own null check further down, so it is expected to be set whenever Results is.
            if (this.Results == null)
            {
                return;
            }

            // Only Numeric picks the text view; every other AnalysisView value falls through to
            // the percentage bars.
            if (this._buttonsState.AnalysisView == AnalysisViewType.Numeric)
            {
                this.RenderNumericValues(graphics);
            }
            else
            {
                this.RenderPercentageBars(graphics);
            }
        }

        #endregion

        /// <summary>
        /// Builds one entry per distinct element that currently holds a token, skipping tokens with
        /// no current element, ids that are not a key in the chart's Shapes (looked up by the
        /// Guid's string form) and shapes that are not BaseShape. For example, two tokens at
        /// element A and one with a null CurrentElementId yield a single entry for A.
        /// </summary>
        private Dictionary<Guid, BaseShape> GetShapesWithActiveTokens()
        {
            Dictionary<Guid, BaseShape> shapes = new Dictionary<Guid, BaseShape>();
            foreach (var tokenInfo in this.Results.TokensInfo)
            {
                // The ContainsKey test keeps the first shape found for an id, so several tokens on
                // one element never cause a duplicate-key exception from Add.
                if (tokenInfo.Value.CurrentElementId != null && !shapes.ContainsKey(tokenInfo.Value.CurrentElementId.Value)
                    && this._flowchart.Shapes.Contains(tokenInfo.Value.CurrentElementId.Value.ToString()))
                {
                    var shape = this._flowchart.Shapes[tokenInfo.Value.CurrentElementId.Value.ToString()] as BaseShape;
                    if (shape != null)
                    {
                        shapes.Add(tokenInfo.Value.CurrentElementId.Value, shape);
                    }
                }
            }
            return shapes;
        }

        /// <summary>
        /// Fill and outline share one colour, so the border only adds a one-pixel edge in the same
        /// colour rather than a visible frame.
        /// </summary>
        private void PaintSolidRectangle(Graphics graphics, float x, float y, float width, float height, Color rectangleColor)
        {
            this._borderRectanglePen.Color = rectangleColor;
            this._rectangleBrush.Color = rectangleColor;

            var rectangle = new RectangleF(x, y, width, height);
            graphics.FillRectangle(this._rectangleBrush, rectangle);
            graphics.DrawRectangle(this._borderRectanglePen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Measures the value strings of the selected statistics this container has and widens the
        /// container when a string does not fit. Text is measured at Segoe UI 10 while
        /// RenderNumericValue draws it at size 8, which leaves extra room. Widths are written back
        /// into the shared objects, so the container can only grow across passes.
        /// </summary>
        private void ReCalculateWidthContainerRectangle(Graphics graphics, StatisticRectangle container)
        {
            var statisticValues = new Dictionary<string, string>();

            if (this._buttonsState.ViewTokensCompleted.Selected
                && container.StatisticsRectangles.ContainsKey("NumberOfTokensCompleted"))
            {
                statisticValues.Add(
                    "NumberOfTokensCompleted",
                    container.StatisticsRectangles["NumberOfTokensCompleted"].NumericValue);
            }

            if (this._buttonsState.ViewTotalTime.Selected
                && container.StatisticsRectangles.ContainsKey("TotalTime"))
            {
                statisticValues.Add(
                    "TotalTime",
                    container.StatisticsRectangles["TotalTime"].NumericValue);
            }

            if (this._buttonsState.ViewAverageTime.Selected
                && container.StatisticsRectangles.ContainsKey("AverageTime"))
            {
                statisticValues.Add(
                    "AverageTime",
                    container.StatisticsRectangles["AverageTime"].NumericValue);
            }

            if (this._buttonsState.ViewTotalTimeWaiting.Selected
                && container.StatisticsRectangles.ContainsKey("TotalTimeWaitingForResource"))
            {
                statisticValues.Add(
                    "TotalTimeWaitingForResource",
                    container.StatisticsRectangles["TotalTimeWaitingForResource"].NumericValue);
            }

            if (this._buttonsState.ViewAvgTimeWaiting.Selected
                && container.StatisticsRectangles.ContainsKey("AverageTimeWaitingForResource"))
            {
                statisticValues.Add(
                    "AverageTimeWaitingForResource",
                    container.StatisticsRectangles["AverageTimeWaitingForResource"].NumericValue);
            }

            foreach (var value in statisticValues)
            {
                var valueMeasure = graphics.MeasureString(
                    value.Value,
                    new Font("Segoe UI", 10, FontStyle.Regular));

                var diffWidth = 0f;
                // Worked case: container 50 wide, text 48 wide; 48 > 50 − 4, so the container
                // becomes 48 + 4 + 2 = 54 wide and diffWidth is 50 − 48 + 4 + 2 = 8, which is
                // added to that statistic's own rectangle. Later strings in the loop compare
                // against the updated width.
                if (valueMeasure.Width > container.Rectangle.Width - Margin)
                {
                     diffWidth = (container.Rectangle.Width - valueMeasure.Width)+ Margin+2; // 2 for the container rectangle border.
                    container.Rectangle = new RectangleF(
                        container.Rectangle.X,
                        container.Rectangle.Y,
                        valueMeasure.Width + Margin + 2,
                        container.Rectangle.Height);

                    if (container.StatisticsRectangles.ContainsKey(value.Key))
                    {
                        var statisticRectangle = container.StatisticsRectangles[value.Key].Rectangle;
                        container.StatisticsRectangles[value.Key].Rectangle = new RectangleF(
                            statisticRectangle.X,
                            statisticRectangle.Y,
                            statisticRectangle.Width + diffWidth,
                            statisticRectangle.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Outlines every shape that holds a token with the red two-pixel token pen, using the
        /// shape's own path.
        /// </summary>
        private void RenderActiveTokens(Graphics graphics)
        {
            if (this.Results == null)
            {
                return;
            }
            Dictionary<Guid, BaseShape> activeShapes = this.GetShapesWithActiveTokens();

            foreach (KeyValuePair<Guid, BaseShape> element in activeShapes)
            {
                BaseShape shape = element.Value;

                //Store the graphics current tranformation matrix so we can restore it later
                var transform = graphics.Transform;

                //Translate the transformation matrix based on the element's location
                graphics.TranslateTransform(shape.X * this.ScaleFactor, shape.Y * this.ScaleFactor, MatrixOrder.Append);

                graphics.DrawPath(this._tokenPen, (GraphicsPath)shape.GetPath());

                //Restore the graphics transformation matrix
                graphics.Transform = transform;

            }
        }

        /// <summary>
        /// The RectangleF arrives by value, so the one-unit upward shift and extra height below
        /// change only what is drawn this pass, never the stored container.
        /// </summary>
        private void RenderContainerRectangle(Graphics graphics, RectangleF container)
        {
            // Empty or inverted rectangles are skipped before a gradient brush is built from them.
            if (container.Width <= 0 || container.Height <= 0)
            {
                return;
            }

            // Hide last border to container;
            container.Y -= 1;
            container.Height += 1;

            // The gradient brush takes an integer rectangle; Convert.ToInt32 rounds each edge to
            // the nearest whole number, with halves going to the even neighbour.
            var rectangle = new Rectangle(
                Convert.ToInt32(container.X),
                Convert.ToInt32(container.Y),
                Convert.ToInt32(container.Width),
                Convert.ToInt32(container.Height));

            var linearGradientBrush = new LinearGradientBrush(
                rectangle,
                FirstColorContainerRectangle,
                SecondColorContainerRectangle,
                LinearGradientMode.ForwardDiagonal);

            var originalContainerPath = new GraphicsPath();
            ShapeUtil.DrawRoundedRectangle(originalContainerPath, container, Margin);

            graphics.FillPath(linearGradientBrush, originalContainerPath);
            graphics.DrawPath(this._borderContainerRectanglePen, originalContainerPath);
        }

        /// <summary>
        /// Width is recalculated before the container is painted so the background already has the
        /// widened size when the values are drawn onto it.
        /// </summary>
        private void RenderNumericValues(Graphics graphics)
        {
            foreach (Element element in this._flowchart.Elements)
            {
                var shape = element as BaseShape;

                if (shape == null || !this.Results.ResultValues.ContainsKey(shape.BpmnElement.Id) 
                    || !this.StaticsticsContainersRectangles.ContainsKey(shape.BpmnElement.Id))
                {
                    continue;
                }

                var resultShape = this.StaticsticsContainersRectangles[shape.BpmnElement.Id];
                this.ReCalculateWidthContainerRectangle(graphics, resultShape);
                this.RenderContainerRectangle(graphics, resultShape.Rectangle);

                this.RenderShapeResultsValues(
                    graphics,
                    this.StaticsticsContainersRectangles[shape.BpmnElement.Id].StatisticsRectangles);
            }
        }

        /// <summary>
        /// Each selected statistic is drawn at its own stored rectangle, so this order only decides
        /// stacking where rectangles overlap; the swatch colour comes from the matching button.
        /// </summary>
        private void RenderShapeResultsValues(
            Graphics graphics,
            Dictionary<string, StatisticValueRectangle> dictionary)
        {
            if (this._buttonsState.ViewTokensCompleted.Selected
                && dictionary.ContainsKey("NumberOfTokensCompleted"))
            {
                this.RenderNumericValue(
                    graphics,
                    dictionary["NumberOfTokensCompleted"],
                    this._buttonsState.ViewTokensCompleted.TextColor);
            }

            if (this._buttonsState.ViewAverageTime.Selected
                && dictionary.ContainsKey("AverageTime"))
            {
                this.RenderNumericValue(
                    graphics,
                    dictionary["AverageTime"],
                    this._buttonsState.ViewAverageTime.TextColor);
            }

            if (this._buttonsState.ViewTotalTime.Selected
                && dictionary.ContainsKey("TotalTime"))
            {
                this.RenderNumericValue(
                    graphics,
                    dictionary["TotalTime"],
                    this._buttonsState.ViewTotalTime.TextColor);
            }

            if (this._buttonsState.ViewAvgTimeWaiting.Selected
                && dictionary.ContainsKey("AverageTimeWaitingForResource"))
            {
                this.RenderNumericValue(
                    graphics,
                    dictionary["AverageTimeWaitingForResource"],
                    this._buttonsState.ViewAvgTimeWaiting.TextColor);
            }

            if (this._buttonsState.ViewTotalTimeWaiting.Selected
                && dictionary.ContainsKey("TotalTimeWaitingForResource"))
            {
                this.RenderNumericValue(
                    graphics,
                    dictionary["TotalTimeWaitingForResource"],
                    this._buttonsState.ViewTotalTimeWaiting.TextColor);
            }
        }

        /// <summary>
        /// Paints an 8×8 swatch at the statistic rectangle's top-left, then the value text 12 units
        /// right and 3 units up from that corner, left-aligned. The font, brush and format are
        /// created on every call.
        /// </summary>
        private void RenderNumericValue(
            Graphics graphics,
            StatisticValueRectangle statisticRectangle,
            Color color)
        {
            var rectangle = statisticRectangle.Rectangle;

            this.PaintSolidRectangle(graphics, rectangle.X, rectangle.Y, ColorBarWidth, ColorBarHeight, color);
            graphics.DrawString(
                statisticRectangle.NumericValue,
                new Font("Segoe UI", 8, FontStyle.Regular),
                new SolidBrush(FontColor),
                new PointF(rectangle.X + DistanceBetweenValue - 3, rectangle.Y - 3),
                new StringFormat { Alignment = StringAlignment.Near });
        }

        /// <summary>
        /// Unlike the numeric view, no width recalculation happens here; containers keep whatever
        /// widths are stored, including growth left by an earlier numeric pass on the same objects.
        /// </summary>
        private void RenderPercentageBars(Graphics graphics) 
        {
            foreach (Element element in this._flowchart.Elements)
            {
                var shape = element as BaseShape;

                if (shape == null || !this.Results.ResultValues.ContainsKey(shape.BpmnElement.Id)
                    || !this.StaticsticsContainersRectangles.ContainsKey(shape.BpmnElement.Id))
                {
                    continue;
                }

                var resultShape = this.StaticsticsContainersRectangles[shape.BpmnElement.Id];
                this.RenderContainerRectangle(graphics, resultShape.Rectangle);

                this.RenderBarsResults(
                    graphics,
                    this.StaticsticsContainersRectangles[shape.BpmnElement.Id].StatisticsRectangles);
            }
        }

        private void RenderBarsResults(
            Graphics graphics,
            Dictionary<string, StatisticValueRectangle> dictionary)
        {
            if (this._buttonsState.ViewTokensCompleted.Selected
                && dictionary.ContainsKey("NumberOfTokensCompleted"))
            {
                this.RenderPercentageValue(
                    graphics,
                    dictionary["NumberOfTokensCompleted"],
                    this._buttonsState.ViewTokensCompleted.TextColor);
            }

            if (this._buttonsState.ViewAverageTime.Selected
                && dictionary.ContainsKey("AverageTime"))
            {
                this.RenderPercentageValue(
                    graphics,
                    dictionary["AverageTime"],
                    this._buttonsState.ViewAverageTime.TextColor);
            }

            if (this._buttonsState.ViewTotalTime.Selected
                && dictionary.ContainsKey("TotalTime"))
            {
                this.RenderPercentageValue(graphics,
                    dictionary["TotalTime"],
                    this._buttonsState.ViewTotalTime.TextColor);
            }

            if (this._buttonsState.ViewAvgTimeWaiting.Selected
                && dictionary.ContainsKey("AverageTimeWaitingForResource"))
            {
                this.RenderPercentageValue(
                    graphics,
                    dictionary["AverageTimeWaitingForResource"],
                    this._buttonsState.ViewAvgTimeWaiting.TextColor);
            }

            if (this._buttonsState.ViewTotalTimeWaiting.Selected
                && dictionary.ContainsKey("TotalTimeWaitingForResource"))
            {
                this.RenderPercentageValue(
                    graphics,
                    dictionary["TotalTimeWaitingForResource"],
                    this._buttonsState.ViewTotalTimeWaiting.TextColor);
            }
        }

        /// <summary>
        /// Bar length is the statistic rectangle's width scaled by PercentageValue out of 100, and
        /// its height is always ColorBarHeight regardless of the rectangle's height.
        /// </summary>
        private void RenderPercentageValue(
            Graphics graphics,
            StatisticValueRectangle statisticRectangle,
            Color color)
        {
            var rectangle = statisticRectangle.Rectangle;
            // Example: a rectangle 80 wide with PercentageValue 25 gives 80 × 25 / 100 = 20; a
            // value of 0 gives a zero-width bar, and a value above 100 runs past the rectangle's
            // right edge.
            var width = rectangle.Width * (float)statisticRectangle.PercentageValue / 100;
            PaintSolidRectangle(graphics, rectangle.X, rectangle.Y, width, ColorBarHeight, color);
        }
    }
}
