/*
 * Draws the small task-type glyph of a BPMN task shape as GraphicsPath outlines built from
 * fractions of the marker's Width and Height. Render chooses a routine by TaskType. Service,
 * Script, Send, Receive and Manual share one path, cached in _markerPath by the lazy MarkerPath
 * getter. BusinessRule and User build two paths on each call and draw them in turn. Changing
 * TaskType or Size disposes and clears the cache, so the next render rebuilds it at the current
 * size; _fillPath, set only by the send builder, makes the shared routine fill the path as well as
 * outline it.
 */
using System;
using PrireNor.PM.UI.Shapes20.Markers;
using System.Drawing;
using System.Drawing.Drawing2D;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20.Markers
{
    /// <summary>
    /// Every render routine translates by the marker's X and Y, so all paths are built in local
    /// coordinates from (0,0) to (Width,Height).
    /// </summary>
    public class TaskTypeMarker : BaseMarker
    {
        /// <summary>
        /// Stores the task type value
        /// </summary>
        private TaskType _taskType;

        /// <summary>
        /// Stores the marker path according to the task type
        /// </summary>
        private GraphicsPath _markerPath;

        /// <summary>
        /// Indicates if the path should be filled or not
        /// </summary>
        private Boolean _fillPath;


        /// <summary>
        /// Initializes a new instance of a <see cref="TaskTypeMarker"/>class.
        /// </summary>
        public TaskTypeMarker()
        {
            // Only this constructor sets border width 2 and a 1-pixel default pen; the TaskType
            // constructor sets just the type and size, leaving both at whatever BaseMarker
            // provides.
            this.BorderWidth = 2;
            this.DefaultPen.Width = 1;
            // At this 16 by 16 size the fractions below become pixels, e.g. Height * 0.125F gives
            // 2.
            this.Size = new SizeF(16, 16);
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="TaskTypeMarker"/>class.
        /// </summary>
        public TaskTypeMarker(TaskType taskType)
        {
            this._taskType = taskType;
            this.Size = new SizeF(16, 16);
        }

        /// <summary>
        /// Gets the marker path according to the task type
        /// </summary>
        protected GraphicsPath MarkerPath
        {
            get
            {
                // For BusinessRule and User, NewMarkerPath returns null, so the cache stays empty
                // and is tried again on each access until one of their routines stores a path
                // directly.
                if (this._markerPath == null)
                {
                    this._markerPath = this.NewMarkerPath();
                }

                return this._markerPath;
            }
        }

        /// <summary>
        /// Gets or sets the task type
        /// </summary>
        public TaskType TaskType
        {
            get { return this._taskType; }
            set
            {
                this._taskType = value;

                //Invalidate _markerPath, It should be created again based on this new task type
                if (this._markerPath != null)
                {
                    // Disposing before dropping the reference releases the GDI+ path, and clearing
                    // _fillPath lets the next build decide filling afresh; only the send builder
                    // turns it back on.
                    this._markerPath.Dispose();
                    this._markerPath = null;

                    //Set to false, to recreate it on NewMarkerPath(...)
                    this._fillPath = false;
                }
            }
        }

        #region Override methods

        protected override void OnSizeChanged()
        {
            // Paths capture Width and Height when they are built, so a size change must drop the
            // cached one or the old geometry would keep being drawn.
            base.OnSizeChanged();

            //Invalidate _markerPath, It should be created again when needed, using the new size
            if (this._markerPath != null)
            {
                this._markerPath.Dispose();
                this._markerPath = null;
            }
        }

        #endregion

        #region Public methods

        public override void Render(Graphics graphics)
        {
            // Task types not listed here draw nothing. The five simple types differ only in which
            // path NewMarkerPath built, while BusinessRule and User use their own two-pass
            // routines.
            switch (this._taskType)
            {
                case TaskType.Service:
					this.RenderMarkerPath(graphics);
                    break;

                case TaskType.Script:
                    this.RenderMarkerPath(graphics);
                    break;

                case TaskType.Send:
                    this.RenderMarkerPath(graphics);
                    break;

                case TaskType.Receive:
                    this.RenderMarkerPath(graphics);
                    break;

                case TaskType.Manual:
                    this.RenderMarkerPath(graphics);
                    break;

                case TaskType.BusinessRule:
                    this.RenderBusinessRulePath(graphics);
                    break;

                case TaskType.User:
                    this.RenderUserPath(graphics);
                    break;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Creates and returns the manual path
        /// </summary>
        private GraphicsPath CreateManualPath()
        {
            GraphicsPath path = new GraphicsPath();
            
            // Traces a hand: a thumb whose tip is at 0.8 of the width, then four fingers each 0.13
            // of the height tall, with tips at Width, 0.95, 0.9 and 0.85 of the width. Where a
            // line starts away from the previous end point, GraphicsPath joins the two points with
            // a connecting segment.
            path.AddLine(0, Height * 0.22F, Width * 0.19F, Height * 0.12F);
            path.AddLine(Width * 0.19F, Height * 0.12F, Width * 0.5F, Height * 0.12F);
            path.AddLine(Width * 0.5F, Height * 0.12F, Width * 0.6F, Height * 0.12F);
            path.AddLine(Width * 0.8F, Height * 0.12F, Width * 0.8F, Height * 0.25F);
            path.AddLine(Width * 0.6F, Height * 0.25F, Width * 0.5F, Height * 0.25F);
            path.AddLine(Width * 0.5F, Height * 0.25F, Width, Height * 0.25F);
            path.AddLine(Width, Height * 0.25F, Width, Height * 0.38F);
            path.AddLine(Width, Height * 0.38F, Width * 0.5F, Height * 0.38F);
            path.AddLine(Width * 0.95F, Height * 0.38F, Width * 0.95F, Height * 0.51F);
            path.AddLine(Width * 0.95F, Height * 0.51F, Width * 0.5F, Height * 0.51F);
            path.AddLine(Width * 0.9F, Height * 0.51F, Width * 0.9F, Height * 0.64F);
            path.AddLine(Width * 0.9F, Height * 0.64F, Width * 0.5F, Height * 0.64F);
            path.AddLine(Width * 0.85F, Height * 0.64F, Width * 0.85F, Height * 0.77F);
            path.AddLine(Width * 0.85F, Height * 0.77F, Width * 0.2F, Height * 0.77F);
            path.AddLine(Width * 0.2F, Height * 0.77F, 0, Height * 0.7F);
            path.AddLine(0, Height * 0.7F, 0, Height * 0.22F);
            // The last line already ends at the starting point (0, 0.22H), so closing adds no
            // visible segment.
            path.CloseFigure();

            return path;

        }

        /// <summary>
        /// Creates and returns the receive path
        /// </summary>
        private GraphicsPath CreateReceivePath()
        {
            GraphicsPath path = new GraphicsPath();

            //Retangle with open right side
            float mediumHeight = Height * 0.125F;
            // At 16 by 16, mediumHeight is 2, so the envelope body spans y 2 to 14 across the full
            // width.
            path.AddLine(0, Height - mediumHeight, Width, Height - mediumHeight);
            path.AddLine(Width, Height - mediumHeight, Width, mediumHeight);
            path.AddLine(0, mediumHeight, Width, mediumHeight);
            path.AddLine(0, mediumHeight, 0, Height - mediumHeight);
            // Closing here ends the body figure, so the two flap lines below start a new, open
            // figure drawn as a V meeting at (8, 8) at the default size.
            path.CloseFigure();

            //Envelope opened
            path.AddLine(0, mediumHeight, Width * 0.5F, Height * 0.5F);
            path.AddLine(Width * 0.5F, Height * 0.5F, Width, mediumHeight);

            return path;

        }

        /// <summary>
        /// Creates and returns the reference path
        /// </summary>
        private GraphicsPath CreateReferencePath()
        {
            GraphicsPath path = new GraphicsPath();

            // An arrow: a diagonal from the lower left to the upper right, then a head from 0.5W
            // back along the top edge and down the right side to 0.5H.
            path.AddLine(Width * 0.2F, Height * 0.8F, Width * 0.8F, Height * 0.2F);
            path.AddLine(Width * 0.5F, Height * 0.2F, Width * 0.8F, Height * 0.2F);
            path.AddLine(Width * 0.8F, Height * 0.2F, Width * 0.8F, Height * 0.5F);

            return path;
        }

        /// <summary>
        /// Creates and returns the script path
        /// </summary>
        private GraphicsPath CreateScriptPath()
        {
            GraphicsPath path = new GraphicsPath();

            // Outlines a scroll: straight top and bottom edges between 0.25 and 0.725 of the
            // width, joined by two S-shaped Bezier sides.
            path.AddLine(Width * 0.25F, 0, Width * 0.725F, 0);
            path.AddBezier(new PointF(Width * 0.725F, 0), new PointF(Width * 0.5F, Height * 0.3333F), new PointF(Width, Height * 0.6666F), new PointF(Width * 0.725F, Height));
            path.AddLine(Width * 0.725F, Height, Width * 0.25F, Height);
            path.AddBezier(new PointF(Width * 0.25F, Height), new PointF(Width * 0.5F, Height * 0.6666F), new PointF(0, Height * 0.3333F), new PointF(Width * 0.25F, 0));
            path.CloseFigure();

            //First lines
            path.AddLine(Width * 0.3F, Height * 0.2F, Width * 0.55F, Height * 0.2F);
            // Closing each stroke makes it its own figure, so it is not joined to the next. Each
            // stroke starts 0.05 of the width further right and 0.2 of the height lower; at 16 by
            // 16 the first runs from x 4.8 to 8.8 at y 3.2.
            path.CloseFigure();
            path.AddLine(Width * 0.35F, Height * 0.4F, Width * 0.6F, Height * 0.4F);
            path.CloseFigure();
            path.AddLine(Width * 0.4F, Height * 0.6F, Width * 0.65F, Height * 0.6F);
            path.CloseFigure();
            path.AddLine(Width * 0.45F, Height * 0.8F, Width * 0.7F, Height * 0.8F);
            path.CloseFigure();

            return path;

        }

        /// <summary>
        /// Creates and returns the send path
        /// </summary>
        private GraphicsPath CreateSendPath()
        {
            GraphicsPath path = new GraphicsPath();

            // At 16 by 16 these are 2 and 4; the flap triangle is (1,2), (15,2), (8,5.5) and the
            // body pentagon is (0,4), (0,14), (16,14), (16,4), (8,8).
            float mediumHeight = Height * 0.125F;
            float bodyHeight = Height * 0.25F;

            //filled envelope
            PointF[] outEnvelope = new PointF[]
                {
                    new PointF(Width * 0.0625F, mediumHeight),
                    new PointF(Width -Width * 0.0625F, mediumHeight),
                    new PointF(Width * 0.5F, Height * 0.5F- Height * 0.15625F),					
                };
            path.AddPolygon(outEnvelope);

            //Semi-open bilateral rectangle
            PointF[] semiEnvelope = new PointF[]
                {
                    new PointF(0, bodyHeight),
                    new PointF(0, Height - mediumHeight),
                    new PointF(Width, Height - mediumHeight),
                    new PointF(Width, bodyHeight),
                    new PointF(Width * 0.5F, Height * 0.5F),					
                };
            // AddPolygon closes each figure itself, so the flap and body stay separate shapes that
            // fill independently.
            path.AddPolygon(semiEnvelope);
            // Marks this path for filling with BorderColor in RenderMarkerPath.
            this._fillPath = true;
            return path;
        }

        /// <summary>
        /// Creates and returns the service path
        /// </summary>
        private GraphicsPath CreateServicePath()
        {
            GraphicsPath path = new GraphicsPath();

            #region circles
            // At 16 by 16 the hub circle is the rectangle (7,7,6,6), placed toward the lower
            // right.
            float xCircle = Width * 0.4375F;
            float yCircle = Height * 0.4375F;
            float widthCircle = Width * 0.375F;
            float heightCircle = Height * 0.375F;

            //First gear
            RectangleF circle1 = new RectangleF(xCircle, yCircle, widthCircle, heightCircle);

            //Second gear
            RectangleF circle2 = new RectangleF(xCircle, yCircle, widthCircle, heightCircle);

            path.AddEllipse(circle1);

            // Inflate grows the rectangles by fixed pixels, not fractions, so at the default size
            // the tooth roots are radius 6 and the tips radius 8 regardless of Size.
            circle1.Inflate(3, 3);
            circle2.Inflate(5, 5);

            // Arcs alternate between the inner and outer rectangles in 22.5-degree spans. Each
            // straight joint GraphicsPath inserts between them forms a tooth flank, and each inner
            // start angle steps 45 degrees, giving eight teeth around the first gear.
            path.AddArc(circle1, 280, 22.5f);
            path.AddArc(circle2, 301.5f, 22.5f);
            path.AddArc(circle1, 325, 22.5f);
            path.AddArc(circle2, 347.5f, 22.5f);
            path.AddArc(circle1, 10, 22.5f);
            path.AddArc(circle2, 32.5f, 22.5f);
            path.AddArc(circle1, 55, 22.5f);
            path.AddArc(circle2, 77.5f, 22.5f);
            path.AddArc(circle1, 100, 22.5f);
            path.AddArc(circle2, 122.5f, 22.5f);
            path.AddArc(circle1, 145, 22.5f);
            path.AddArc(circle2, 167.5f, 22.5f);
            path.AddArc(circle1, 190, 22.5f);
            path.AddArc(circle2, 212.5f, 22.5f);
            path.AddArc(circle1, 235, 22.5f);
            path.AddArc(circle2, 257.5f, 22.5f);

            path.CloseFigure();


            // Moving both rectangles up and left by 3.625 centers the second gear at about (6.4,
            // 6.4) at the default size, overlapping the first.
            circle1.Offset(-3.625F, -3.625F);
            circle2.Offset(-3.625F, -3.625F);

            // These arcs cover only 117.5 to 330 degrees and are not closed, so only the
            // upper-left part of the second gear is outlined.
            path.AddArc(circle1, 117.5F, 1);
            path.AddArc(circle2, 117.5F, 22.5f);
            path.AddArc(circle1, 140, 22.5f);
            path.AddArc(circle2, 162.5f, 22.5f);
            path.AddArc(circle1, 185, 22.5f);
            path.AddArc(circle2, 207.5f, 22.5f);
            path.AddArc(circle1, 230f, 22.5f);
            path.AddArc(circle2, 252.5f, 22.5f);
            path.AddArc(circle1, 275f, 22.5f);
            path.AddArc(circle2, 296.5f, 22.5f);
            path.AddArc(circle1, 320f, 10f);
            #endregion

            return path;
        }

        /// <summary>
        /// Creates and returns the person path
        /// </summary>
        private GraphicsPath CreateUserPath()
        {
            GraphicsPath path = new GraphicsPath();

            // bigCenterUpperCircle uses a fixed top of 1.25 rather than a fraction of Height; the
            // same rectangle is repeated in CreateUserHairPath so the hair sits on the head.
            RectangleF smallCenterCircle = new RectangleF(Width * 0.465F, Height * 0.45F, Width * 0.5F, Height * 0.2272F);
            RectangleF bodyArc = new RectangleF(Width * 0.295F, Height * 0.355F, Width * 0.4045F, Height * 0.3F);
            RectangleF bigCenterUpperCircle = new RectangleF(Width * 0.25F, 1.25F, Width * 0.4818F, Height * 0.409F);

            path.AddLine(Width * 0.8F, Height * 0.75F, Width * 0.8F, Height);
            path.AddLine(Width, Height, Width, Height * 0.6636F);

            // From the right edge, a Bezier rises to the neck, the 150-degree arc forms the
            // collar, and a mirrored Bezier descends to the left edge.
            path.AddBezier(new PointF(Width, Height * 0.6636F), new PointF(Width * 0.85F, Height * 0.5F), new PointF(Width * 0.85F, Height * 0.5F), new PointF(Width * 0.67F, Height * 0.425F));
            path.AddArc(bodyArc, 15, 150);
            path.AddBezier(new PointF(Width * 0.33F, Height * 0.425F), new PointF(Width * 0.15F, Height * 0.5F), new PointF(Width * 0.15F, Height * 0.5F), new PointF(0, Height * 0.6636F));
            path.AddLine(0, Height * 0.6636F, 0, Height);
            path.AddLine(Width * 0.2F, Height, Width * 0.2F, Height * 0.75F);
            path.AddLine(Width * 0.2F, Height, Width * 0.8F, Height);

            path.CloseFigure();

            // Sweeping 272 degrees from 133 ends at 45, leaving the gap at the bottom of the head
            // where it meets the collar.
            path.AddArc(bigCenterUpperCircle, 133, 272);


            return path;

        }

        /// <summary>
        /// Creates and returns the person hair path
        /// </summary>
        private GraphicsPath CreateUserHairPath()
        {
            GraphicsPath path = new GraphicsPath();

            RectangleF bigCenterUpperCircle = new RectangleF(Width * 0.25F, 1.25F, Width * 0.4818F, Height * 0.409F);
            // Takes the upper half of the head circle (165 to 345 degrees) and closes it with a
            // Bezier hairline back across the forehead, giving a shape that is filled.
            path.AddArc(bigCenterUpperCircle, 165, 180);
            path.AddBezier(new PointF(Width * 0.72F, Height * 0.2F), new PointF(Width * 0.55F, Height * 0.25F), new PointF(Width * 0.45F, Height * 0.10F), new PointF(Width * 0.27F, Height * 0.29F));
            path.CloseFigure();
            return path;

        }

        /// <summary>
        /// Creates and returns a filled rectangle path
        /// </summary>
        /// <returns></returns>
        private GraphicsPath CreateFilledRectanglePath()
        {
            // A header bar the full width; at 16 by 16 it sits at y 3 and is 3 high.
            RectangleF rectangleF = new RectangleF(0, Height * 0.1875F, Width, Height * 0.1875F);

            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddRectangle(rectangleF);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        /// <summary>
        /// Creates and returns the matrix path
        /// </summary>
        /// <returns></returns>
        private GraphicsPath CreateMatrixPath()
        {
            // At 16 by 16 the two rows are at y 6 and 9.5, each 3.5 high, ending at 13, and the
            // column divider runs at x 5 from y 6 to 13.
            RectangleF firstRectangleF = new RectangleF(0, Height * 0.375F, Width, Height * 0.21875F);
            RectangleF secondRectangleF = new RectangleF(0, Height * 0.59375F, Width, Height * 0.21875F);

            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddRectangle(firstRectangleF);
            graphicsPath.AddRectangle(secondRectangleF);

            graphicsPath.AddLine(Width * 0.3125F, Height * 0.375F, Width * 0.3125F, Height * 0.8125F);

            graphicsPath.CloseFigure();


            return graphicsPath;
        }

        /// <summary>
        /// Creates and returns a new GrahpicsPath according to the task type value
        /// </summary>
        private GraphicsPath NewMarkerPath()
        {
            // Returns null for BusinessRule and User because their routines build their own paths;
            // any unlisted value falls back to the manual path.
            switch (this._taskType)
            {
                case TaskType.BusinessRule:
                    return null;

                case TaskType.Manual:
                    return CreateManualPath();

                case TaskType.Receive:
                    return CreateReceivePath();

                case TaskType.User:
                    return null;

                case TaskType.Script:
                    return CreateScriptPath();

                case TaskType.Send:
                    return CreateSendPath();

                case TaskType.Service:
                    return CreateServicePath();

                default:
                    return CreateManualPath();
            }
        }

        private void RenderMarkerPath(Graphics graphics)
        {
            // Saving and restoring the graphics state keeps the X and Y translation from affecting
            // whatever the caller draws afterwards.
            GraphicsState state = graphics.Save();

            graphics.TranslateTransform(this.X, this.Y);
            graphics.DrawPath(this.DefaultPen, this.MarkerPath);

            if (this._fillPath)
            {
                // Filling after the outline paints over the inner half of the pen stroke with
                // BorderColor; this is reached only for the send path.
                graphics.FillPath(new SolidBrush(this.BorderColor), this.MarkerPath);
            }

            graphics.Restore(state);
        }

        private void RenderUserPath(Graphics graphics)
        {
            GraphicsState state = graphics.Save();

            graphics.TranslateTransform(this.X, this.Y);
			
            // Replaces _markerPath after disposing the cached path, and leaves the last built
            // path in the cache, so MarkerPath later returns it.
            if (this._markerPath != null)
                this._markerPath.Dispose();
            // MarkerPath returns _markerPath here, which is the hair path just stored, so the
            // outline and the fill use the same path.
            this._markerPath = CreateUserHairPath();
            graphics.DrawPath(this.DefaultPen, this._markerPath);
            graphics.FillPath(new SolidBrush(this.BorderColor), this.MarkerPath);

            // The hair path is disposed before the body path replaces it; the body is only
            // outlined, so the hair keeps its fill beneath it.
            this._markerPath.Dispose();
            this._markerPath = CreateUserPath();
            graphics.DrawPath(this.DefaultPen, this._markerPath);

            graphics.Restore(state);
        }

        private void RenderBusinessRulePath(Graphics graphics)
        {
            GraphicsState state = graphics.Save();

            graphics.TranslateTransform(this.X, this.Y);

            if (this._markerPath != null)
                this._markerPath.Dispose();
            // Same two-pass pattern as RenderUserPath: the header path is drawn and filled in a
            // fixed light gray, then swapped for the grid path.
            this._markerPath = CreateFilledRectanglePath();
            graphics.DrawPath(this.DefaultPen, this._markerPath);
            graphics.FillPath(new SolidBrush(Color.FromArgb(190, 191, 194)), this.MarkerPath);

            this._markerPath.Dispose();
            this._markerPath = CreateMatrixPath();
            // The grid is only outlined, and it stays cached in _markerPath until the next render,
            // a type or size change, or Dispose.
            graphics.DrawPath(this.DefaultPen, this._markerPath);

            graphics.Restore(state);
        }

        #endregion


        /// <summary>
        /// Releases all the resources when the marker is removed
        /// </summary>
        public override void Dispose()
        {
            // Nulling the cache after disposal means later setter or size-change calls skip
            // disposing it again.
            base.Dispose();

            if (this._markerPath != null)
            {
                this._markerPath.Dispose();
                this._markerPath = null;
            }
        }

    }
}
