/*
 * Draws the inner symbol of an event shape, picking one of several vector figures by
 * EventDefinitionType. Each figure is built as a GraphicsPath in the marker's own coordinates,
 * from (0, 0) to (Width, Height). The path is built on first use through DefinitionPath and
 * cached. The cache is disposed and dropped whenever the type, the parallel flag or the size
 * changes, so the next render rebuilds it at the new dimensions. Render moves the graphics origin
 * to the marker location, strokes the outline with the base pen, and for throw events also fills
 * it; type None draws nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20.Markers
{
    /// <summary>
	/// Summary description for EventDefinitionMarker.
	/// </summary>
	public class EventDefinitionMarker : BaseMarker
	{
		/// <summary>
		/// Cached symbol; null means it is rebuilt on the next access of DefinitionPath.
		/// </summary>
		private GraphicsPath _detailPath = null;
        private EventDefinitionType _eventDefinitionType;
        /// <summary>
        /// Only matters for the Multiple type, where it picks the plus symbol over the pentagon.
        /// </summary>
        private bool _isParallelMultiple;

        public bool IsParallelMultiple
        {
            get
            {
                return _isParallelMultiple;
            }
            set
            {
                _isParallelMultiple = value;

                if (_detailPath != null)
                {
                    _detailPath.Dispose();
                    _detailPath = null;
                }
            }
        }

        /// <summary>
        /// Throw events are drawn filled, others only outlined; it affects rendering only, so
        /// changing it needs no rebuild.
        /// </summary>
        public bool IsThrow { get; set; }

		public EventDefinitionMarker()
		{
		}

        /// <summary>
        /// Gets or sets the bpmn event definition.
        /// </summary>
        /// <value>The bpmn event definition.</value>
        public EventDefinitionType EventDefinitionType
        {
            get
            {
                return _eventDefinitionType;
            }
            set
            {
                _eventDefinitionType = value;

                if (_detailPath != null)
                {
                    _detailPath.Dispose();
                    _detailPath = null;
                }
            }
        }

		public GraphicsPath DefinitionPath
		{
			get
			{
				if (_detailPath == null)
				{
                    // GetDetailPath does not store its result, so the caching happens here.
                    _detailPath = this.GetDetailPath();
				}
				
				return _detailPath;
			}
		}

		/// <summary>
		/// Symbols scale with Width and Height, so a resize discards the cached path; moving the
		/// marker does not, because the location is applied at render time.
		/// </summary>
		protected override void OnSizeChanged()
		{
			base.OnSizeChanged ();

			if (_detailPath != null)
			{
				_detailPath.Dispose();
				_detailPath = null;
			}
		}

		public override void Render(Graphics graphics)
		{
            // No path is built or drawn for None.
            if (this.EventDefinitionType != EventDefinitionType.None)
			{
				this.renderDetail(graphics,this.DefinitionPath);
			}
		}

        /// <summary>
        /// Creates the cancelation icon.
        /// </summary>
        /// <returns>The icon.</returns>
        private GraphicsPath createCancelPath()
        {
            GraphicsPath path = new GraphicsPath();
            FontFamily arial = new FontFamily("Arial");

            // The "+" glyph is laid out in a box of the marker's size, centred horizontally, with
            // an em size equal to the height.
            Rectangle rec = new Rectangle(0, 0, (int)this.Width, (int)this.Height);
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = StringAlignment.Center;  //Hor. Center

            path.AddString("+", arial, 1, this.Height, rec, format);


            Matrix matrix = new Matrix();
            // Matrix calls prepend by default, so each point is first rotated 45 degrees about the
            // origin and then shifted by (0.55 Width, -Height / 4), turning the plus into a cross
            // placed back over the marker.
            matrix.Translate((this.Width * .55f), -(this.Height / 4));
            matrix.Rotate(45);

            path.Transform(matrix);

            return path;
        }

        /// <summary>
        /// Creates the compensation icon.
        /// </summary>
        /// <returns>The icon.</returns>
        private GraphicsPath createCompensatePath()
        {
            // Two closed left-pointing triangles side by side; for a width of 20, the first runs
            // from its tip at x = 5 to its back edge at x = 9, the second from x = 10 to x = 15.
            PointF center = new PointF(this.Width / 2, this.Height / 2);
            GraphicsPath path = new GraphicsPath();
            path.AddLine(center.X - (this.Width * .25f), center.Y, center.X - 1, center.Y - (this.Height * .2f));
            path.AddLine(center.X - 1, center.Y + (this.Height * .2f), center.X - (this.Width * .25f), center.Y);
            path.CloseFigure();
            path.AddLine(center.X, center.Y, center.X + (this.Width * .25f), center.Y - (this.Height * .2f));
            path.AddLine(center.X + (this.Width * .25f), center.Y + (this.Height * .2f), center.X, center.Y);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Creates the conditional event icon.
        /// </summary>
        /// <returns>The icon.</returns>
        private GraphicsPath createConditionalPath()
        {
            PointF center = new PointF(this.Width / 2, this.Height / 2);
            GraphicsPath path = new GraphicsPath();
            // The rectangle is 0.44 Width by 0.5 Height, centred on the middle of the marker.
            path.AddRectangle(new RectangleF(center.X - (this.Width * .22f), center.Y - (this.Height * .25f), this.Width * .44f, this.Height * .5f));
            path.CloseFigure();

            // Four lines split the rectangle height into equal bands, each line in the middle of
            // its band; for a height of 20 the rectangle top is 5, delta is 2.5 and the lines fall
            // at 6.25, 8.75, 11.25 and 13.75.
            float delta = (this.Height * 0.50f) / 4;
            float pos = (center.Y - (this.Height * .25f)) + delta / 2;

            for (int index = 0; index < 4; index++)
            {
                path.AddLine(center.X - (this.Width * .15f), pos, center.X + (this.Width * .15f), pos);
                // Closing after each single line keeps it a figure of its own, so it is not joined
                // to the next line.
                path.CloseFigure();
                pos += delta;
            }
            return path;
        }

        /// <summary>
        /// Creates the error icon.
        /// </summary>
        /// <returns>The icon.</returns>
        private GraphicsPath createErrorPath()
        {
            GraphicsPath path = new GraphicsPath();
            // Winding fill, so overlapping parts of the zigzag are filled when drawn for a throw
            // event.
            path.FillMode = FillMode.Winding;

            PointF center = new PointF(this.Width / 2, this.Height / 2);
            // The outer tips lie on a diagonal at distance r from the centre; for a 20 by 20
            // marker r is 8 and x and y are about 5.66, giving tips near (15.66, 4.34) and (4.34,
            // 15.66).
            float r = (this.Width + this.Height) * 0.2f;
            float x = r * (float)Math.Sin(Math.PI / 4);
            float y = r * (float)Math.Cos(Math.PI / 4);

            // Consecutive AddLine calls in one figure are joined end to start, so the three calls
            // trace one six-point zigzag outline.
            path.AddLine(center.X + x, center.Y - y, center.X + (this.Width / 8), center.Y + (this.Height / 4));
            path.AddLine(center.X - (this.Width / 8), center.Y, center.X - x, center.Y + y);
            path.AddLine(center.X - (this.Width / 8), center.Y - (this.Height / 4), center.X + (this.Width / 8), center.Y);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Creates the link icon.
        /// </summary>
        /// <returns>The icon.</returns>
        private GraphicsPath createLinkPath()
        {
            GraphicsPath path = new GraphicsPath();

            // A right-pointing arrow on a quarter grid: the shaft runs from 0.25 to 0.5 of the
            // width between 0.375 and 0.625 of the height, and the head reaches 0.75 of the width
            // at mid-height.
            path.AddLine(this.Width * 0.25f, this.Height * 0.375f, this.Width * 0.5f, this.Height * 0.375f);
            path.AddLine(this.Width * 0.5f, this.Height * 0.25f, this.Width * 0.75f, this.Height * 0.5f);
            path.AddLine(this.Width * 0.5f, this.Height * 0.75f, this.Width * 0.5f, this.Height * 0.625f);
            path.AddLine(this.Width * 0.25f, this.Height * 0.625f, this.Width * 0.25f, this.Height * 0.375f);
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Creates the message icon.
        /// </summary>
        /// <returns>The icon.</returns>
		private GraphicsPath createMessagePath()
		{
			GraphicsPath path = new GraphicsPath();
			path.FillMode = FillMode.Winding; 

			// Offsets are truncated to whole units; for a 20 by 20 marker they are 5 and 6, so the
			// flap triangle runs from (5, 6) to (15, 6) down to (10, 10).
			int offsetx = (int)(this.Width * 0.25f);
			int offsety = (int)(this.Height * 0.3f);
			path.AddLine(offsetx, offsety, (int)this.Width - offsetx, offsety);
			path.AddLine((int)this.Width - offsetx, offsety, (int)this.Width / 2 , (int)this.Height / 2);
			path.CloseFigure();

			// The body starts 3 units below the flap, so the two figures stay apart.
			path.AddLine(offsetx, offsety + 3, offsetx, (int)this.Height - offsety);
			path.AddLine((int)this.Width - offsetx, (int)this.Height - offsety, (int)this.Width - offsetx, offsety + 3);
			path.AddLine((int)this.Width / 2, (int)this.Height / 2 + 3, offsetx, offsety + 3);
			path.CloseFigure();

			return path;
		}

        /// <summary>
        /// Creates the multiple icon.
        /// </summary>
        /// <returns>The icon.</returns>
		private GraphicsPath createMultiplePath()
		{
			GraphicsPath path = new GraphicsPath();

			PointF center = new PointF(this.Width/2,this.Height/2);
			// The pentagon's circumradius is 0.3 of the width, for example 6 for a width of 20;
			// the vertex chain starts and ends at the top point (centre.X, centre.Y - r).
			float r = ((this.Width * 0.6f)/2);
			float x = center.X;
			float y = center.Y - r;
			// The two radian constants place the upper side vertices and the lower vertices; the
			// left side mirrors the right by negating the cosine term.
			float x2 = center.X + r * (float)Math.Cos(0.13962634015954636);
			float y2 = center.Y - r * (float)Math.Sin(0.13962634015954636);
			path.AddLine(x, y, x2, y2);
			x = x2;
			y = y2;
			x2 = center.X + r * (float)Math.Cos(1.117010721276371);
			y2 = center.Y + r * (float)Math.Sin(1.117010721276371);
			path.AddLine(x, y, x2, y2);
			x = x2;
			y = y2;
			x2 = center.X - r * (float)Math.Cos(1.117010721276371);
			y2 = center.Y + r * (float)Math.Sin(1.117010721276371);
			path.AddLine(x, y, x2, y2);
			x = x2;
			y = y2;
			x2 = center.X - r * (float)Math.Cos(0.13962634015954636);
			y2 = center.Y - r * (float)Math.Sin(0.13962634015954636);
			path.AddLine(x, y, x2, y2);
			x = x2;
			y = y2;
			x2 = center.X;
			y2 = center.Y - r;
			path.AddLine(x, y, x2, y2);
			path.CloseFigure();
			
			return path;
		}

        /// <summary>
        /// Creates the multiple parallel icon.
        /// </summary>
        /// <returns>The icon.</returns>
        private GraphicsPath CreateMultipleParallelPath()
        {
            GraphicsPath path = new GraphicsPath();
            FontFamily arial = new FontFamily("Arial");

            var rec = new Rectangle(0, 0, (int)this.Width, (int)this.Height);
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = StringAlignment.Center;  //Hor. Center

            // The em size is 0.9 of the height and, unlike the cancel symbol, no transform is
            // applied, so the plus stays upright.
            path.AddString("+", arial, 1, this.Height*.9f, rec, format);

            return path;
        }

        /// <summary>
        /// Creates the signal icon.
        /// </summary>
        /// <returns>The icon.</returns>
		private GraphicsPath createSignalPath()
		{
			GraphicsPath path = new GraphicsPath();

			PointF center = new PointF(this.Width / 2, this.Height / 2);
			// A triangle with its apex 0.25 Height above the centre and its base 0.2 Height below
			// it, spanning 0.22 Width on either side.
			float dx = (this.Width * 0.22f);
			float dy = (this.Height * 0.20f);
			float y = (this.Height * 0.25f);

            path.AddLine(center.X, center.Y - y, center.X + dx, center.Y + dy);
			path.AddLine(center.X - dx , center.Y + dy, center.X, center.Y - y);
            path.CloseFigure();
			
			return path;
		}
		
        /// <summary>
        /// Creates the termination icon.
        /// </summary>
        /// <returns>The icon.</returns>
		private GraphicsPath createTerminatePath()
		{
			GraphicsPath path = new GraphicsPath();
			// An ellipse of 5/8 the size, inset by 3/16 on each side so that it is centred; for a
			// width of 16 it starts at 3 with a diameter of 10.
			path.AddEllipse((3*this.Width)/16, (3*this.Height)/16, (5*this.Width) / 8, (5*this.Height) / 8);
			return path;
		}

        /// <summary>
        /// Creates the timer icon.
        /// </summary>
        /// <returns>The icon.</returns>
		private GraphicsPath createTimerPath()
		{
			GraphicsPath path = new GraphicsPath();

			// The dial circle is inset by 0.2 of the width, truncated; for a width of 20 the
			// offset is 4, giving a circle of diameter 12.
			int offset = (int)(this.Width * 0.2);
            path.AddEllipse(offset, offset, this.Width - (2 * offset), Height - (2 * offset));

            // Ticks run from the circle radius r inward to r1; for a width of 20, r is 6 and r1 is
            // 4.4.
            float r = (this.Width - 2f * offset) / 2;
			float r1 = (this.Width - 2.8f * offset) / 2;
			int x;  
			int y;  
			int x2;
			int y2;
			// Twelve ticks, one every 30 degrees from 0 to 330, truncated to whole units and
			// centred on (Width / 2, Width / 2).
			for (int i = 0; i <= 330 ; i += 30)  
			{  
				x = (int)(Math.Cos((i * Math.PI / 180)) * r);  
				y = (int)(Math.Sin((i * Math.PI / 180)) * r);  
				x2 = (int)(Math.Cos((i * Math.PI / 180)) * r1);  
				y2 = (int)(Math.Sin((i * Math.PI / 180)) * r1);  
				path.AddLine(this.Width / 2 - x, this.Width / 2 - y, this.Width/2 - x2, this.Width/2 - y2);
                path.CloseFigure();
			}
			
			// First hand, of length 0.175 Width at 60 degrees; for a width of 20 the truncated
			// offsets are -1 and 3, so it ends at (11, 7).
			r1 = (this.Width * 0.35f) / 2;
			x2 = (int)(-1d * Math.Cos((Math.PI/3)) * r1);  
			y2 = (int)(Math.Sin((Math.PI/3)) * r1);  
			path.AddLine(this.Width/2,this.Width/2,this.Width/2 - x2, this.Width/2 - y2);
			path.CloseFigure();
			
			// Second hand, of length 0.2 Width pointing right; it ends at (14, 10) for a width of
			// 20.
			r1 = (this.Width * 0.4f) / 2;
			x2 = (int)(r1 * -1);  
			path.AddLine(this.Width/2,this.Width/2,this.Width/2 - x2, this.Width/2);
			path.CloseFigure();
			
			return path;
		}

        /// <summary>
        /// Creates the escalation icon.
        /// </summary>
        /// <returns>The icon.</returns>
        private GraphicsPath createEscalationPath()
        {
            GraphicsPath path = new GraphicsPath();
            // Four points give an arrowhead with an indented base, built at full size before the
            // transform.
            path.AddPolygon(new PointF[] { 
                    new PointF(0, this.Height),
                    new PointF(this.Height/2, 0),
                    new PointF(this.Width, this.Height),
                    new PointF(this.Width/2, this.Height/2)
                });
            Matrix translateMatrix = new Matrix();
            // With prepended calls the translation is applied before the scale, so the offset is
            // halved as well; for a 20 by 20 marker the shape spans 5.1 to 15.1 across and 4.1 to
            // 14.1 down.
            translateMatrix.Scale(0.5f, 0.5f);
            translateMatrix.Translate(this.Width * 0.51f, this.Height *0.41f);
            path.Transform(translateMatrix);
            return path;
        }

        /// <summary>
        /// Gets the detail path.
        /// </summary>
        /// <returns>The path.</returns>
        private GraphicsPath GetDetailPath()
        {
            // A cached path is returned as is, so a rebuild needs _detailPath cleared first, as
            // the setters and OnSizeChanged do.
            if (_detailPath != null)
            {
                 return _detailPath;
            }

            var path = new GraphicsPath();

            // Types without a case, such as None, fall through and get an empty path.
            switch(this.EventDefinitionType)
            {
                case EventDefinitionType.Message:
                    path = this.createMessagePath();
                    break;
                case EventDefinitionType.Timer:
                    path = this.createTimerPath();
                    break;
                case EventDefinitionType.Error:
                    path = this.createErrorPath();
                    break;
                case EventDefinitionType.Conditional:
                    path = this.createConditionalPath();
                    break;
                case EventDefinitionType.Link:
                    path = this.createLinkPath();
                    break;
                case EventDefinitionType.Signal:
                    path = this.createSignalPath();
                    break;
                case EventDefinitionType.Compensation:
                    path = this.createCompensatePath();
                    break;
                case EventDefinitionType.Cancel:
                    path = this.createCancelPath();
                    break;
                case EventDefinitionType.Terminate:
                    path = this.createTerminatePath();
                    break;
                case EventDefinitionType.Multiple:
                    // Parallel multiple events get the plus symbol, others the pentagon.
                    if (IsParallelMultiple)
                        path = this.CreateMultipleParallelPath();
                    else
                        path = this.createMultiplePath();
                    break;
                case EventDefinitionType.Escalation:
                    path = this.createEscalationPath();
                    break;
            }

            return path;
        }

        /// <summary>
        /// Renders the detail.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="path">The path.</param>
		private void renderDetail(Graphics graphics, GraphicsPath path)
		{
			// The graphics state is saved and restored, so the shift to the marker location does
			// not carry over into the caller's later drawing.
			GraphicsState state = graphics.Save();
            graphics.TranslateTransform(this.X, this.Y);

			// The path is in local coordinates, so translating by X and Y places it on the marker.
			graphics.DrawPath(this.DefaultPen, path);
            if (IsThrow)
            {
                // The fill uses the border colour, not BackColor, so throw symbols appear solid in
                // the outline colour.
                using (SolidBrush sb = new SolidBrush(this.BorderColor))
                {
                    graphics.FillPath(sb, path);
                }
            }
			graphics.Restore(state);
		}

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // The base frees the pen and brush; the cached path is released here.
            base.Dispose();

            if (_detailPath != null)
            {
                _detailPath.Dispose();
                _detailPath = null;
            }
        }
        #endregion
    }

}
