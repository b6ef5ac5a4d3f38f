/*
 * Draws an ad hoc activity marker as a "~" glyph, outlined and filled, scaled to the marker's
 * size. The glyph's path is built on first render at the current size, cached, and discarded when
 * the size changes so the next Render rebuilds it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PrireNor.PM.UI.Shapes20.Markers
{
    /// <summary>
    /// AdHocMarker
    /// </summary>
    public class AdHocMarker : ActivityMarker
    {
        private GraphicsPath markerPath;

		/// <summary>
		/// Constructor
		/// </summary>
        public AdHocMarker()
        {
            BorderWidth = 1.0f;
            Size = new SizeF(16, 16);
        }

        protected GraphicsPath MarkerPath
        {
            get
            {
                if (markerPath == null)
                {
                    FontFamily fontFamily = new FontFamily("Arial Black");
                    // The path sits at the origin; Render moves it to X, Y.
                    Rectangle rect = new Rectangle(0, 0, (int)Width, (int)Height);
                    StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);

                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;

                    markerPath = new GraphicsPath();
                    // The em size equals Height, so the glyph scales with the marker; style 1 is
                    // bold.
                    markerPath.AddString("~", fontFamily, 1, Height, rect, stringFormat);
                }
                return markerPath;
            }
        }

        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();
            if (markerPath != null)
            {
                // Dropping the cache forces MarkerPath to rebuild at the new Width and Height.
                markerPath.Dispose();
                markerPath = null;
            }
        }

        /// <summary>
        /// Render
        /// </summary>
        public override void Render(Graphics graphics)
        {
            // The saved state is restored after drawing, so the translation does not leak into
            // later drawing.
            GraphicsState state = graphics.Save();
            graphics.TranslateTransform(X, Y);
            using (Brush brush = new SolidBrush(BorderColor))
            {
                GraphicsPath path = MarkerPath;
                // The outline uses DefaultPen, while the fill uses BorderColor.
                graphics.DrawPath(DefaultPen, path);
                graphics.FillPath(brush, path);
            }
            graphics.Restore(state);
        }

    }
}
