/*
 * Draws a translucent rounded frame around a diagram Shape, enlarged by Increment on every side,
 * and lays out icons obtained from an IPieMenuIconController along its four edges. Assigning Shape
 * drives everything: it rebuilds the path, fetches icons and pen colour from the controller and
 * repositions the icons. The Increment and IconController setters re-run that work by reassigning
 * Shape. Render draws the frame and icons, while IsMouseMove and IsMouseDown hit-test points
 * against the icons, keep a single active icon and raise IconMouseDown. Invalidate raises
 * Invalidated at once or, between Suspend and the matching Resume, defers it to one later call.
 */
using System;
using System.Collections.Generic;

using Crainiate.ERM4;
using System.Drawing.Drawing2D;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Actions;

namespace PrireNor.PM.UI.Pie
{
    /// <summary>
    /// The path and icon locations are local coordinates whose origin is Location; Render draws
    /// them as given, and the mouse methods subtract Location from incoming points to match.
    /// </summary>
    public class PieMenu : IDisposable
    {
        private PresentationAction _action;
        public PieMenu()
            : this(null) { }

        public PieMenu(Shape shape) { this.Shape = shape;}

        private Shape _shape;
        private bool _visible;
        /// <summary>
        /// Top-left corner of the frame, which is the shape's position minus Increment; it is
        /// recomputed only in UpdatePath.
        /// </summary>
        private PointF _location = new PointF(0, 0);
        /// <summary>
        /// Margin in pixels between the shape bounds and the frame on each side; the setter rejects
        /// values of 5 or less.
        /// </summary>
        private int _increment = 10;
        private SizeF _size = new SizeF(20, 20);
        /// <summary>
        /// Icons are drawn and hit-tested only when both this and _visible are true.
        /// </summary>
        private bool _showIcons;
        private SizeF _iconsSize = new SizeF(16, 16);
        private List<PieMenuIcon> _icons;
        /// <summary>
        /// Icon currently in the Over state, or null; the mouse methods reset the previous one to
        /// Normal before switching.
        /// </summary>
        private PieMenuIcon _activeIcon;
        private IPieMenuIconController _iconController;
        /// <summary>
        /// Multiplies icon offsets in Render only; hit testing ignores it.
        /// </summary>
        private float _scaleFactor = 1;
        public event PieMenuIconMouseEvent IconMouseDown;
        public event EventHandler Invalidated;

