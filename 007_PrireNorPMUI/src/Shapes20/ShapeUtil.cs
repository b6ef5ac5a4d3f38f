/*
 * Helpers that append rounded-rectangle outlines to a GraphicsPath and fade colors for a disabled
 * state. Overloads taking a percentage turn it into a corner size, and rectangle overloads unpack
 * their coordinates. Both forward to an int or float core, which adds four edges and four quarter
 * arcs clockwise from the top edge and then closes the figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PrireNor.PM.UI.Shapes20.Markers;

namespace PrireNor.PM.UI.Shapes20
{
	public static class ShapeUtil
	{
		#region Public methods

		public static void DrawRoundedRectangle(GraphicsPath path, int x, int y, int width, int height, float roundPercentage)
		{
			if (roundPercentage < 0.0f || roundPercentage > 1.0f)
				throw new ArgumentOutOfRangeException("roundPercentage", "The round percentage value must be between 0.0 and 1.0");

			// Integer division truncates the average side first: 100x60 at 0.2 gives (160/2)*0.2 =
			// 16. A high percentage can still exceed the shorter side, as with 100x20 at 1.0
			// giving 60, and the core then throws.
			int cornerSize = (int) (((width + height) / 2) * roundPercentage);

			DrawRoundedRectangle(path, x, y, width, height, cornerSize);
		}

		public static void DrawRoundedRectangle(GraphicsPath path, System.Drawing.Rectangle rectangle, float roundPercentage)
		{
			ShapeUtil.DrawRoundedRectangle(path, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, roundPercentage);
		}

		public static void DrawRoundedRectangle(GraphicsPath path, float x, float y, float width, float height, float cornerSize)
		{
			if (path == null)
				throw new ArgumentException("The path to draw the rounded rectangle is required", "path");

			// The path must be non-null, and the corner size may not be negative or larger than
			// either side.
			if (cornerSize < 0.0f || cornerSize > width || cornerSize > height)
				throw new ArgumentOutOfRangeException("cornerSize", "The round percentage value must be between 0.0 and 1.0");

			// Each arc's bounding square has side 2*cornerSize, giving radius cornerSize, so each
			// arc meets the ends of the adjoining straight edges. With x=0, width 100 and corner
			// 10, the top edge runs 10..90 and the upper-right arc's box spans x 80..100.
			path.AddLine(x + cornerSize, y, x + width - cornerSize, y);
			// Upper right arc
			path.AddArc(x + width - (2.0f * cornerSize), y, 2.0f * cornerSize, 2.0f * cornerSize, 270.0f, 90.0f);
			path.AddLine(x + width, y + cornerSize, x + width, y + height - cornerSize);
			// Lower right arc
			path.AddArc(x + width - (2.0f * cornerSize), y + height - (2.0f * cornerSize), 2.0f * cornerSize, 2.0f * cornerSize, 0.0f, 90.0f);
			path.AddLine(x + width - cornerSize, y + height, x + cornerSize, y + height);
			// Lower left arc
			path.AddArc(x, y + height - (2.0f * cornerSize), 2.0f * cornerSize, 2.0f * cornerSize, 90.0f, 90.0f);
			path.AddLine(x, y + height - cornerSize, x, y + cornerSize);
			// Upper left arc
			path.AddArc(x, y, 2.0f * cornerSize, 2.0f * cornerSize, 180.0f, 90.0f);
			path.CloseFigure();
		}

		/// <summary>
		/// Same outline as the float core, with integer coordinates throughout.
		/// </summary>
		public static void DrawRoundedRectangle(GraphicsPath path, int x, int y, int width, int height, int cornerSize)
		{
			if (path == null)
				throw new ArgumentException("The path to draw the rounded rectangle is required", "path");

			if (cornerSize < 0 || cornerSize > width || cornerSize > height)
				throw new ArgumentOutOfRangeException("cornerSize", "The round percentage value must be between 0.0 and 1.0");

			path.AddLine(x + cornerSize, y, x + width - cornerSize, y);
			// Upper right arc
			path.AddArc(x + width - (2 * cornerSize), y, 2 * cornerSize, 2 * cornerSize, 270F, 90F);
			path.AddLine(x + width, y + cornerSize, x + width, y + height - cornerSize);
			// Lower right arc
			path.AddArc(x + width - (2 * cornerSize), y + height - (2 * cornerSize), 2 * cornerSize, 2 * cornerSize, 0F, 90F);
			path.AddLine(x + width - cornerSize, y + height, x + cornerSize, y + height);
			// Lower left arc
			path.AddArc(x, y + height - (2 * cornerSize), 2 * cornerSize, 2 * cornerSize, 90F, 90F);
			path.AddLine(x, y + height - cornerSize, x, y + cornerSize);
			// Upper left arc
			path.AddArc(x, y, 2 * cornerSize, 2 * cornerSize, 180F, 90F);
			path.CloseFigure();
		}

		/// <summary>
		/// The radio value is passed straight through as the corner size, not as a percentage.
		/// </summary>
		public static void DrawRoundedRectangle(GraphicsPath path, System.Drawing.Rectangle rectangle, int radio)
		{
			ShapeUtil.DrawRoundedRectangle(path, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, radio);
		}

		public static void DrawRoundedRectangle(GraphicsPath path, RectangleF rectangle, float cornerSize)
		{
			ShapeUtil.DrawRoundedRectangle(path, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, cornerSize);
		}

		/// <summary>
		/// FromArgb(128, color) keeps the RGB and replaces any alpha, so a disabled color is always
		/// half opaque, even if the source was already translucent.
		/// </summary>
		public static Color GetEnabledApplicableColor(Color sourceColor, bool isEnabled)
		{
			var disabledColor = Color.FromArgb(128, sourceColor);
			if (!isEnabled)
				return disabledColor;

			return sourceColor;
		}

		#endregion
	}
}
