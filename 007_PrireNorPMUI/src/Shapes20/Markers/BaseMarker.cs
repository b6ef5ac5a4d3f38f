/*
 * Base for small markers drawn inside diagram shapes: it keeps a location, a size and colours,
 * lazily builds a pen and brush from them, and leaves drawing to Render in subclasses. Size
 * changes made through Size, Width or Height all pass through one setter, which raises SizeChanged
 * via the overridable OnSizeChanged so subclasses can drop size-dependent caches; moving the
 * marker raises nothing. The pen is updated in place when the border settings change, while the
 * brush is discarded and rebuilt on next use after a back colour change. Dispose frees whichever
 * of the two were created.
 */
using System;
using System.Drawing;

namespace PrireNor.PM.UI.Shapes20.Markers
{
    public abstract class BaseMarker : IDisposable
    {
        /// <summary>
        /// Defaults give a 10 by 10 marker at the origin with a 1-wide black border on white.
        /// </summary>
        private PointF _location = new PointF(0f, 0f);

        private SizeF _size = new SizeF(10f, 10f);

        private Color _borderColor = Color.Black;

        private float _borderWidth = 1f;

        private Color _backColor = Color.White;

        private bool _visible = true;

        /// <summary>
        /// Created on first access of DefaultPen and kept in step by the BorderColor and
        /// BorderWidth setters.
        /// </summary>
        private Pen _defaultPen;

        /// <summary>
        /// Created on first access of DefaultBrush and set back to null when BackColor changes.
        /// </summary>
        private Brush _defaultBrush;

        protected BaseMarker()
        {
        }

        protected BaseMarker(PointF location, SizeF size)
        {
            this._location = location;
            this._size = size;
        }

        public virtual PointF Location
        {
            get
            {
                return this._location;
            }
            set
            {
                this._location = value;
            }
        }

        public virtual float X
        {
            get
            {
                return this._location.X;
            }
            set
            {
                // The struct field is changed directly; doing the same through the Location
                // property would not compile, because the property returns a copy.
                this._location.X = value;
            }
        }

        public virtual float Y
        {
            get
            {
                return this._location.Y;
            }
            set
            {
                this._location.Y = value;
            }
        }

        public virtual SizeF Size
        {
            get
            {
                return this._size;
            }
            set
            {
                // Setting an equal size is ignored, so SizeChanged fires only on an actual change.
                if (this._size != value)
                {
                    this._size = value;
                    this.OnSizeChanged();
                }
            }
        }

        public virtual float Width
        {
            get
            {
                return this._size.Width;
            }
            set
            {
                // Routed through Size so that a width change also raises SizeChanged; the height
                // is kept.
                this.Size = new SizeF(value, this.Size.Height);
            }
        }

        public virtual float Height
        {
            get
            {
                return this._size.Height;
            }
            set
            {
                this.Size = new SizeF(this.Size.Width, value);
            }
        }

        public virtual PointF Center
        {
            get
            {
                // Midpoint of the bounds in the same coordinates as Location; for example,
                // location (10, 20) with size 10 by 10 gives (15, 25).
                return new PointF(this.X + this.Width / 2f, this.Y + this.Height / 2f);
            }
        }

        public virtual Color BorderColor
        {
            get
            {
                return this._borderColor;
            }
            set
            {
                this._borderColor = value;
                // Going through DefaultPen creates the pen if needed, so the pen reflects the new
                // colour either way.
                this.DefaultPen.Color = this._borderColor;
            }
        }

        public virtual float BorderWidth
        {
            get
            {
                return this._borderWidth;
            }
            set
            {
                this._borderWidth = value;
                this.DefaultPen.Width = this._borderWidth;
            }
        }

        public virtual Color BackColor
        {
            get
            {
                return this._backColor;
            }
            set
            {
                this._backColor = value;
                // The old brush is disposed rather than recoloured, so DefaultBrush builds a new
                // one with the new colour.
                if (this._defaultBrush != null)
                {
                    this._defaultBrush.Dispose();
                    this._defaultBrush = null;
                }
            }
        }

        public virtual bool Visible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
            }
        }

        public virtual Pen DefaultPen
        {
            get
            {
                if (this._defaultPen == null)
                {
                    this._defaultPen = new Pen(this._borderColor, this._borderWidth);
                }
                return this._defaultPen;
            }
        }

        public virtual Brush DefaultBrush
        {
            get
            {
                if (this._defaultBrush == null)
                {
                    this._defaultBrush = new SolidBrush(this._backColor);
                }
                return this._defaultBrush;
            }
        }

        public event EventHandler SizeChanged;

        public abstract void Render(Graphics graphics);

        /// <summary>
        /// Subclasses override this to invalidate size-based state; overrides should call the base,
        /// as EventDefinitionMarker does, or the event stops being raised.
        /// </summary>
        protected virtual void OnSizeChanged()
        {
            if (this.SizeChanged != null)
            {
                this.SizeChanged(this, EventArgs.Empty);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Fields are cleared after disposal, so a later use of DefaultPen or DefaultBrush builds
        /// fresh objects instead of returning disposed ones.
        /// </summary>
        public virtual void Dispose()
        {
            if (this._defaultPen != null)
            {
                this._defaultPen.Dispose();
                this._defaultPen = null;
            }
            if (this._defaultBrush != null)
            {
                this._defaultBrush.Dispose();
                this._defaultBrush = null;
            }
        }
        #endregion
    }
}
