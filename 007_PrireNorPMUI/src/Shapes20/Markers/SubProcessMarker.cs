using Crainiate.ERM4;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PrireNor.PM.UI.Shapes20.Markers
{
    public class SubProcessMarker : ActivityMarker
    {
        private GraphicsPath markerPath;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SubProcessMarker"/> class.
        /// </summary>
        public SubProcessMarker()
        {
            // The path below uses Width and Height, so size changes go through OnSizeChanged,
            // which discards it.
            BorderWidth = 2.0f;
            Width = 16.0f;
            Height = 16.0f;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Gets the marker path.
        /// </summary>
        /// <value>The marker path.</value>
        protected GraphicsPath MarkerPath
        {
            get
            {
                // The path is built lazily once and cached until the size changes.
                if (markerPath == null)
                {
                    //Creates the rectangle
                    RectangleF rectangle = new RectangleF(0, 0, Width, Height);

                    //Creates the path
                    markerPath = new GraphicsPath();
                    // The path is in local coordinates starting at 0,0; Render moves it to X,Y.
                    markerPath.AddRectangle(rectangle);
                    markerPath.CloseFigure();

                    //Creates the font family
                    FontFamily fontFamily = new FontFamily("Arial");

                    //Draws the "+" character
                    StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
                    stringFormat.Alignment = StringAlignment.Center;
                    // The "+" glyph uses a fixed 16-unit em size and does not scale with Width or
                    // Height.
                    markerPath.AddString("+", fontFamily, 0, 16, rectangle, stringFormat);
                    markerPath.CloseFigure();
                }

                return markerPath;
            }
        }

        /// <summary>
        /// Executes afther the size has changed
        /// </summary>
        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();

            //Disposes the path to be redrawn
            if (markerPath != null)
            {
                // The old path is disposed so its GDI+ resources are released before the next get
                // rebuilds it.
                markerPath.Dispose();
                markerPath = null;
            }
        }

        #endregion

        #region BaseMarker methods

        /// <summary>
        /// Draws the marker.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        public override void Render(Graphics graphics)
        {
            GraphicsPath path = MarkerPath;
            // Saving and restoring the graphics state keeps the translation from affecting shapes
            // drawn afterwards.
            GraphicsState state = graphics.Save();

            graphics.TranslateTransform(X,Y);
            graphics.DrawPath(DefaultPen, path);
            
            graphics.Restore(state);
        }
        #endregion

        
    }

}
