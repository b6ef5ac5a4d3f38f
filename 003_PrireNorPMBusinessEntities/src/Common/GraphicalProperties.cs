using System.Drawing;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.Common
{

    /// <summary>
    /// Represents the graphical property of an element
    /// </summary>
    [System.Serializable]
    public class GraphicalProperties : CloneableObject<GraphicalProperties>
    {
        /// <summary>
        /// Black border and white background; all numeric values start at zero.
        /// </summary>
        public GraphicalProperties()
        {
            BorderColor = Color.Black;
            BackgroundColor = Color.White;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the X.
        /// </summary>
        /// <value>The X.</value>
        public float X { get; set; }

        /// <summary>
        /// Gets or sets the Y.
        /// </summary>
        /// <value>The Y.</value>
        public float Y { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public float Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public float Height { get; set; }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color of the border.</value>
        public Color BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>The color of the background.</value>
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GraphicalProperties"/> will be expanded.
        /// </summary>
        public bool Expanded { get; set; }

        /// <summary>
        /// Width to be used when this <see cref="GraphicalProperties"/> is expanded.
        /// </summary>
        public float ExpandedWidth { get; set; }

        /// <summary>
        /// Height to be used when this <see cref="GraphicalProperties"/> is expanded.
        /// </summary>
        public float ExpandedHeight { get; set; }

        /// <summary>
        /// Determines whether the border of this shape is visible when drawn.
        /// </summary>
        public bool BorderVisible { get; set; }

        /// <summary>
        /// Gets the bottom.
        /// </summary>
        /// <value>The bottom.</value>
        public float Bottom
        {
            // Y grows downwards, so the bottom is Y plus Height; for example Y 10 and Height 30
            // give 40.
            get { return Y + Height; }
        }

        /// <summary>
        /// Gets the center.
        /// </summary>
        /// <returns>The center of this instance</returns>
        public PointF Center
        {
            // For example X 0, Y 0, Width 100 and Height 50 give a center of (50, 25).
            get { return new PointF(X + Width / 2, Y + Height / 2); }
        }

        /// <summary>
        /// Gets or sets the size to be used when this <see cref="GraphicalProperties"/> is expanded.
        /// </summary>
        public SizeF ExpandedSize
        {
            // Kept separate from Size so that collapsing and expanding a shape keeps both sizes.
            get { return new SizeF(ExpandedWidth, ExpandedHeight); }
            set
            {
                ExpandedWidth = value.Width;
                ExpandedHeight = value.Height;
            }
        }

        /// <summary>
        /// Gets location as a <see cref="PointF"/> value.
        /// </summary>
        public PointF Location
        {
            get { return new PointF(X, Y); }
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        /// <summary>
        /// Gets the rectangle.
        /// </summary>
        public RectangleF Rectangle
        {
            // Built from the current Location and Size each time it is read; changing the returned
            // value does not change this object.
            get { return new RectangleF(Location, Size); }
        }

        /// <summary>
        /// Gets the right.
        /// </summary>
        /// <value>The right.</value>
        public float Right
        {
            // For example X 20 and Width 100 give 120.
            get { return X + Width; }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public SizeF Size
        {
            get { return new SizeF(Width, Height); }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
        }



        /// <summary>
        /// Starts non-null, and the setter keeps it non-null through EnsureNotNull.
        /// </summary>
        Formatting _formatting = new Formatting();


        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        public Formatting Formatting
        {
            get
            {
                return _formatting;
            }
            set
            {
                _formatting = CommonUtil.EnsureNotNull(value);
            }
        }

        /// <summary>
        /// Gets or sets the text location.
        /// </summary>
        /// <value>The text location.</value>
        public PointF TextLocation { get; set; }


        /// <summary>
        /// Gets or sets the text size.
        /// </summary>
        /// <value>The text size.</value>
        public SizeF TextSize { get; set; }


        #endregion


        #region Public methods

        /// <summary>
        /// Copies the values to this instance.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <remarks>It copies the values from the other graphical properties to this one.</remarks>
        public void CopyValues(GraphicalProperties obj)
        {
            /* Specific copy for graphical properties. We don't need to clone anything but
             * the values of each property.
             */
            this.X = obj.X;
            // Only values are copied, but Formatting is assigned by reference, so both objects
            // share one Formatting instance.
            this.Y = obj.Y;
            this.Width = obj.Width;
            this.Height = obj.Height;
            this.BorderColor = obj.BorderColor;
            this.BackgroundColor = obj.BackgroundColor;
            this.Expanded = obj.Expanded;
            this.ExpandedWidth = obj.ExpandedWidth;
            this.ExpandedHeight = obj.ExpandedHeight;
            this.Formatting = obj.Formatting;
            this.BorderVisible = obj.BorderVisible;
            // The last three assignments set the same fields again through the compound
            // properties, so they change nothing.
            this.ExpandedSize = obj.ExpandedSize;
            this.Location = obj.Location;
            this.Size = obj.Size;
        }

        /// <summary>
        /// Determines whether the specified point is in rectangle.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>
        /// 	<c>true</c> if the specified point is in rectangle; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPointInRectangle(PointF point)
        {
            return IsPointInRectangle(point.X, point.Y);
        }

        /// <summary>
        /// Determines whether the specified x is in rectangle.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// 	<c>true</c> if the specified x is in rectangle; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPointInRectangle(float x, float y)
        {
            // All bounds are exclusive, so a point on the edge, such as x equal to X, counts as
            // outside.
            if (x > X && x < Right && y > Y && y < Bottom)
                return true;
            return false;
        }

        #endregion
    }
}
