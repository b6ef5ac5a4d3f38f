/*
 * Draws the loop indicator of an activity inside a 12x12 marker box. The Activity property must be
 * set first, because both Visible and Render read its LoopType. Standard loops get an open arc
 * with an arrowhead, and multi-instance loops get three parallel bars. With no activity, the
 * marker is hidden and draws nothing.
 */
using System;
using System.Drawing;

using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20.Markers
{
    public class LoopMarker : ActivityMarker
    {
        #region Fields

        private Activity _activity;

        #endregion

        #region .ctor

        /// <summary>
        /// The multi-instance bar spacing is derived from BorderWidth, so changing it moves the
        /// bars.
        /// </summary>
        public LoopMarker()
        {
            this.BorderWidth = 2;
            this.Width = 12;
            this.Height = 12;
        }
        
     
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the activity.
        /// </summary>
        public Activity Activity
        {
            get { return _activity; }
            set { _activity = value; }
        }

        /// <summary>
        /// Reads false whenever there is no activity or its LoopType is None, whatever was
        /// assigned. The setter still stores the value in the base, and that value shows again once
        /// a loop type is set.
        /// </summary>
        public override bool Visible
        {
            get
            {
                if (_activity == null || _activity.LoopType == LoopType.None)
                {
                    return false;
                }

                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Draws the Loop marker on the associated activity.
        /// </summary>
        /// <param name="graphics"></param>
        public override void Render(Graphics graphics)
        {
            if (_activity == null)
            {
                return;
            }

            // Loop types other than MultiInstance and Standard draw nothing.
            switch (_activity.LoopType)
            {
                case LoopType.MultiInstance:
                    renderMultiInstance(graphics);
                    break;

                case LoopType.Standard:
                    renderStandar(graphics);
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// The arc starts at 120 degrees and sweeps 300 clockwise (GDI+ angles, y down), leaving a
        /// gap at the bottom between 60 and 120 degrees. The arrowhead sits at the arc's 120-degree
        /// start, shifted 1 pixel right. At 12x12 the center is (X+6, Y+6) and the tip is (X+4,
        /// Y+6+5.2). Two 4.8-pixel strokes then go left and up from it.
        /// </summary>
        private void renderStandar(Graphics graphics)
        {
            // Draws the loop arc
            graphics.DrawArc(DefaultPen, new RectangleF(this.Location, this.Size), 120, 300); ;

            // Calculate the center of our loop arc
            PointF center = new PointF((this.X + this.Width / 2), (this.Y + this.Height / 2));

            // Calculate the end point of our loop arc (from sketch)
            PointF endpoint = new PointF(1 + center.X - (float)(Math.Cos(Math.PI / 3) * this.Width / 2),
                                         center.Y + ((float)Math.Sin(Math.PI / 3) * this.Height / 2));

            // Draw the arrow
            graphics.DrawLine(DefaultPen, endpoint.X, endpoint.Y, endpoint.X - this.Width * 0.4f, endpoint.Y);
            graphics.DrawLine(DefaultPen, endpoint.X, endpoint.Y, endpoint.X, endpoint.Y - this.Height * 0.4f);
        }

        /// <summary>
        /// Bars are horizontal only when MultiInstanceLoop exists and IsSequential is true; a null
        /// MultiInstanceLoop draws vertical bars. Both layouts draw three bars 2*BorderWidth apart,
        /// each inset 1 pixel from the box edges.
        /// </summary>
        private void renderMultiInstance(Graphics graphics)
        {
            // Calculate vertical lines, for multi instance
            bool sequential = (_activity.MultiInstanceLoop != null) ? _activity.MultiInstanceLoop.IsSequential : false;

            if (sequential)
            {
                // The first bar sits 2*BorderWidth above the center, so with BorderWidth 2 the
                // bars fall at Center.Y-4, Center.Y and Center.Y+4.
                float height = this.Center.Y - (2 * this.BorderWidth);
                for (int i = 0; i < 3; i++)
                {
                    graphics.DrawLine(this.DefaultPen, this.X + 1, height + ((2 * i) * this.BorderWidth), this.X + this.Width - 1, height + ((2 * i) * this.BorderWidth));
                }
            }
            else
            {
                // Same spacing along X: with BorderWidth 2 the bars fall at Center.X-4, Center.X
                // and Center.X+4.
                float width = this.Center.X - (2 * this.BorderWidth);
                for (int i = 0; i < 3; i++)
                {
                    graphics.DrawLine(this.DefaultPen, width + ((2 * i) * this.BorderWidth), this.Y + 1, width + ((2 * i) * this.BorderWidth), this.Y + this.Height - 1);
                }
            }
        }
        #endregion
    }
}
