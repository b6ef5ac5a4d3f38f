/*
 * Draws a compensation marker as two identical left-pointing triangles side by side. One cached
 * path is drawn twice, with a shift between the draws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PrireNor.PM.UI.Shapes20.Markers
{
	public class CompensationMarker : ActivityMarker
	{
		/// <summary>
		/// Built on first use in shape-local coordinates and rebuilt after a size change.
		/// </summary>
		private GraphicsPath markerPath;

		public CompensationMarker()
		{
			BorderWidth = 2f;
			Size = new SizeF(20f, 16f);
		}

		protected GraphicsPath MarkerPath
		{
			get
			{
				if (markerPath == null)
				{
					markerPath = new GraphicsPath();
					// With the default 20x16 size, the triangle's points are (1,8), (9,1) and
					// (9,15).
					markerPath.AddLine(1.0f, Height / 2.0f, Width / 2.0f - 1.0f, 1.0f);
					markerPath.AddLine(Width / 2.0f - 1.0f, 1.0f, Width / 2.0f - 1.0f, Height - 1.0f);
					markerPath.CloseFigure();
				}

				return markerPath;
			}
		}

		/// <summary>
		/// The cached path depends on Width and Height, so it is dropped here and rebuilt lazily.
		/// </summary>
		protected override void OnSizeChanged()
		{
			base.OnSizeChanged();

			if (markerPath != null)
			{
				markerPath.Dispose();
				markerPath = null;
			}
		}

		public override void Render(Graphics graphics)
		{
			GraphicsPath path = MarkerPath;

			// The translations below would otherwise stay on the caller's Graphics.
			GraphicsState oldState = graphics.Save();

			// Draw the left triangle
			graphics.TranslateTransform(X, Y);
			graphics.DrawPath(DefaultPen, path);

			// Draw the right triangle
			graphics.TranslateTransform(Width / 2.0f - 1f, 0.0f);
			graphics.DrawPath(DefaultPen, path);

			graphics.Restore(oldState);
		}
	}
}
