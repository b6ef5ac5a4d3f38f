// Stand-in for the Crainiate ERM4 diagramming control (not served by any registry): a WinForms
// scrollable control that holds the model's shapes and lines and really draws them with
// System.Drawing, at a zoom in percent. The element classes follow ERM4's: Element (key, colours,
// path), SolidElement (location, size, label), Shape/ComplexShape, Port, Line/Connector between two
// Origins with Markers at their ends. Only the members the program calls; the diagram's own
// subclass in the modeler window adds its editing on the virtual members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Crainiate.ERM4
{
    /// <summary>What a render pass tells the elements: the zoom and whether it draws selections.</summary>
    public interface IRender
    {
        float Zoom { get; }
        bool Greyscale { get; }
        /// <summary>Zoom as a factor (1 = actual size).</summary>
        float ZoomFactor { get; }
        float ScaleFactor { get; }
    }

    /// <summary>A design-time render pass (selection handles, highlights).</summary>
    public interface IRenderDesign : IRender
    {
    }

    /// <summary>What holds elements: a diagram (or a group).</summary>
    public interface IContainer
    {
        Elements Shapes { get; }
        Elements Lines { get; }
    }

    /// <summary>
    /// The diagram's behaviour towards the user (docking rules, label editing); the modeler subclasses it.
    /// </summary>
    public class Runtime
    {
        /// <summary>Whether the line being drawn may dock on the element under the mouse.</summary>
        public virtual bool CanDock(Diagram.MouseElements mouseElements) { return mouseElements != null && mouseElements.MouseMoveElement is Shape; }

        /// <summary>The editor shown when a label is edited in place.</summary>
        public virtual ILabelEdit CreateLabelEdit() { return new Editing.LabelEdit(); }
    }

    /// <summary>The element carries a text label.</summary>
    public interface ILabelContainer
    {
        TextLabel Label { get; set; }
        SizeF GetLabelSize();
        PointF GetLabelLocation();
    }

    /// <summary>An element's text, drawn centred in the element's rectangle.</summary>
    [Serializable]
    public class TextLabel
    {
        public TextLabel() { }
        public TextLabel(string text) { Text = text; }
        public TextLabel(TextLabel prototype)
        {
            if (prototype == null) return;
            Text = prototype.Text; Color = prototype.Color; FontName = prototype.FontName; FontSize = prototype.FontSize; FontStyle = prototype.FontStyle; Alignment = prototype.Alignment;
        }

        private string _text;

        public string Text { get { return _text; } set { _text = value; LabelInvalid?.Invoke(this, EventArgs.Empty); } }
        public Color Color { get; set; } = Color.Black;
        public string FontName { get; set; } = SystemFonts.DefaultFont.Name;
        public float FontSize { get; set; } = 8.25f;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strikeout { get; set; }
        public StringAlignment Alignment { get; set; } = StringAlignment.Center;
        public bool Visible { get; set; } = true;

        public FontStyle FontStyle
        {
            get { return (Bold ? FontStyle.Bold : 0) | (Italic ? FontStyle.Italic : 0) | (Underline ? FontStyle.Underline : 0) | (Strikeout ? FontStyle.Strikeout : 0); }
            set { Bold = (value & FontStyle.Bold) != 0; Italic = (value & FontStyle.Italic) != 0; Underline = (value & FontStyle.Underline) != 0; Strikeout = (value & FontStyle.Strikeout) != 0; }
        }

        /// <summary>Raised when the text changes, so the owner redraws.</summary>
        public event EventHandler LabelInvalid;

        public void Render(Graphics graphics, RectangleF rect)
        {
            if (!Visible || string.IsNullOrEmpty(Text)) return;
            using (Font font = new Font(FontName, FontSize, FontStyle))
            using (Brush brush = new SolidBrush(Color))
            using (StringFormat f = new StringFormat { Alignment = Alignment, LineAlignment = StringAlignment.Center })
                graphics.DrawString(Text, font, brush, rect, f);
        }
    }

    /// <summary>The drawing layer an element sits on: whether and how its shadows are drawn.</summary>
    [Serializable]
    public class Layer
    {
        public bool DrawShadows { get; set; } = true;
        public Color ShadowColor { get; set; } = Color.FromArgb(60, Color.Black);
        public PointF ShadowOffset { get; set; } = new PointF(3, 3);
        public bool Visible { get; set; } = true;
    }

    /// <summary>A picture shown inside a shape.</summary>
    public class Image
    {
        public Image(System.Drawing.Image bitmap) { Bitmap = bitmap; }
        public System.Drawing.Image Bitmap { get; set; }
    }

    /// <summary>Anything placed on a diagram.</summary>
    [Serializable]
    public abstract class Element : ISerializable, ICloneable, IDisposable
    {
        private bool _visible = true;

        protected Element() { }
        protected Element(SerializationInfo info, StreamingContext context) { }

        public string Key { get; set; }
        public object Tag { get; set; }
        public virtual bool Visible { get { return _visible; } set { _visible = value; OnElementInvalid(); } }
        public virtual Color BorderColor { get; set; } = Color.Black;
        public float BorderWidth { get; set; } = 1f;
        public DashStyle BorderStyle { get; set; } = DashStyle.Solid;
        public bool Selected { get; set; }
        public Layer Layer { get; set; } = new Layer();
        public string Tooltip { get; set; }
        /// <summary>Drawing order: higher is drawn later (on top).</summary>
        public int ZOrder { get; set; }
        /// <summary>0 (transparent) to 255 (opaque).</summary>
        public int Opacity { get; set; } = 255;
        private IContainer _container;

        public virtual IContainer Container { get { return _container; } }
        internal void SetContainer(IContainer container) { _container = container; }

        /// <summary>The smallest rectangle holding the element, in diagram units.</summary>
        public abstract RectangleF Rectangle { get; }

        /// <summary>The outline the element is drawn with, in diagram units.</summary>
        public virtual GraphicsPath GetPath()
        {
            GraphicsPath p = new GraphicsPath();
            p.AddRectangle(Rectangle);
            return p;
        }

        public virtual bool Contains(PointF location) { return Rectangle.Contains(location); }

        /// <summary>Draws the element on graphics already scaled to diagram units.</summary>
        protected internal virtual void Render(Graphics graphics, IRender render) { }

        protected virtual void OnElementInvalid() { (Container as Control)?.Invalidate(); }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) { info.AddValue("Key", Key); }
        public virtual object Clone() { return MemberwiseClone(); }
        public virtual void Dispose() { }
    }

    /// <summary>An element with a filled area: location, size, colours, gradient and label.</summary>
    [Serializable]
    public abstract class SolidElement : Element, ILabelContainer
    {
        private PointF _location;
        private SizeF _size = new SizeF(100, 60);

        protected SolidElement() { }
        protected SolidElement(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual Color BackColor { get; set; } = Color.White;
        public virtual Color GradientColor { get; set; } = Color.White;
        public bool DrawGradient { get; set; }
        public bool DrawBackground { get; set; } = true;
        public bool DrawBorder { get; set; } = true;
        public bool DrawShadow { get; set; }
        /// <summary>Whether the image and label are clipped to the element's outline.</summary>
        public bool Clip { get; set; }
        public bool AllowScale { get; set; } = true;
        public bool KeepAspect { get; set; }
        public LinearGradientMode GradientMode { get; set; } = LinearGradientMode.Vertical;
        public virtual TextLabel Label { get; set; }
        public Image Image { get; set; }
        public virtual SizeF MinimumSize { get; set; } = new SizeF(8, 8);
        public virtual SizeF MaximumSize { get; set; } = new SizeF(10000, 10000);

        public PointF Location
        {
            get { return _location; }
            set { _location = value; OnElementInvalid(); }
        }

        public SizeF Size
        {
            get { return _size; }
            set
            {
                _size = new SizeF(Math.Max(MinimumSize.Width, Math.Min(MaximumSize.Width, value.Width)), Math.Max(MinimumSize.Height, Math.Min(MaximumSize.Height, value.Height)));
                OnSizeChanged(Rectangle);
                OnElementInvalid();
            }
        }

        public float X { get { return _location.X; } set { Location = new PointF(value, _location.Y); } }
        public float Y { get { return _location.Y; } set { Location = new PointF(_location.X, value); } }
        public float Width { get { return _size.Width; } set { Size = new SizeF(value, _size.Height); } }
        public float Height { get { return _size.Height; } set { Size = new SizeF(_size.Width, value); } }
        public override RectangleF Rectangle { get { return new RectangleF(_location, _size); } }
        public PointF Center { get { return new PointF(_location.X + _size.Width / 2, _location.Y + _size.Height / 2); } }

        protected virtual void OnSizeChanged(RectangleF rect) { }

        public virtual SizeF GetLabelSize() { return _size; }
        public virtual PointF GetLabelLocation() { return _location; }

        /// <summary>Moves and sizes the element by the factors given (resizing a group scales its members).</summary>
        public virtual void Scale(float x, float y, float dx, float dy, bool maintainAspect)
        {
            if (maintainAspect) { float s = Math.Min(x, y); x = y = s; }
            Location = new PointF(_location.X * x + dx, _location.Y * y + dy);
            Size = new SizeF(_size.Width * x, _size.Height * y);
        }

        protected internal override void Render(Graphics graphics, IRender render)
        {
            RectangleF r = Rectangle;
            using (GraphicsPath path = GetPath())
            {
                if (DrawShadow && Layer != null && Layer.DrawShadows)
                    using (GraphicsPath shadow = (GraphicsPath)path.Clone())
                    using (Brush shadowBrush = new SolidBrush(Layer.ShadowColor))
                    using (Matrix m = new Matrix())
                    {
                        m.Translate(Layer.ShadowOffset.X, Layer.ShadowOffset.Y);
                        shadow.Transform(m);
                        graphics.FillPath(shadowBrush, shadow);
                    }
                if (DrawBackground)
                {
                    Brush fill = DrawGradient && r.Width > 0 && r.Height > 0
                        ? (Brush)new LinearGradientBrush(r, BackColor, GradientColor, GradientMode)
                        : new SolidBrush(BackColor);
                    using (fill) graphics.FillPath(fill, path);
                }
                if (Image != null && Image.Bitmap != null)
                {
                    Region clip = graphics.Clip;
                    if (Clip) graphics.SetClip(path, CombineMode.Intersect);
                    graphics.DrawImage(Image.Bitmap, r);
                    graphics.Clip = clip;
                }
                if (DrawBorder)
                    using (Pen pen = new Pen(BorderColor, BorderWidth) { DashStyle = BorderStyle }) graphics.DrawPath(pen, path);
            }
            Label?.Render(graphics, new RectangleF(GetLabelLocation(), GetLabelSize()));
        }
    }

    public enum ShapeStyle { Rectangle, RoundedRectangle, Ellipse, Diamond }

    [Serializable]
    public class Shape : SolidElement
    {
        public Shape() { }
        public Shape(float x, float y, float width, float height) { Location = new PointF(x, y); Size = new SizeF(width, height); }
        protected Shape(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ShapeStyle StencilStyle { get; set; }
        public Ports Ports { get; } = new Ports();

        public override GraphicsPath GetPath()
        {
            RectangleF r = Rectangle;
            GraphicsPath p = new GraphicsPath();
            switch (StencilStyle)
            {
                case ShapeStyle.Ellipse: p.AddEllipse(r); break;
                case ShapeStyle.Diamond:
                    p.AddPolygon(new[] { new PointF(r.X + r.Width / 2, r.Y), new PointF(r.Right, r.Y + r.Height / 2), new PointF(r.X + r.Width / 2, r.Bottom), new PointF(r.X, r.Y + r.Height / 2) });
                    break;
                case ShapeStyle.RoundedRectangle:
                    float d = Math.Max(1f, Math.Min(12f, Math.Min(r.Width, r.Height) / 2));
                    p.AddArc(r.X, r.Y, d, d, 180, 90); p.AddArc(r.Right - d, r.Y, d, d, 270, 90);
                    p.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90); p.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
                    p.CloseFigure();
                    break;
                default: p.AddRectangle(r); break;
            }
            return p;
        }

        protected internal override void Render(Graphics graphics, IRender render)
        {
            base.Render(graphics, render);
            foreach (Port port in Ports) if (port.Visible) port.Render(graphics, render);
        }
    }

    /// <summary>A shape made of other shapes, drawn after it.</summary>
    [Serializable]
    public class ComplexShape : Shape
    {
        public ComplexShape() { }
        protected ComplexShape(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public Elements Children { get; } = new Elements();

        protected internal override void Render(Graphics graphics, IRender render)
        {
            base.Render(graphics, render);
            foreach (Element child in Children) if (child.Visible) child.Render(graphics, render);
        }
    }

    public enum PortOrientation { North, East, South, West }

    /// <summary>A docking point on a shape's side, at a percentage along it.</summary>
    [Serializable]
    public class Port : Element
    {
        public Port() { }
        public Port(Shape parent) { Parent = parent; }
        public Port(PortOrientation orientation, float percent) { Orientation = orientation; Percent = percent; }
        protected Port(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public Shape Parent { get; set; }
        public PortOrientation Orientation { get; set; }
        public float Percent { get; set; } = 50f;
        public float Width { get; set; } = 6f;
        public float Height { get; set; } = 6f;

        public PointF Location
        {
            get
            {
                if (Parent == null) return PointF.Empty;
                RectangleF r = Parent.Rectangle;
                float f = Percent / 100f;
                switch (Orientation)
                {
                    case PortOrientation.North: return new PointF(r.X + r.Width * f, r.Top);
                    case PortOrientation.South: return new PointF(r.X + r.Width * f, r.Bottom);
                    case PortOrientation.West: return new PointF(r.Left, r.Y + r.Height * f);
                    default: return new PointF(r.Right, r.Y + r.Height * f);
                }
            }
        }

        public override RectangleF Rectangle { get { PointF p = Location; return new RectangleF(p.X - Width / 2, p.Y - Height / 2, Width, Height); } }

        protected internal override void Render(Graphics graphics, IRender render)
        {
            using (Pen pen = new Pen(BorderColor)) graphics.DrawRectangle(pen, Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height);
        }
    }

    public class Ports : List<Port> { }

    /// <summary>A line end's decoration (the arrow head of a flow).</summary>
    [Serializable]
    public class Marker
    {
        public Marker() { }
        public MarkerStyle Style { get; set; }
        public virtual void Render(Graphics graphics, PointF tip, PointF from, Color color, float width) { }
    }

    public enum MarkerStyle { Arrow, Ellipse, Diamond, Custom }

    /// <summary>An arrow head, filled or open.</summary>
    [Serializable]
    public class Arrow : Marker
    {
        public Arrow() : this(true) { }
        public Arrow(bool drawBackground) { DrawBackground = drawBackground; }
        protected Arrow(SerializationInfo info, StreamingContext context) { }

        public bool DrawBackground { get; set; }
        public float Inset { get; set; }
        public float Width { get; set; } = 8f;
        public float Height { get; set; } = 10f;

        public override void Render(Graphics graphics, PointF tip, PointF from, Color color, float width)
        {
            double a = Math.Atan2(tip.Y - from.Y, tip.X - from.X);
            PointF back = new PointF((float)(tip.X - Height * Math.Cos(a)), (float)(tip.Y - Height * Math.Sin(a)));
            PointF l = new PointF((float)(back.X + Width / 2 * Math.Sin(a)), (float)(back.Y - Width / 2 * Math.Cos(a)));
            PointF r = new PointF((float)(back.X - Width / 2 * Math.Sin(a)), (float)(back.Y + Width / 2 * Math.Cos(a)));
            PointF[] head = { tip, l, r };
            if (DrawBackground) using (Brush b = new SolidBrush(color)) graphics.FillPolygon(b, head);
            using (Pen p = new Pen(color, width)) graphics.DrawPolygon(p, head);
        }
    }

    /// <summary>One end of a line: a free point, or docked to a shape or one of its ports.</summary>
    [Serializable]
    public class Origin
    {
        private PointF _location;

        public Origin() { }
        public Origin(PointF location) { _location = location; }
        public Origin(Shape shape) { Shape = shape; }
        public Origin(Port port) { Port = port; }

        public Shape Shape { get; set; }
        public Port Port { get; set; }
        public Marker Marker { get; set; }
        public bool AllowMove { get; set; } = true;
        public bool Docked { get { return Shape != null || Port != null; } }
        public Element DockedElement { get { return (Element)Port ?? Shape; } }

        public PointF Location
        {
            get { return Port != null ? Port.Location : Shape != null ? Shape.Center : _location; }
            set { Shape = null; Port = null; _location = value; }
        }
    }

    /// <summary>A line between two origins through its points, with the origins' markers at the ends.</summary>
    [Serializable]
    public class Line : Element
    {
        public Line() { Start = new Origin(); End = new Origin(); }
        public Line(PointF start, PointF end) { Start = new Origin(start); End = new Origin(end); }
        public Line(Shape start, Shape end) { Start = new Origin(start); End = new Origin(end); }
        protected Line(SerializationInfo info, StreamingContext context) : base(info, context) { Start = new Origin(); End = new Origin(); }

        public Origin Start { get; set; }
        public Origin End { get; set; }
        public ArrayList Points { get; set; } = new ArrayList();

        /// <summary>The points the line passes through, start and end included.</summary>
        protected virtual ArrayList CalculatePoints()
        {
            ArrayList pts = new ArrayList { Start.Location };
            foreach (object p in Points) pts.Add(p);
            pts.Add(End.Location);
            // An end docked on a shape (not on a port) meets the shape's edge, so its marker shows.
            if (Start.Shape != null && Start.Port == null) pts[0] = Edge(Start.Shape.Rectangle, (PointF)pts[0], (PointF)pts[1]);
            if (End.Shape != null && End.Port == null) pts[pts.Count - 1] = Edge(End.Shape.Rectangle, (PointF)pts[pts.Count - 1], (PointF)pts[pts.Count - 2]);
            return pts;
        }

        /// <summary>Where the segment from the rectangle's centre towards a point leaves the rectangle.</summary>
        private static PointF Edge(RectangleF r, PointF centre, PointF toward)
        {
            float dx = toward.X - centre.X, dy = toward.Y - centre.Y;
            if (dx == 0 && dy == 0) return centre;
            float tx = dx == 0 ? float.MaxValue : (r.Width / 2) / Math.Abs(dx);
            float ty = dy == 0 ? float.MaxValue : (r.Height / 2) / Math.Abs(dy);
            float t = Math.Min(1f, Math.Min(tx, ty));
            return new PointF(centre.X + dx * t, centre.Y + dy * t);
        }

        public PointF[] PathPoints { get { return (PointF[])CalculatePoints().ToArray(typeof(PointF)); } }

        public override RectangleF Rectangle
        {
            get
            {
                PointF[] pts = PathPoints;
                float l = pts[0].X, t = pts[0].Y, r = l, b = t;
                foreach (PointF p in pts) { l = Math.Min(l, p.X); t = Math.Min(t, p.Y); r = Math.Max(r, p.X); b = Math.Max(b, p.Y); }
                return RectangleF.FromLTRB(l, t, r, b);
            }
        }

        public override GraphicsPath GetPath()
        {
            GraphicsPath path = new GraphicsPath();
            path.AddLines(PathPoints);
            return path;
        }

        protected internal override void Render(Graphics graphics, IRender render)
        {
            PointF[] pts = PathPoints;
            if (pts.Length < 2) return;
            using (Pen pen = new Pen(BorderColor, BorderWidth) { DashStyle = BorderStyle }) graphics.DrawLines(pen, pts);
            End.Marker?.Render(graphics, pts[pts.Length - 1], pts[pts.Length - 2], BorderColor, BorderWidth);
            Start.Marker?.Render(graphics, pts[0], pts[1], BorderColor, BorderWidth);
        }
    }

    /// <summary>A line routed between its ends: straight unless the subclass routes it.</summary>
    [Serializable]
    public class Connector : Line
    {
        public Connector() { }
        public Connector(Shape start, Shape end) : base(start, end) { }
        protected Connector(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual bool CalculateRoute() { return true; }

        /// <summary>Where the connector starts and ends, after routing.</summary>
        public PointF FirstPoint { get { PointF[] p = PathPoints; return p[0]; } }
        public PointF LastPoint { get { PointF[] p = PathPoints; return p[p.Length - 1]; } }
    }

    public class Elements : IEnumerable<Element>
    {
        private readonly Dictionary<string, Element> _byKey = new Dictionary<string, Element>();
        private readonly List<Element> _list = new List<Element>();

        internal IContainer Owner { get; set; }
        internal event EventHandler Changed;

        public int Count { get { return _list.Count; } }
        public ICollection<Element> Values { get { return _list; } }
        public Element this[string key] { get { Element e; return key != null && _byKey.TryGetValue(key, out e) ? e : null; } }
        public Element this[int index] { get { return _list[index]; } }

        public void Add(string key, Element element)
        {
            element.Key = key;
            element.SetContainer(Owner);
            _byKey[key] = element;
            _list.Add(element);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public bool ContainsKey(string key) { return key != null && _byKey.ContainsKey(key); }
        public bool Contains(Element element) { return _list.Contains(element); }

        public void Remove(string key)
        {
            Element e;
            if (key == null || !_byKey.TryGetValue(key, out e)) return;
            _byKey.Remove(key);
            _list.Remove(e);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            _byKey.Clear();
            _list.Clear();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<Element> GetEnumerator() { return _list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }
    }

    /// <summary>The render pass: draws a diagram's lines then shapes at its zoom, then OnPostRender.</summary>
    public class Render : RenderBase
    {
    }

    /// <summary>What Render does (ERM4 names the pass and its method alike, so the method sits here).</summary>
    public abstract class RenderBase : IRender
    {
        private readonly List<Element> _renderList = new List<Element>();

        public float Zoom { get; set; } = 100f;
        public bool Greyscale { get; set; }
        public float ZoomFactor { get { return Zoom / 100f; } }
        public float ScaleFactor { get; set; } = 1f;
        public Diagram Diagram { get; set; }
        public RectangleF RenderRectangle { get; set; }

        /// <summary>Collects the visible elements that meet the rectangle, lines first.</summary>
        public virtual void CreateRenderList(RectangleF rect, bool sort)
        {
            _renderList.Clear();
            if (Diagram == null) return;
            foreach (Element e in Diagram.Lines) if (e.Visible && (rect.IsEmpty || e.Rectangle.IntersectsWith(rect) || e.Rectangle.Width == 0 || e.Rectangle.Height == 0)) _renderList.Add(e);
            List<Element> shapes = new List<Element>();
            foreach (Element e in Diagram.Shapes) if (e.Visible && (rect.IsEmpty || e.Rectangle.IntersectsWith(rect))) shapes.Add(e);
            if (sort) shapes.Sort((a, b) => a.ZOrder.CompareTo(b.ZOrder));
            _renderList.AddRange(shapes);
        }

        public IList<Element> RenderList { get { return _renderList; } }

        public virtual void Render(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            CreateRenderList(RenderRectangle, true);
            foreach (Element e in _renderList) e.Render(graphics, this);
            OnPostRender(graphics);
        }

        protected virtual void OnPostRender(Graphics graphics) { }
    }

    /// <summary>The diagram control: shapes and lines drawn at Zoom percent, scrolled over DiagramSize.</summary>
    public class Diagram : ScrollableControl, IContainer
    {
        private float _zoom = 100f;
        private Size _diagramSize = new Size(1000, 1000);
        private Render _render = new Render();

        public Diagram()
        {
            AutoScroll = true;
            BackColor = Color.White;
            DoubleBuffered = true;
            Shapes.Owner = this;
            Lines.Owner = this;
            Shapes.Changed += (s, e) => Invalidate();
            Lines.Changed += (s, e) => Invalidate();
            _render.Diagram = this;
            UpdateScrollSize();
        }

        public Elements Shapes { get; } = new Elements();
        public Elements Lines { get; } = new Elements();

        /// <summary>What the mouse is over: the element and where.</summary>
        public class MouseElements
        {
            public Element MouseStartElement { get; set; }
            public Element MouseMoveElement { get; set; }
            /// <summary>The selectable element (shape, line or port) the drag started on.</summary>
            public Element MouseStartSelectable { get; set; }
            /// <summary>The selectable element under the mouse now.</summary>
            public Element MouseMoveSelectable { get; set; }
            public Origin MouseStartOrigin { get; set; }
        }

        /// <summary>Zoom in percent (100 = actual size).</summary>
        public float Zoom
        {
            get { return _zoom; }
            set
            {
                if (value <= 0 || value == _zoom) return;
                _zoom = value;
                UpdateScrollSize();
                Invalidate();
                ZoomChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public Size DiagramSize
        {
            get { return _diagramSize; }
            set { _diagramSize = value; UpdateScrollSize(); Invalidate(); }
        }

        public event EventHandler ZoomChanged;
        public event EventHandler SelectedChanged;

        /// <summary>Grid drawn under the elements every GridSize units (none when empty).</summary>
        public Size GridSize { get; set; }
        public Color GridColor { get; set; } = Color.Silver;
        public SizeF PageLineSize { get; set; }
        /// <summary>Room kept around the elements when the diagram grows.</summary>
        public SizeF Spacing { get; set; } = new SizeF(40, 40);
        public Color WorkspaceColor { get; set; } = SystemColors.AppWorkspace;
        /// <summary>The element being dragged, if any.</summary>
        public Element DragElement { get; set; }

        protected virtual void OnSelectedChanged() { SelectedChanged?.Invoke(this, EventArgs.Empty); }

        public Runtime Runtime { get; set; } = new Runtime();

        public void SetRender(Render render) { _render = render ?? new Render(); _render.Diagram = this; Invalidate(); }

        private void UpdateScrollSize()
        {
            AutoScrollMinSize = new Size((int)(_diagramSize.Width * _zoom / 100f), (int)(_diagramSize.Height * _zoom / 100f));
        }

        /// <summary>Draws every visible line, then every visible shape, in diagram units.</summary>
        public void RenderElements(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Element line in Lines) if (line.Visible) line.Render(graphics, _render);
            foreach (Element shape in Shapes) if (shape.Visible) shape.Render(graphics, _render);
        }

        /// <summary>The diagram drawn at actual size on a bitmap, written in the format given.</summary>
        protected virtual void ExportToPicture(Stream stream, ImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(Math.Max(1, _diagramSize.Width), Math.Max(1, _diagramSize.Height)))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(BackColor);
                    RenderElements(g);
                }
                bitmap.Save(stream, format);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            GraphicsState state = e.Graphics.Save();
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            e.Graphics.ScaleTransform(_zoom / 100f, _zoom / 100f);
            if (GridSize.Width > 0 && GridSize.Height > 0)
                using (Brush dot = new SolidBrush(GridColor))
                    for (int x = 0; x < _diagramSize.Width; x += GridSize.Width)
                        for (int y = 0; y < _diagramSize.Height; y += GridSize.Height)
                            e.Graphics.FillRectangle(dot, x, y, 1, 1);
            _render.Zoom = _zoom;
            _render.RenderRectangle = RectangleF.Empty;
            _render.Render(e.Graphics);
            e.Graphics.Restore(state);
        }
    }
}

namespace Crainiate.ERM4.Flowcharting
{
    /// <summary>A diagram laid out as a flowchart; draws like any diagram.</summary>
    public class Flowchart : Diagram
    {
    }
}

namespace Crainiate.ERM4.Renderers
{
    internal static class NamespaceHolder { }
}
