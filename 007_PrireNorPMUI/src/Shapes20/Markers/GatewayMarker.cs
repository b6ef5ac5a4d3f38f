/*
 * Draws the inner symbol of a BPMN gateway shape, picked by the gateway's GatewayType. Render asks
 * getMarkerPath for a GraphicsPath, which is built from the current Width and Height and cached in
 * _markerPath. Setting BpmnGateway, a size change and Dispose each dispose and clear that cache,
 * so the next Render builds it again. Render then passes the path to the render method for that
 * type, which outlines it with DefaultPen and may fill it with BorderColor. The data-based and
 * complex bars are built around the origin and moved to the shape's centre while drawing; the
 * other paths are built in the shape's own coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20.Markers
{
    public class GatewayMarker : BaseMarker
    {
        /// <summary>
        /// Its GatewayType picks the marker; while it is null, Render draws nothing and
        /// getMarkerPath builds nothing.
        /// </summary>
        private Gateway _bpmnGateway;
        /// <summary>
        /// Cached marker geometry owned by this marker; null means getMarkerPath must build it on
        /// the next call.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath _markerPath = null;

        public GatewayMarker()
        {

        }

        public GatewayMarker(Gateway bpmnGateway)
        {
            this._bpmnGateway = bpmnGateway;
        }

        public Gateway BpmnGateway
        {
            get
            {
                return _bpmnGateway;
            }
            // A new gateway may have a different type, so the old path is dropped to keep the
            // previous type's symbol from being drawn again.
            set
            {
                _bpmnGateway = value;

                //Reset path
                if (_markerPath != null)
                {
                    _markerPath.Dispose();
                    _markerPath = null;
                }
            }
        }

        /// <summary>
        /// Path coordinates are scaled from Width and Height when built, so a resize must drop the
        /// cache or the old size would be drawn.
        /// </summary>
        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();

            //Reset path
            if (_markerPath != null)
            {
                _markerPath.Dispose();
                _markerPath = null;
            }
        }

        public override void Render(System.Drawing.Graphics graphics)
        {
            if (this._bpmnGateway == null)
                return;

            GatewayType gatewayType = this._bpmnGateway.GatewayType;
            GraphicsPath graphicsPath = this.getMarkerPath(gatewayType);
            // The path is null for an Exclusive gateway whose MarkerVisible is false, and for any
            // type that getMarkerPath's switch does not handle.
            if (graphicsPath == null)
                return;

            //Render the associated logic
            switch (gatewayType)
            {
                case GatewayType.Exclusive:
                    ExclusiveGateway excGateway = (ExclusiveGateway)this._bpmnGateway;

                    // An exclusive gateway shows its X only when MarkerVisible is set; otherwise
                    // nothing is drawn.
                    if (excGateway.MarkerVisible)
                        this.renderDataBased(graphics, graphicsPath);

                    break;

                // Both event-based kinds are drawn as outlines only; the two differ only in the
                // path getMarkerPath built.
                case GatewayType.EventBasedExclusive:
                    this.renderEventBased(graphics, graphicsPath);
                    break;
                case GatewayType.EventBased:
                    this.renderEventBased(graphics, graphicsPath);
                    break;
                case GatewayType.Inclusive:
                    this.renderInclusive(graphics, graphicsPath);
                    break;
                case GatewayType.Complex:
                    this.renderComplex(graphics, graphicsPath);
                    break;
                // Both parallel kinds use the plus glyph, but only the plain Parallel gateway is
                // filled.
                case GatewayType.EventBasedParallel:
                    this.renderParallel(graphics, graphicsPath, false);
                    break;
                case GatewayType.Parallel:
                    this.renderParallel(graphics, graphicsPath, true);
                    break;
            }
        }

        #region Complex

        /// <summary>
        /// Builds one vertical bar centred on the origin, 8% of Width wide and 52% of Width tall;
        /// renderComplex draws it in four rotations to form an asterisk. For Width 50: lineWidth
        /// 2×2=4, length 13, so the rectangle is (-2, -13, 4, 26).
        /// </summary>
        private GraphicsPath createComplexPath()
        {
            double lineWidth = this.Width * 0.08;
            double length = this.Width * 0.26f;
            // The int casts truncate toward zero: for Width 40, lineWidth 3.2 and length 10.4 give
            // (-1, -10, 3, 20).
            Rectangle rectangle = new Rectangle((int)(-lineWidth * 0.5), (int)(-length),
                (int)(lineWidth), (int)(2 * length));
            
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(rectangle);

            return path;
        }

        #endregion

        #region Data-Based

        /// <summary>
        /// Same bar as the complex one but 10% of Width wide; renderDataBased draws it at +45 and
        /// -45 degrees to form an X. For Width 50: lineWidth 5, length 13, giving (-2, -13, 5, 26)
        /// since -2.5 truncates to -2.
        /// </summary>
        private GraphicsPath createDataBasedPath()
        {
            double lineWidth = this.Width * 0.1;
            double length = this.Width * 0.26f;
            Rectangle rectangle = new Rectangle((int)(-lineWidth * 0.5), (int)(-length), 
                (int)(lineWidth), (int)(2 * length));

            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(rectangle);

            return path;
        }

        #endregion

        #region Event-Based

        /// <summary>
        /// Adds the outer event ring to an existing path, as used on the parallel plus glyph; a
        /// null path is passed back unchanged. The ring spans 7/32 to 25/32 of each side, so a
        /// 32×32 shape gets bounds (7, 7, 18, 18).
        /// </summary>
        private GraphicsPath createEventBasedPath(GraphicsPath graphicsPath)
        {
            if (graphicsPath != null)
            {
                graphicsPath.AddEllipse((7f / 32f) * this.Width, (7f / 32f) * this.Height, (18f / 32f) * this.Width, (18f/ 32f) * this.Height);
                graphicsPath.CloseFigure();
            }

            return graphicsPath;
        }

        /// <summary>
        /// Builds two concentric circles plus a pentagon outline around the shape's centre.
        /// </summary>
        private GraphicsPath createEventBasedPath()
        {
            GraphicsPath graphicsPath = new GraphicsPath(FillMode.Winding);

            graphicsPath.AddEllipse((7f / 32f) * this.Width, (7f / 32f) * this.Height, (18f / 32f) * this.Width, (18f/ 32f) * this.Height);
            graphicsPath.CloseFigure();

            // Inner ring from 9/32 to 23/32 of each side; for a 32×32 shape its bounds are (9, 9,
            // 14, 14).
            graphicsPath.AddEllipse((9f / 32f) * this.Width, (9f / 32f) * this.Height, (14f / 32f) * this.Width, (14f / 32f) * this.Height);
            graphicsPath.CloseFigure();
            
            PointF centerPoint = new PointF(this.Width / 2, this.Height / 2);
            
            // Pentagon radius is 5.5/32 of Width, so 5.5 for Width 32.
            float r = (5.5f / 32f) * this.Width;

            //Draw Pentagon
            float x1 = centerPoint.X, y1 = centerPoint.Y - r;

            float x2 = centerPoint.X + r * (float)Math.Cos(0.13962634015954636);
            // Screen Y grows downward, so subtracting the sine puts this vertex above the centre;
            // the lower vertices below add it.
            float y2 = centerPoint.Y - r * (float)Math.Sin(0.13962634015954636);

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();
            // The end of each edge becomes the start of the next, chaining the five edges into one
            // outline.
            x1 = x2; y1 = y2;

            x2 = centerPoint.X + r * (float)Math.Cos(1.117010721276371);
            y2 = centerPoint.Y + r * (float)Math.Sin(1.117010721276371);

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();
            x1 = x2; y1 = y2;

            // The left vertices mirror the right ones by negating the X offset.
            x2 = centerPoint.X - r * (float)Math.Cos(1.117010721276371);
            y2 = centerPoint.Y + r * (float)Math.Sin(1.117010721276371);

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();
            x1 = x2; y1 = y2;

            x2 = centerPoint.X - r * (float)Math.Cos(0.13962634015954636);
            y2 = centerPoint.Y - r * (float)Math.Sin(0.13962634015954636);

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();
            x1 = x2; y1 = y2;

            x2 = centerPoint.X;
            y2 = centerPoint.Y - r;

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }
        #endregion

        #region Inclusive

        /// <summary>
        /// One circle with the same bounds as the event-based outer ring; renderInclusive draws it
        /// with a pen two units wide.
        /// </summary>
        private GraphicsPath createInclusivePath()
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse((7f/32f)*this.Width, (7f/32f)*this.Height, (18f/32f)*this.Width, (18f/32f)*this.Height);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        #endregion

        #region Parallel

        /// <summary>
        /// Turns a "+" glyph into a path: style 1 is FontStyle.Bold, the em size is 0.9 of Height,
        /// and the layout rectangle covers the whole shape.
        /// </summary>
        private GraphicsPath createParallelPath()
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            System.Drawing.FontFamily fontFamily = new System.Drawing.FontFamily("Arial");
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0,0,(int)this.Width, (int)this.Height);
            System.Drawing.StringFormat format = new StringFormat(StringFormatFlags.NoWrap);

            // Only horizontal alignment is set, so the glyph is centred across the width but keeps
            // the default top vertical alignment.
            format.Alignment = StringAlignment.Center;
          
            graphicsPath.AddString("+", fontFamily, 1, 0.9f * this.Height, rectangle, format);

            return graphicsPath;
        }

        /// <summary>
        /// Same as createEventBasedPath but without the inner ring: one circle and the pentagon.
        /// </summary>
        private GraphicsPath createExclusiveEventBasedPath()
        {
            GraphicsPath graphicsPath = new GraphicsPath(FillMode.Winding);

            graphicsPath.AddEllipse((7f / 32f) * this.Width, (7f / 32f) * this.Height, (18f / 32f) * this.Width, (18f/ 32f) * this.Height);
            graphicsPath.CloseFigure();

            PointF centerPoint = new PointF(this.Width / 2, this.Height / 2);
            
            float r = (5.5f / 32f) * this.Width;

            //Draw Pentagon
            float x1 = centerPoint.X, y1 = centerPoint.Y - r;

            float x2 = centerPoint.X + r * (float)Math.Cos(0.13962634015954636);
            float y2 = centerPoint.Y - r * (float)Math.Sin(0.13962634015954636);

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();
            x1 = x2; y1 = y2;

            x2 = centerPoint.X + r * (float)Math.Cos(1.117010721276371);
            y2 = centerPoint.Y + r * (float)Math.Sin(1.117010721276371);

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();
            x1 = x2; y1 = y2;

            x2 = centerPoint.X - r * (float)Math.Cos(1.117010721276371);
            y2 = centerPoint.Y + r * (float)Math.Sin(1.117010721276371);

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();
            x1 = x2; y1 = y2;

            x2 = centerPoint.X - r * (float)Math.Cos(0.13962634015954636);
            y2 = centerPoint.Y - r * (float)Math.Sin(0.13962634015954636);

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();
            x1 = x2; y1 = y2;

            x2 = centerPoint.X;
            y2 = centerPoint.Y - r;

            graphicsPath.AddLine(x1, y1, x2, y2);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Builds a path only when none is cached and a gateway is set, so repeated renders reuse
        /// one path. When the switch leaves it null (hidden exclusive marker or an unhandled type),
        /// each call tries again.
        /// </summary>
        private GraphicsPath getMarkerPath(GatewayType gatewayType)
        {
            if ((this._markerPath == null) && (this._bpmnGateway != null))
                switch (gatewayType)
                {
                    case GatewayType.Exclusive:
                        ExclusiveGateway excGateway = this._bpmnGateway as ExclusiveGateway;

                        if (excGateway.MarkerVisible)
                            this._markerPath = this.createDataBasedPath();

                        break;
                    case GatewayType.EventBased:
                        this._markerPath = this.createEventBasedPath();
                        break;
                    case GatewayType.Inclusive:
                        this._markerPath = this.createInclusivePath();
                        break;
                    case GatewayType.Complex:
                        this._markerPath = this.createComplexPath();
                        break;
                    case GatewayType.Parallel:
                        this._markerPath = this.createParallelPath();
                        break;
                    case GatewayType.EventBasedParallel:
                        // The bold plus glyph with the outer ring added, so one path holds both
                        // shapes.
                        this._markerPath = this.createEventBasedPath(this.createParallelPath());
                        break;
                    case GatewayType.EventBasedExclusive:
                        this._markerPath = this.createExclusiveEventBasedPath();
                        break;
                }

            return this._markerPath;
        }

        #endregion

        #region Render Operations

        /// <summary>
        /// Draws the same bar twice about the shape's centre, at +45 and -45 degrees, giving an X.
        /// </summary>
        void renderDataBased(Graphics graphics, GraphicsPath path)
        {
            if (path != null)
            {
                using (Brush brush = new SolidBrush(this.BorderColor))
                {
                    // Saving first lets Restore undo both the translation and the rotation, so the
                    // second pass and the caller start from the original transform.
                    GraphicsState prev = graphics.Save();
                    graphics.TranslateTransform(this.Width / 2, this.Height / 2);
                    // Rotation turns about the current origin, which after the translation is the
                    // shape's centre.
                    graphics.RotateTransform(45);
                    graphics.DrawPath(this.DefaultPen, path);
                    graphics.FillPath(brush, path);
                    graphics.Restore(prev);


                    prev = graphics.Save();
                    graphics.TranslateTransform(this.Width / 2, this.Height / 2);
                    graphics.RotateTransform(-45);
                    graphics.DrawPath(this.DefaultPen, path);
                    graphics.FillPath(brush, path);
                    graphics.Restore(prev);
                }
            }
        }

        /// <summary>
        /// Outline only, with the default pen; nothing is filled.
        /// </summary>
        void renderEventBased(Graphics graphics, GraphicsPath path)
        {
            graphics.DrawPath(this.DefaultPen, path);
        }

        void renderInclusive(Graphics graphics, GraphicsPath path)
        {
            using (Pen pen = new Pen(this.BorderColor, 2))
            {
                graphics.DrawPath(pen, path);
            }
        }

        /// <summary>
        /// Moves the cached bar itself with a matrix for each of four angles (0, 45, 90, -45),
        /// giving an eight-armed asterisk. After each pass the inverted matrix puts the path back
        /// around the origin; without that step the offsets would build up across passes and
        /// renders.
        /// </summary>
        void renderComplex(Graphics graphics, GraphicsPath path)
        {
            using (Brush brush = new SolidBrush(this.BorderColor))
            {
                using (Matrix matrixRed = new Matrix())
                {
                    matrixRed.Translate(this.Width / 2, this.Height / 2);
                    path.Transform(matrixRed);
                    graphics.DrawPath(this.DefaultPen, path);
                    graphics.FillPath(brush, path);
                    // The inverse undoes the translation and any rotation, returning the cached
                    // path to its origin-centred form, up to float rounding.
                    matrixRed.Invert();
                    path.Transform(matrixRed);
                }

                using (Matrix matrixYellow = new Matrix())
                {
                    matrixYellow.Translate(this.Width / 2, this.Height / 2);
                    // Matrix.Rotate prepends by default, so points are rotated about the origin
                    // first and then moved to the centre.
                    matrixYellow.Rotate(45);
                    path.Transform(matrixYellow);
                    graphics.DrawPath(this.DefaultPen, path);
                    graphics.FillPath(brush, path);
                    matrixYellow.Invert();
                    path.Transform(matrixYellow);
                }

                using (Matrix matrixBlue = new Matrix())
                {
                    matrixBlue.Translate(this.Width / 2, this.Height / 2);
                    matrixBlue.Rotate(90);
                    path.Transform(matrixBlue);
                    graphics.DrawPath(this.DefaultPen, path);
                    graphics.FillPath(brush, path);
                    matrixBlue.Invert();
                    path.Transform(matrixBlue);
                }

                using (Matrix matrixGreen = new Matrix())
                {
                    matrixGreen.Translate(this.Width / 2, this.Height / 2);
                    matrixGreen.Rotate(-45);
                    path.Transform(matrixGreen);
                    graphics.DrawPath(this.DefaultPen, path);
                    graphics.FillPath(brush, path);
                    matrixGreen.Invert();
                    path.Transform(matrixGreen);
                }
            }
        }

        /// <summary>
        /// The outline is always drawn; the BorderColor fill is added only when fillPath is true,
        /// so the event-based parallel plus stays hollow.
        /// </summary>
        void renderParallel(Graphics graphics, GraphicsPath path, bool fillPath)
        {
            graphics.DrawPath(this.DefaultPen, path);

            if (fillPath)
            {
                using (Brush brush = new SolidBrush(this.BorderColor))
                {
                    graphics.FillPath(brush, path);
                }
            }
        }

        #endregion

        /// <summary>
        /// Drops the gateway reference and disposes the cached path after the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this._bpmnGateway = null;

            if (_markerPath != null)
            {
                _markerPath.Dispose();
                _markerPath = null;
            }
        }
    }
}
