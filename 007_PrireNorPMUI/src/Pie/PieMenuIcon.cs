using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PrireNor.PM.UI.Shapes20;

namespace PrireNor.PM.UI.Pie
{
    /// <summary>
    /// Represents the icon to be used in the pie menu.
    /// </summary>
    public class PieMenuIcon : IDisposable
    {
        #region Fields

        /// <summary>
        /// The pie menu icon position in the paint space space.
        /// </summary>
        PointF _location = new PointF(0, 0);

        /// <summary>
        /// The pie menu icon size.
        /// </summary>
        SizeF _size = new SizeF(16, 16);

        /// <summary>
        /// The image associated to this icon.
        /// </summary>
        Image[] _images = new Image[2];

        /// <summary>
        /// The pen used to draw the shape.
        /// </summary>
        System.Drawing.Pen _pen = new System.Drawing.Pen(System.Drawing.Color.Brown, 2);

        /// <summary>
        /// The pie menu over brush. Usfull when mouse is over the icon.
        /// </summary>
        System.Drawing.Brush _overBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(230, 230, 230));

        /// <summary>
        /// Gets or Sets the current state(normal, over) of the pie menu icon.
        /// </summary>
        PieMenuIconState _state;

        /// <summary>
        /// Gets or Sets a value that indicates whether the pie menu icon must be shown.
        /// </summary>
        bool _visible;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PieMenuIcon"/> class.
        /// </summary>
        public PieMenuIcon() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PieMenuIcon"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        public PieMenuIcon(Image image)
        {
            // Setting the Normal image also sets the Over image and resizes the icon to the image;
            // a null image leaves the default 16x16 size.
            this[PieMenuIconState.Normal] = image;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or Sets the location of the Pie Menu icon in the paint area.
        /// </summary>
        /// <value>The location.</value>
        public PointF Location
        {
            get
            {
                return _location;
            }

            set
            {
                _location = value;
            }
        }

        /// <summary>
        /// Gets or Sets the x position of the pie menu item.
        /// </summary>
        /// <value>The X value.</value>
        public float X
        {
            get
            {
                return _location.X;
            }

            set
            {
                _location.X = value;
            }
        }

        /// <summary>
        /// Gets or Sets the y position of the pie menu icon.
        /// </summary>
        /// <value>The Y value.</value>
        public float Y
        {
            get
            {
                return _location.Y;
            }

            set
            {
                _location.Y = value;
            }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public SizeF Size
        {
            get
            {
                return _size;
            }

            set
            {
                _size = value;
            }
        }

        /// <summary>
        /// Gets or Sets the width of this pie menu icon.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public float Width
        {
            get
            {
                return _size.Width;
            }

            set
            {
                _size.Width = value;
            }
        }

        /// <summary>
        /// Gets or Sets the height of this pie menu icon.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public float Height
        {
            get
            {
                return _size.Height;
            }

            set
            {
                _size.Height = value;
            }
        }

        /// <summary>
        /// Gets or Sets a value that indicates whether the pie menu icon must be shown.
        /// </summary>
        /// <value>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible
        {
            get
            {
                return _visible;
            }

            set
            {
                _visible = value;
            }
        }

        /// <summary>
        /// Gets or Sets the current state(Normal, Over) of the pie menu icon.
        /// </summary>
        /// <value>
        /// The state of the pie menu icon.
        /// </value>
        public PieMenuIconState State
        {
            get
            {
                return _state;
            }

            set
            {
                _state = value;
            }
        }

        /// <summary>
        /// Gets or sets custom data associated with this icon.
        /// </summary>
        public object Tag
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or Sets the image associated with this icon.
        /// </summary>
        /// <param name="imageState">The state the image belongs to.</param>
        /// <returns>The image for the given state.</returns>
        public Image this[PieMenuIconState imageState]
        {
            get
            {
                // The enum value is used as the array index, so PieMenuIconState must contain only
                // the values 0 and 1 to match the two-slot array.
                return _images[(int)imageState];
            }
            set
            {
                _images[(int)imageState] = value;

                // Setting Over separately after Normal lets the hover image differ; setting Normal
                // again overwrites a previously set Over image.
                if (imageState == PieMenuIconState.Normal && value != null)
                {
                    _images[(int)PieMenuIconState.Over] = value;
                    _size = new SizeF(value.Width, value.Height);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Paints this Pie Menu icon.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        public virtual void Render(System.Drawing.Graphics graphics)
        {
            // Drawing is at (0, 0) and not at Location: the caller is expected to translate the
            // Graphics to the icon's position before calling Render.
            if (this._state == PieMenuIconState.Over)
            {
                using (GraphicsPath sPath = new GraphicsPath())
                {
                    // The highlight reaches 2 units past every edge of the icon, so the hover
                    // background shows around the image.
                    ShapeUtil.DrawRoundedRectangle(sPath, -2, -2, (int)Width + 2, (int)Height + 2, 0.1f
                        );
                    graphics.FillPath(_overBrush, sPath);
                }
            }

            if (_images[(int)this._state] != null)
            {
                graphics.DrawImage(this._images[(int)this._state], new System.Drawing.RectangleF(new System.Drawing.PointF(0, 0), this.Size));
            }
            else
            {
                DefaultRender(graphics);
            }
        }

        /// <summary>
        /// Hit-test.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>True if the point is contained into the item, otherwise false.</returns>
        public virtual bool Contains(PointF point)
        {
            // Edges are inclusive, and the test uses Location, not the (0, 0) origin used when
            // painting.
            if (point.X >= this.X && point.X <= (this.X + this.Width) && point.Y >= this.Y && point.Y <= (this.Y + this.Height))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Paints a default icon.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected virtual void DefaultRender(System.Drawing.Graphics graphics)
        {
            graphics.DrawEllipse(_pen, 0f, 0f, this.Width, this.Height);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The icon disposes both images, so images passed to it must not be shared with other
            // icons or disposed elsewhere. When Normal and Over hold the same image, Dispose is
            // called on it twice.
            if (_images != null)
            {
                if (_images[0] != null)
                {
                    _images[0].Dispose();
                    _images[0] = null;
                }

                if (_images[1] != null)
                {
                    _images[1].Dispose();
                    _images[1] = null;
                }

                _images = null;
            }

            if (_pen != null)
            {
                _pen.Dispose();
                _pen = null;
            }

            if (_overBrush != null)
            {
                _overBrush.Dispose();
                _overBrush = null;
            }
            
        }
        #endregion
    }
}