        #region Properties
        protected virtual void OnIconMouseDown(PieMenuIcon icon) 
        {
            if (IconMouseDown != null)
            {
                IconMouseDown(icon);
            }
        }
        protected virtual void OnInvalidated() 
        {
            if (Invalidated != null) 
            {
                Invalidated(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Gets or sets the shape of the pie menu.
        /// </summary>
        /// <value>The shape.</value>
        public Shape Shape
        {
            get { return _shape; }
            set
            {
                // UpdatePath must run before UpdateIconsLocation, which reads the new Width,
                // Height and corner radius and does nothing while _path is null.
                _shape = value;
                UpdatePath();
                // The icons are dropped first, so no icons from the previous shape survive when
                // there is no controller or no shape; the pen is replaced only when a controller
                // is present, otherwise the previous pen is kept.
                _icons = null;
                if (_iconController != null && _shape != null)
                {
                    _icons = _iconController.GetIcons(_shape);
                    UpdatePen(_iconController.GetBorderColor(_shape));
                }
                UpdateIconsLocation();
                // A null shape also hides the menu and its icons, so both must be switched on
                // again after a new shape is set.
                if (_shape == null)
                {
                    _showIcons = false;
                    _visible = false;
                }
                Invalidate();
            }
        }

        private GraphicsPath _path;
        /// <summary>
        /// Corner radius, set to 10 by UpdatePath; the icon layout also uses it to keep icons clear
        /// of the corners.
        /// </summary>
        private int _roundedLenght;
        private Pen _pen;
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PieMenu"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Invalidates only on an actual change; hiding also clears ShowIcons, so showing
                // the menu again leaves the icons off until ShowIcons is set.
                if (_visible != value)
                {
                    _visible = value;
                    if (!_visible)
                    {
                        _showIcons = false;
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the increment.
        /// </summary>
        /// <value>The increment.</value>
        public int Increment
        {
            get { return _increment; }
            set
            {
                // Values of 5 or less are ignored silently; an accepted value reassigns Shape, so
                // the frame, pen and icon layout are rebuilt with the new margin.
                if (value > 5)
                {
                    _increment = value;
                    Shape = _shape;
                }
            }
        }

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <value>The location.</value>
        public PointF Location
        {
            get { return _location; }
        }

        /// <summary>
        /// Gets X.
        /// </summary>
        /// <value>The X.</value>
        public float X
        {
            get { return _location.X; }
        }

        /// <summary>
        /// Gets Y.
        /// </summary>
        /// <value>The Y.</value>
        public float Y
        {
            get { return _location.Y; }
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public SizeF Size
        {
            get { return _size; }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public float Width
        {
            get { return _size.Width; }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public float Height
        {
            get { return _size.Height; }
        }

        /// <summary>
        /// Gets the icons.
        /// </summary>
        /// <value>The icons.</value>
        public List<PieMenuIcon> Icons
        {
            get { return this._icons; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to [show icons].
        /// </summary>
        /// <value><c>true</c> if [show icons]; otherwise, <c>false</c>.</value>
        public bool ShowIcons
        {
            get { return _showIcons; }
            set
            {
                if (_showIcons != value)
                {
                    _showIcons = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the icons.
        /// </summary>
        /// <value>The size of the icons.</value>
        public SizeF IconsSize
        {
            get { return _iconsSize; }
            set
            {
                _iconsSize = value;
                UpdateIconsSize();
                UpdateIconsLocation();
                // Calls OnInvalidated directly rather than Invalidate, so Invalidated fires even
                // while suspended.
                OnInvalidated();
            }
        }

        /// <summary>
        /// Gets the active icon.
        /// </summary>
        /// <value>The active icon.</value>
        public PieMenuIcon ActiveIcon
        {
            get { return _activeIcon; }
        }

        /// <summary>
        /// Gets or sets the icon controller.
        /// </summary>
        /// <value>The icon controller.</value>
        public IPieMenuIconController IconController
        {
            get { return _iconController; }
            set
            {
                _iconController = value;
                // Reassigning the current shape makes the new controller supply the icons and
                // border colour.
                Shape = _shape;
            }
        }

        /// <summary>
        /// Gets or sets the scale factor.
        /// </summary>
        /// <value>The scale factor.</value>
        public float ScaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Renders the specified graphics.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        public virtual void Render(Graphics graphics)
        {
            // Nothing is drawn while the menu is hidden or before a shape has produced a path.
            if (_visible && _path != null)
            {
                if (_pen != null)
                {
                    graphics.DrawPath(_pen, _path);
                }
                if (_showIcons && _icons != null) 
                {
                    for (int i = 0; i < _icons.Count; i++) 
                    {
                        if (_icons[i] != null && _icons[i].Visible)
                        {
                            PieMenuIcon icon = _icons[i];
                            // The transform is saved and restored around each icon so translations
                            // do not accumulate; Append applies the offset after the existing
                            // transform, so the local offset is scaled by ScaleFactor to match.
                            Matrix old = graphics.Transform;
                            graphics.TranslateTransform(icon.Location.X * this._scaleFactor, icon.Location.Y * this._scaleFactor, MatrixOrder.Append);
                            icon.Render(graphics);
                            graphics.Transform = old;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Number of Suspend calls not yet matched by Resume; while it is above zero, Invalidate
        /// only sets _invalidated.
        /// </summary>
        private int _suspendedCount;
        private bool _invalidated;
        /// <summary>
        /// Invalidates this instance.
        /// </summary>
        public virtual void Invalidate()
        {
            // With no outstanding Suspend the event fires now and the pending flag is cleared.
            if (_suspendedCount == 0)
            {
                _invalidated = false;
                this.OnInvalidated();

            }
            else
            {
                _invalidated = true;
            }
        }

        /// <summary>
        /// Determines whether [is mouse move] [the specified point].
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>
        /// 	<c>true</c> if [is mouse move] [the specified point]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMouseMove(PointF point)
        {
            if (!this.Visible || !this.ShowIcons || this._icons == null) return false;
            // Converts the point to frame-local coordinates, e.g. Location (90,40) and point
            // (100,45) give (10,5).
            PointF point2 = new PointF(point.X - this.X, point.Y - this.Y);
            for (int i = 0; i < this._icons.Count; i++)
            {
                if (this._icons[i] != null && this._icons[i].Visible)
                {
                    PieMenuIcon icon = this._icons[i];
                    // The first visible icon in list order that contains the point wins; it
                    // becomes Over and active, and a repaint is requested on every hit, even when
                    // the same icon stays active.
                    if (icon.Contains(point2))
                    {
                        if (this._activeIcon != null && this._activeIcon != icon)
                        {
                            this._activeIcon.State = PieMenuIconState.Normal;
                        }

                        icon.State = PieMenuIconState.Over;
                        this._activeIcon = icon;
                        Invalidate();
                        return true;
                    }

                }
            }
            // The pointer is over no icon, so any active icon goes back to Normal and a repaint is
            // requested.
            if (this._activeIcon != null)
            {
                this._activeIcon.State = PieMenuIconState.Normal;
                this._activeIcon = null;
                this.Invalidate();
            }
            return false;
        }

        /// <summary>
        /// Determines whether is mouse down.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>
        /// 	<c>true</c> if [is mouse down] [the specified point]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMouseDown(PointF point)
        {
            if (!this.Visible || !this.ShowIcons || this._icons == null) return false;
            PointF point2 = new PointF(point.X - this.X, point.Y - this.Y);
            for (int i = 0; i < this._icons.Count; i++)
            {
                if (this._icons[i] != null && this._icons[i].Visible)
                {
                    PieMenuIcon icon = this._icons[i];
                    // Same hit test as IsMouseMove, but a hit also raises IconMouseDown and
                    // requests no repaint.
                    if (icon.Contains(point2))
                    {
                        if (this._activeIcon != null && this._activeIcon != icon)
                        {
                            _activeIcon.State = PieMenuIconState.Normal;
                        }
                        this._activeIcon = icon;
                        this._activeIcon.State = PieMenuIconState.Over;
                        this.OnIconMouseDown(this._activeIcon);
                        return true;
                    }
                }
            }
            // A miss clears the active icon without invalidating, so its Normal state is drawn
            // only at the next Invalidate.
            if (this._activeIcon != null)
            {
                this._activeIcon.State = PieMenuIconState.Normal;
                this._activeIcon = null;
            }
            return false;
        }

        /// <summary>
        /// Resumes this instance.
        /// </summary>
        public virtual void Resume()
        {
            // Clamped at zero so extra Resume calls cannot drive the count negative. Example: two
            // Suspend calls and three Invalidate calls, then one Resume leaves 1 and nothing
            // fires; a second Resume reaches 0 and raises Invalidated once.
            this._suspendedCount--;
            if (this._suspendedCount < 0)
            {
                this._suspendedCount = 0;
            }
            if (this._suspendedCount == 0 && this._invalidated)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// Resumes the specified force.
        /// </summary>
        /// <param name="force">if set to <c>true</c> [force].</param>
        public virtual void Resume(bool force)
        {
            if (force)
            {
                // Forcing sets the count to 1 so the following Resume reaches zero whatever the
                // nesting depth.
                this._suspendedCount = 1;
            }
            Resume();
        }
        /// <summary>
        /// Suspends this instance.
        /// </summary>
        public void Suspend()
        {
            this._suspendedCount++;
        }

        /// <summary>
        /// Updates the path.
        /// </summary>
        protected virtual void UpdatePath()
        {
            // The previous path is disposed before rebuilding; with a null shape _path stays null,
            // which Render and UpdateIconsLocation treat as nothing to draw or lay out.
            if (this._path != null)
            {
                this._path.Dispose();
                this._path = null;
            }
            if (this._shape != null)
            {
                // The frame is the shape bounds grown by _increment on every side; e.g. a shape at
                // (100,50) sized 80x40 with increment 10 gives location (90,40) and size 100x60.
                _location.X = _shape.X - _increment;
                _location.Y = _shape.Y - _increment;
                _size.Width = _shape.Width + 2 * _increment;
                _size.Height = _shape.Height + 2 * _increment;
                _roundedLenght = 10;

                // Rounded rectangle in local coordinates from (0,0) to (Width,Height) with corners
                // of radius r: each straight edge stops r short of a corner, and each arc sits in
                // a 2r square and sweeps 90 degrees, starting at 270 for top-right, 0 for
                // bottom-right, 90 for bottom-left and 180 for top-left. Width and Height are
                // truncated to whole pixels.
                _path = new GraphicsPath();
                _path.AddLine(_roundedLenght, 0, (int)Width - _roundedLenght, 0);
                _path.AddArc((int)Width - 2 * _roundedLenght, 0, 2 * _roundedLenght, 2 * _roundedLenght, 270, 90);
                _path.AddLine((int)Width, _roundedLenght, (int)Width, (int)Height - _roundedLenght);
                _path.AddArc((int)(Width - 2 * _roundedLenght), (int)(Height - 2 * _roundedLenght), 2 * _roundedLenght, 2 * _roundedLenght, 0, 90);
                _path.AddLine((int)Width - _roundedLenght, (int)Height, _roundedLenght, (int)Height);
                _path.AddArc(0, (int)(Height - 2 * _roundedLenght), 2 * _roundedLenght, 2 * _roundedLenght, 90, 90);
                _path.AddLine(0, (int)Height - _roundedLenght, 0, _roundedLenght);
                _path.AddArc(0, 0, 2 * _roundedLenght, 2 * _roundedLenght, 180, 90);
                _path.CloseFigure();
            }
        }

        /// <summary>
        /// Updates the pen.
        /// </summary>
        protected virtual void UpdatePen()
        {
            if (_shape != null)
            {
                if (_pen != null)
                {
                    _pen.Dispose();
                }
                // Uses the shape's border colour at alpha 80 of 255 and a width of two pixels; the
                // old pen is disposed first, and nothing changes when there is no shape.
                _pen = new Pen(Color.FromArgb(80, _shape.BorderColor), 2);
            }
        }

        protected virtual void UpdatePen(Color color) 
        {
            if (_shape != null)
            {
                if (_pen != null)
                {
                    _pen.Dispose();
                }
                // Same as UpdatePen() but with the colour the controller supplies.
                _pen = new Pen(Color.FromArgb(80, color), 2);
            }
        }

        /// <summary>
        /// Updates the size of the icons.
        /// </summary>
        protected virtual void UpdateIconsSize()
        {
            if (_icons != null) 
            {
                for (int i = 0; i < _icons.Count; i++)
                {
                    if (_icons[i] != null)
                    {
                        _icons[i].Size = _iconsSize;
                    }
                }
            }
        }
        /// <summary>
        /// Updates the icons location.
        /// </summary>
        protected virtual void UpdateIconsLocation()
        {
            // Layout needs icons and a built path, because UpdatePath sets the Width, Height and
            // corner radius used below.
            if (_icons == null || _icons.Count == 0) return;
            if (_path == null) return;
            this.UpdateIconsSize();
            int space = 5;

            // Number of icons that fit along a vertical side between the rounded corners; adding
            // one space to the length allows n icons with n-1 gaps. E.g. Height 60, radius 10,
            // icon height 16 and space 5 give (60-20+5)/(16+5) = 2; iconWest does the same with
            // Width and icon width, so Width 100 gives 4.
            int iconNorth = ((int)Height - 2 * _roundedLenght + space) / ((int)_iconsSize.Height + space);
            int iconWest = ((int)Width - 2 * _roundedLenght + space) / ((int)_iconsSize.Width + space);

            int current = 0, actual = 0;

            //Locating first icon
            PointF vector = new PointF(Width - _iconsSize.Height / 2, _roundedLenght);

            // Sides are filled in the order right, bottom, top, left, each up to its capacity;
            // current walks the list across all sides while actual counts placements on the
            // current side, and null entries take no slot.
            while ((current < _icons.Count) && (actual < iconNorth)) 
            {
                if (_icons[current] != null)
                {
                    // Right side: x is half an icon height left of the right edge, and icons move
                    // down from y = radius in steps of icon height plus space.
                    _icons[current].Location = vector;
                    _icons[current].Visible = true;
                    vector.Y = vector.Y + _iconsSize.Height + space;
                    actual++;
                }
                current++;
            }
            // Locating second icon 
            actual = 0;
            // Bottom side: half an icon height above the bottom edge, starting one icon width plus
            // the radius in from the right and moving left.
            vector = new PointF(Width - _iconsSize.Width - _roundedLenght, Height - _iconsSize.Height / 2);
            while ((current < _icons.Count) && (actual < iconWest))
            {
                if (_icons[current] != null)
                {
                    _icons[current].Location = vector;
                    _icons[current].Visible = true;
                    vector.X = vector.X - _iconsSize.Height - space;
                    actual++;
                }
                current++;
            }
            // Locating third icon 
            actual = 0;
            // Top side: the same x start, half an icon height above y = 0, moving left.
            vector = new PointF(Width - _iconsSize.Width - _roundedLenght, - _iconsSize.Height / 2);
            while ((current < _icons.Count) && (actual < iconWest))
            {
                if (_icons[current] != null)
                {
                    _icons[current].Location = vector;
                    _icons[current].Visible = true;
                    vector.X = vector.X - _iconsSize.Height - space;
                    actual++;
                }
                current++;
            }
            actual = 0;
            // Locating last icon 
            vector = new PointF( - _iconsSize.Height / 2, _roundedLenght);
            // Left side: half an icon height left of x = 0, moving down from y = radius.
            while ((current < _icons.Count) && (actual < iconNorth))
            {
                if (_icons[current] != null)
                {
                    _icons[current].Location = vector;
                    _icons[current].Visible = true;
                    vector.Y = vector.Y + _iconsSize.Height + space;
                    actual++;
                }
                current++;
            }

            //Setting not visible remaining icons
            for (int i = current; i < _icons.Count; i++)
            {
                // Icons beyond the total capacity are hidden, e.g. with capacities 2, 4, 4 and 2
                // the thirteenth non-null icon and later are not shown, while every placed icon
                // was set visible above.
                if (_icons[i] != null)
                {
                    _icons[i].Visible = false;
                }
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Releases the pen and path and drops all references without raising Invalidated;
            // Clear empties the same list instance that Icons returned, for anyone still holding
            // it.
            this._action = null;
            this._shape = null;
            this._activeIcon = null;
            this._iconController = null;

            if (this._icons != null)
            {
                this._icons.Clear();
                this._icons = null;
            }

            if (this._pen != null)
            {
                this._pen.Dispose();
                this._pen = null;
            }

            if (this._path != null)
            {
                this._path.Dispose();
                this._path = null;
            }
        }

        #endregion
    }
}
