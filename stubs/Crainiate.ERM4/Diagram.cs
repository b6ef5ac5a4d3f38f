// Stand-in for the Crainiate ERM4 diagramming control (not served by any registry): a WinForms
// scrollable control that holds the model's shapes and lines and really draws them with
// System.Drawing, at a zoom in percent. The element classes follow ERM4's: Element (key, colours,
// path), SolidElement (location, size, label; its outline and label in its own units, drawn from its
// location), Shape/ComplexShape, Port, Line/Connector between two Origins with Markers at their ends.
// The diagram takes an element dragged onto it and follows it with the mouse until it is dropped.
// A press takes the focus and selects the element under the mouse (the selected elements are drawn with
// their handles); dragging selected shapes moves them (copies follow the mouse, the release moves the
// shapes and routes their connectors again); a selected line's end handle dragged moves that end and,
// released on a shape the runtime lets it dock on, docks it there; a label is edited in place.
// Only the members the program calls; the diagram's own subclass in the modeler window adds its
// editing on the virtual members.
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
        /// <summary>The diagram this runtime serves.</summary>
        public Diagram Diagram { get; set; }
        /// <summary>Whether selected elements may be deleted.</summary>
        public bool Delete { get; set; } = true;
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
        /// <summary>The label's font, made from (and setting) FontName, FontSize and FontStyle.</summary>
        public Font Font
        {
            get { return new Font(FontName, FontSize, FontStyle); }
            set { if (value == null) return; FontName = value.Name; FontSize = value.Size; FontStyle = value.Style; LabelInvalid?.Invoke(this, EventArgs.Empty); }
        }
        public StringAlignment LineAlignment { get; set; } = StringAlignment.Center;
        /// <summary>The box the text is laid out in (empty: the element's own rectangle).</summary>
        public SizeF Size { get; set; }
        /// <summary>Where the box sits relative to the element's label location.</summary>
        public PointF Offset { get; set; }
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

    /// <summary>The formats a diagram is saved in (the upper-case names are the same formats).</summary>
    public enum SaveFormat { Png, Jpeg, Bmp, Svg, SvgXml, PNG = Png, JPG = Jpeg, BMP = Bmp, SVG = Svg }

    /// <summary>What can be selected on a diagram.</summary>
    public interface ISelectable
    {
        bool Selected { get; set; }
    }

    /// <summary>The render list: elements in drawing order.</summary>
    public class RenderList : List<Element>
    {
        /// <summary>The order Sort uses (none: the list's own order).</summary>
        public IComparer<Element> Comparer { get; set; }
        public new void Sort() { if (Comparer != null) base.Sort(Comparer); }
        /// <summary>The rectangle holding every element of the list.</summary>
        public RectangleF GetBounds()
        {
            RectangleF bounds = RectangleF.Empty;
            foreach (Element e in this) bounds = bounds.IsEmpty ? e.Rectangle : RectangleF.Union(bounds, e.Rectangle);
            return bounds;
        }
    }

    /// <summary>The design-time render pass: highlighted elements, a decoration outline (drawn dashed) and the selection.</summary>
    public class RenderDesign : Render, IRenderDesign
    {
        public RenderList Highlights { get; set; } = new RenderList();
        public GraphicsPath DecorationPath { get; set; }
        /// <summary>The rubber-band selection rectangle being dragged (empty when none).</summary>
        public Rectangle SelectionRectangle { get; set; }

        protected override void OnPostRender(Graphics graphics)
        {
            using (Pen pen = new Pen(Color.SteelBlue, 2f) { DashStyle = DashStyle.Dash })
            {
                foreach (Element e in Highlights) graphics.DrawRectangle(pen, e.Rectangle.X, e.Rectangle.Y, e.Rectangle.Width, e.Rectangle.Height);
                if (DecorationPath != null) graphics.DrawPath(pen, DecorationPath);
            }
        }
    }

    /// <summary>The elements of a layer in drawing order (the diagram's shapes and lines).</summary>
    public class LayerElements
    {
        private readonly Diagram _diagram;
        internal LayerElements(Diagram diagram) { _diagram = diagram; }
        public int Count { get { return _diagram == null ? 0 : _diagram.Shapes.Count + _diagram.Lines.Count; } }
        /// <summary>Puts an element at a place in the drawing order (higher is drawn later).</summary>
        public void SetOrder(Element element, int index) { element.ZOrder = index; _diagram?.Invalidate(); }
    }

    /// <summary>The diagram's layers; elements are added to the current one.</summary>
    public class Layers : List<Layer>
    {
        public Layer CurrentLayer { get; set; }
    }

    /// <summary>The drawing layer an element sits on: whether and how its shadows are drawn.</summary>
    [Serializable]
    public class Layer
    {
        public Layer() { }
        internal Layer(Diagram diagram) { Elements = new LayerElements(diagram); }
        public LayerElements Elements { get; private set; } = new LayerElements(null);
        public bool DrawShadows { get; set; } = true;
        public Color ShadowColor { get; set; } = Color.FromArgb(60, Color.Black);
        public PointF ShadowOffset { get; set; } = new PointF(3, 3);
        public bool Visible { get; set; } = true;
    }

    /// <summary>Handles of an element.</summary>
    public class Handles : List<Handle> { }

    /// <summary>Space kept free around the diagram's drawing.</summary>
    public class Margin
    {
        public Margin(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    /// <summary>Settings shared by all diagrams of the process.</summary>
    public class Component
    {
        private static readonly Component _instance = new Component();
        public static Component Instance { get { return _instance; } }
        /// <summary>Outline of a sizing handle: a 6x6 square from 0,0 (the program moves it back by half its size to centre it).</summary>
        public GraphicsPath DefaultHandlePath { get; } = CreateHandlePath();
        public Pen HighlightPen { get; } = new Pen(Color.Red, 2f);
        /// <summary>Whether exports are clipped to the drawing.</summary>
        public bool ClipExport { get; set; } = true;
        private static GraphicsPath CreateHandlePath() { GraphicsPath p = new GraphicsPath(); p.AddRectangle(new RectangleF(0, 0, 6, 6)); return p; }
    }

    /// <summary>A picture shown inside a shape.</summary>
    public class Image
    {
        public Image(System.Drawing.Image bitmap) { Bitmap = bitmap; }
        /// <summary>Offset of the picture inside the shape.</summary>
        public PointF Location { get; set; }
        public System.Drawing.Image Bitmap { get; set; }
    }

    /// <summary>Anything placed on a diagram.</summary>
    [Serializable]
    public abstract class Element : ISerializable, ICloneable, IDisposable, ISelectable
    {
        private bool _visible = true;

        protected Element() { }
        protected Element(SerializationInfo info, StreamingContext context) { }
        /// <summary>Copy constructor: the prototype's key, look and layer.</summary>
        protected Element(Element prototype)
        {
            Key = prototype.Key; Tag = prototype.Tag; _visible = prototype._visible; BorderColor = prototype.BorderColor;
            BorderWidth = prototype.BorderWidth; BorderStyle = prototype.BorderStyle; DrawShadow = prototype.DrawShadow;
            Tooltip = prototype.Tooltip; Opacity = prototype.Opacity; Layer = prototype.Layer; AllowMove = prototype.AllowMove;
        }
        /// <summary>The copy of the element being moved or sized while a mouse action runs (null otherwise).</summary>
        public Element UpdateElement { get; set; }
        /// <summary>Replaces the element's handles.</summary>
        protected void SetHandles(Handles handles) { Handles.Clear(); if (handles != null) Handles.AddRange(handles); }
        /// <summary>The render pass of the diagram holding the element (null when not on a diagram).</summary>
        protected IRender RenderFromContainer() { Diagram diagram = Container as Diagram; return diagram == null ? null : diagram.Render; }

        public string Key { get; set; }
        public object Tag { get; set; }
        public virtual bool Visible { get { return _visible; } set { _visible = value; OnElementInvalid(); } }
        public virtual Color BorderColor { get; set; } = Color.Black;
        public float BorderWidth { get; set; } = 1f;
        public DashStyle BorderStyle { get; set; } = DashStyle.Solid;
        private bool _selected;
        public bool Selected { get { return _selected; } set { if (_selected == value) return; _selected = value; OnSelectedChanged(); } }
        /// <summary>Called when Selected changes.</summary>
        protected virtual void OnSelectedChanged() { OnElementInvalid(); }
        /// <summary>Makes the element's sizing/moving handles (drawn when selected).</summary>
        protected virtual void CreateHandles() { }
        /// <summary>The element's handles, made by CreateHandles.</summary>
        public List<Handle> Handles { get; } = new List<Handle>();
        /// <summary>
        /// The handle under a point in diagram units (the handles' paths are in the element's own units, from
        /// the corner of its rectangle); elsewhere the element's body (dragging it moves the element).
        /// </summary>
        public virtual Handle Handle(PointF location)
        {
            PointF local = new PointF(location.X - Rectangle.X, location.Y - Rectangle.Y);
            foreach (Handle handle in Handles) if (handle.Path != null && handle.Path.IsVisible(local)) return handle;
            return new Handle(null, HandleType.Shape);
        }

        /// <summary>Draws the selected element's handles, made anew by CreateHandles, over it (on graphics in diagram units).</summary>
        protected internal virtual void RenderSelection(Graphics graphics, IRender render)
        {
            CreateHandles();
            GraphicsState state = graphics.Save();
            graphics.TranslateTransform(Rectangle.X, Rectangle.Y);
            using (Brush fill = new SolidBrush(Color.White))
            using (Pen pen = new Pen(Color.SteelBlue, 1f))
                foreach (Handle handle in Handles)
                    if (handle.Path != null) { graphics.FillPath(fill, handle.Path); graphics.DrawPath(pen, handle.Path); }
            graphics.Restore(state);
        }
        public bool AllowMove { get; set; } = true;
        /// <summary>When set, changes of the element raise no events.</summary>
        public bool SuspendEvents { get; set; }
        public Cursor Cursor { get; set; } = Cursors.Default;
        public bool DrawShadow { get; set; }
        public bool DrawSelected { get; set; } = true;
        /// <summary>When set, the element's outline is drawn with this pen.</summary>
        public Pen CustomPen { get; set; }
        /// <summary>Asks the diagram to redraw the element.</summary>
        public void Invalidate() { OnElementInvalid(); }
        public Layer Layer { get; set; } = new Layer();
        public string Tooltip { get; set; }
        /// <summary>Drawing order: higher is drawn later (on top).</summary>
        public int ZOrder { get; set; }
        /// <summary>0 (transparent) to 255 (opaque).</summary>
        public int Opacity { get; set; } = 255;
        private IContainer _container;

        public virtual IContainer Container { get { return _container; } }
        protected internal void SetContainer(IContainer container) { _container = container; }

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

        /// <summary>Draws the element on graphics already scaled to diagram units (a solid element's origin at its location).</summary>
        protected internal virtual void Render(Graphics graphics, IRender render) { }

        /// <summary>
        /// Draws the element where it sits: an element draws in its own units (its outline, label and marks
        /// from 0,0), so the origin is moved to its location first (a line's: the corner of its rectangle).
        /// </summary>
        internal void RenderAt(Graphics graphics, IRender render)
        {
            SolidElement solid = this as SolidElement;
            PointF origin = solid != null ? solid.Location : Rectangle.Location;
            GraphicsState state = graphics.Save();
            graphics.TranslateTransform(origin.X, origin.Y);
            Render(graphics, render);
            graphics.Restore(state);
        }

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
        protected SolidElement(SolidElement prototype) : base(prototype)
        {
            _location = prototype._location; _size = prototype._size; BackColor = prototype.BackColor; GradientColor = prototype.GradientColor;
            DrawGradient = prototype.DrawGradient; DrawBackground = prototype.DrawBackground; DrawBorder = prototype.DrawBorder; Clip = prototype.Clip;
            AllowScale = prototype.AllowScale; KeepAspect = prototype.KeepAspect; GradientMode = prototype.GradientMode; Image = prototype.Image;
            Label = prototype.Label == null ? null : new TextLabel(prototype.Label); MinimumSize = prototype.MinimumSize; MaximumSize = prototype.MaximumSize;
            AllowRotate = prototype.AllowRotate;
        }
        public bool AllowRotate { get; set; }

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
        /// <summary>The area inside the outline that holds the label and image.</summary>
        public virtual RectangleF InternalRectangle { get { return Rectangle; } }
        public virtual SizeF MinimumSize { get; set; } = new SizeF(8, 8);
        private SizeF _maximumSize = new SizeF(10000, 10000);
        /// <summary>An empty size (the gateways' and data objects' elements give one) sets no limit: the default stays.</summary>
        public virtual SizeF MaximumSize { get { return _maximumSize; } set { _maximumSize = value.IsEmpty ? new SizeF(10000, 10000) : value; } }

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
                // An empty MaximumSize (a shape's override may give one) sets no limit.
                SizeF maximum = MaximumSize.IsEmpty ? value : MaximumSize;
                _size = new SizeF(Math.Max(MinimumSize.Width, Math.Min(maximum.Width, value.Width)), Math.Max(MinimumSize.Height, Math.Min(maximum.Height, value.Height)));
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

        public event SizeChangedEventHandler SizeChanged;

        internal GraphicsPath _customPath;

        /// <summary>Gives the element its own outline (in its own units, from 0,0); GetPath returns it from then on.</summary>
        public virtual void SetPath(GraphicsPath path) { _customPath = path; OnElementInvalid(); }
        /// <summary>The outline in the element's own units (its rectangle at 0,0 unless SetPath gave another).</summary>
        public override GraphicsPath GetPath()
        {
            if (_customPath != null) return (GraphicsPath)_customPath.Clone();
            GraphicsPath p = new GraphicsPath();
            p.AddRectangle(new RectangleF(PointF.Empty, _size));
            return p;
        }

        /// <summary>The rectangle the element is drawn in, after its transform (here: its rectangle).</summary>
        public RectangleF TransformRectangle { get { return Rectangle; } }

        /// <summary>Handles at the corners of the element's rectangle and, unless it keeps its aspect, at the middle of its sides.</summary>
        protected override void CreateHandles()
        {
            SetHandles(new Handles());
            float w = _size.Width, h = _size.Height;
            AddHandle(0, 0, HandleType.TopLeft); AddHandle(w, 0, HandleType.TopRight);
            AddHandle(0, h, HandleType.BottomLeft); AddHandle(w, h, HandleType.BottomRight);
            if (KeepAspect) return;
            AddHandle(w / 2, 0, HandleType.Top); AddHandle(w / 2, h, HandleType.Bottom);
            AddHandle(0, h / 2, HandleType.Left); AddHandle(w, h / 2, HandleType.Right);
        }

        /// <summary>Adds a handle of the default outline centred on a point of the element's own units.</summary>
        private void AddHandle(float x, float y, HandleType type)
        {
            GraphicsPath path = (GraphicsPath)Component.Instance.DefaultHandlePath.Clone();
            using (Matrix m = new Matrix()) { m.Translate(x - 3, y - 3); path.Transform(m); }
            Handles.Add(new Handle(path, type));
        }

        /// <summary>Draws the element's action marks (design-time pass) over the element.</summary>
        protected virtual void RenderAction(Graphics graphics, IRender render, IRenderDesign renderDesign) { }

        protected virtual void OnSizeChanged(RectangleF rect) { SizeChanged?.Invoke(this, new SizeChangedEventArgs(rect)); }

        public virtual SizeF GetLabelSize() { return _size; }
        /// <summary>Where the label's box starts, in the element's own units.</summary>
        public virtual PointF GetLabelLocation() { return PointF.Empty; }

        /// <summary>Moves and sizes the element by the factors given (resizing a group scales its members).</summary>
        public virtual void Scale(float x, float y, float dx, float dy, bool maintainAspect)
        {
            if (maintainAspect) { float s = Math.Min(x, y); x = y = s; }
            Location = new PointF(_location.X * x + dx, _location.Y * y + dy);
            Size = new SizeF(_size.Width * x, _size.Height * y);
        }

        /// <summary>Draws the element in its own units (RenderAt puts the origin at its location).</summary>
        protected internal override void Render(Graphics graphics, IRender render)
        {
            RectangleF r = new RectangleF(PointF.Empty, _size);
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
        public Shape(Shape prototype) : base(prototype) { StencilStyle = prototype.StencilStyle; }

        public ShapeStyle StencilStyle { get; set; }
        public Ports Ports { get; } = new Ports();

        public override GraphicsPath GetPath()
        {
            if (_customPath != null) return base.GetPath();
            RectangleF r = new RectangleF(PointF.Empty, Size);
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
            foreach (Port port in Ports)
                if (port.Visible)
                {
                    GraphicsState state = graphics.Save();
                    graphics.TranslateTransform(port.X - X, port.Y - Y);
                    port.Render(graphics, render);
                    graphics.Restore(state);
                }
        }
    }

    /// <summary>A shape made of other shapes, drawn after it.</summary>
    [Serializable]
    public class ComplexShape : Shape
    {
        public ComplexShape() { }
        protected ComplexShape(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public ComplexShape(ComplexShape prototype) : base(prototype) { }

        public Elements Children { get; } = new Elements();

        protected internal override void Render(Graphics graphics, IRender render)
        {
            base.Render(graphics, render);
            foreach (Element child in Children.Values) if (child.Visible) child.Render(graphics, render);
        }
    }

    public enum PortOrientation { North, East, South, West, Top = North, Right = East, Bottom = South, Left = West, Up = North }

    /// <summary>A docking point on a shape's side, at a percentage along it.</summary>
    [Serializable]
    public class Port : Element
    {
        public Port() { }
        public Port(Shape parent) { Parent = parent; }
        public Port(PortOrientation orientation, float percent) { Orientation = orientation; Percent = percent; }
        protected Port(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public Port(float percent) { Percent = percent; }
        public Port(PortOrientation orientation) { Orientation = orientation; }
        public Port(Port prototype) : base(prototype)
        {
            Orientation = prototype.Orientation; Style = prototype.Style; Alignment = prototype.Alignment;
            Percent = prototype.Percent; Width = prototype.Width; Height = prototype.Height;
        }

        /// <summary>The shape (or line) the port belongs to.</summary>
        public Element Parent { get; set; }
        public PortOrientation Orientation { get; set; }
        public PortStyle Style { get; set; }
        public PortAlignment Alignment { get; set; }
        public float X { get { return Location.X; } }
        public float Y { get { return Location.Y; } }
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

        /// <summary>Draws the port highlighted (while a line is docked on it).</summary>
        protected virtual void RenderHighlight(Graphics graphics, IRender render, IRenderDesign renderDesign) { }

        /// <summary>Draws the port's box centred on its origin (its location).</summary>
        protected internal override void Render(Graphics graphics, IRender render)
        {
            using (Pen pen = new Pen(BorderColor)) graphics.DrawRectangle(pen, -Width / 2, -Height / 2, Width, Height);
        }
    }

    /// <summary>A shape's ports, in order and by key.</summary>
    public class Ports : List<Port>
    {
        public void Add(string key, Port port) { port.Key = key; Add(port); }
        public Port this[string key] { get { return Find(p => p.Key == key); } }
        public bool Contains(string key) { return Exists(p => p.Key == key); }
        public List<Port> Values { get { return this; } }
    }

    public enum PortStyle { Default, Simple, Decorator }

    /// <summary>Where along its side a port sits.</summary>
    public enum PortAlignment { Half, Start, End }

    /// <summary>What dragging a handle does.</summary>
    public enum HandleType { Shape, Cutout, Magenta, Rotate, TopLeft, Top, TopRight, Left, BottomLeft, Bottom, BottomRight, Right, ConnectorPoint, ConnectorPointEnd }

    /// <summary>A handle of a selected element: its outline in diagram units and what dragging it does.</summary>
    public class Handle
    {
        public Handle(GraphicsPath path, HandleType type) : this(path, type, false) { }
        public Handle(GraphicsPath path, HandleType type, bool canDock) { Path = path; Type = type; CanDock = canDock; }
        public GraphicsPath Path { get; set; }
        public HandleType Type { get; set; }
        public bool CanDock { get; set; }
    }

    /// <summary>A line end's decoration (the arrow head of a flow).</summary>
    [Serializable]
    public abstract class MarkerBase
    {
        /// <summary>Whether the marker is centred on the line end (rather than ending at it).</summary>
        public bool Centered { get; set; }
        public bool DrawBackground { get; set; }
        public float Width { get; set; } = 8f;
        public float Height { get; set; } = 10f;
    }

    [Serializable]
    public class Marker : MarkerBase, ISerializable, ICloneable
    {
        public Marker() { }
        public Marker(Marker prototype) { BorderColor = prototype.BorderColor; BackColor = prototype.BackColor; Style = prototype.Style; Centered = prototype.Centered; DrawBackground = prototype.DrawBackground; Path = prototype.Path; }
        /// <summary>Custom outline of the marker.</summary>
        public GraphicsPath Path { get; private set; }
        protected void SetPath(GraphicsPath path) { Path = path; }
        public Color BorderColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.Black;
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) { info.AddValue("Style", Style); }
        public virtual object Clone() { return MemberwiseClone(); }
        public MarkerStyle Style { get; set; }
        public virtual void Render(Graphics graphics, PointF tip, PointF from, Color color, float width) { }
    }

    public enum MarkerStyle { Arrow, Ellipse, Diamond, Custom, Circle }

    /// <summary>An arrow head, filled or open.</summary>
    [Serializable]
    public class Arrow : Marker
    {
        public Arrow() : this(true) { }
        public Arrow(bool drawBackground) { DrawBackground = drawBackground; }
        protected Arrow(SerializationInfo info, StreamingContext context) { }
        public Arrow(Arrow prototype) : base(prototype) { Inset = prototype.Inset; Width = prototype.Width; Height = prototype.Height; }

        public float Inset { get; set; }

        /// <summary>Builds the marker's outline for the given size and inset.</summary>
        protected virtual void DrawPath(float width, float height, float inset) { Width = width; Height = height; Inset = inset; }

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
        public Line(Line prototype) : base(prototype)
        {
            Start = new Origin(prototype.Start.Location); End = new Origin(prototype.End.Location);
            Points = (ArrayList)prototype.Points.Clone(); Label = prototype.Label == null ? null : new TextLabel(prototype.Label);
        }
        /// <summary>Sets the line's route points; its outline then follows them (SetPath with the route's own outline).</summary>
        protected void SetPoints(ArrayList points)
        {
            Points = points ?? new ArrayList();
            _settingRoute = true;
            try { SetPath(GetPath()); } finally { _settingRoute = false; }
            OnElementInvalid();
        }
        private bool _settingRoute;

        public Origin Start { get; set; }
        public Origin End { get; set; }
        public ArrayList Points { get; set; } = new ArrayList();
        public virtual TextLabel Label { get; set; }
        /// <summary>Ports on the line other lines can dock to, by key.</summary>
        public Ports Ports { get; } = new Ports();

        /// <summary>Called when an origin moved or its docked element changed.</summary>
        protected virtual void OnOriginInvalid(object sender) { OnElementInvalid(); }
        /// <summary>Tidies the points after a change (drops repeated points).</summary>
        public virtual void RefinePoints() { }
        /// <summary>Sets the line's points from a path (its first and last point are the ends).</summary>
        public virtual void SetPath(GraphicsPath path)
        {
            if (_settingRoute) return;
            Points = new ArrayList();
            PointF[] pts = path.PathPoints;
            for (int i = 1; i < pts.Length - 1; i++) Points.Add(pts[i]);
            OnElementInvalid();
        }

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

        /// <summary>The line's outline in its own units, from the corner of its rectangle (as its handles and marks).</summary>
        public override GraphicsPath GetPath()
        {
            GraphicsPath path = new GraphicsPath();
            path.AddLines(LocalPoints());
            return path;
        }

        private PointF[] LocalPoints()
        {
            RectangleF r = Rectangle;
            return Array.ConvertAll(PathPoints, p => new PointF(p.X - r.X, p.Y - r.Y));
        }

        protected internal override void Render(Graphics graphics, IRender render)
        {
            PointF[] pts = LocalPoints();
            if (pts.Length < 2) return;
            // A line the program gives its own pen (a message flow's dashes, an association's dots) is drawn with it.
            if (CustomPen != null) graphics.DrawLines(CustomPen, pts);
            else using (Pen pen = new Pen(BorderColor, BorderWidth) { DashStyle = BorderStyle }) graphics.DrawLines(pen, pts);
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
        public Connector(Connector prototype) : base(prototype) { Jump = prototype.Jump; Rounded = prototype.Rounded; SmoothingMode = prototype.SmoothingMode; }
        /// <summary>Draw a hop where the connector crosses another / round its corners / smoothing of its drawing.</summary>
        public bool Jump { get; set; }
        public bool Rounded { get; set; }
        public SmoothingMode SmoothingMode { get; set; } = SmoothingMode.AntiAlias;

        protected virtual void CalculateRoute() { }
        /// <summary>Routes the connector again and redraws it.</summary>
        public void Route() { CalculateRoute(); OnElementInvalid(); }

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
        public bool Contains(string key) { return ContainsKey(key); }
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

        IEnumerator<Element> IEnumerable<Element>.GetEnumerator() { return _list.GetEnumerator(); }
        /// <summary>Enumerates key/element pairs (DictionaryEntry), as the real keyed collection does; Values lists the elements.</summary>
        public IEnumerator GetEnumerator() { foreach (Element e in _list) yield return new DictionaryEntry(e.Key, e); }
    }

    /// <summary>The render pass: draws a diagram's lines then shapes at its zoom, then OnPostRender.</summary>
    public class Render : RenderBase
    {
    }

    /// <summary>What Render does (ERM4 names the pass and its method alike, so the method sits here).</summary>
    public abstract class RenderBase : IRender
    {
        private readonly RenderList _renderList = new RenderList();

        public float Zoom { get; set; } = 100f;
        public bool Greyscale { get; set; }
        public float ZoomFactor { get { return Zoom / 100f; } }
        /// <summary>Whether the selection handles are drawn.</summary>
        public bool DrawSelections { get; set; } = true;
        public float ScaleFactor { get; set; } = 1f;
        public Diagram Diagram { get; set; }
        public RectangleF RenderRectangle { get; set; }

        /// <summary>Collects the visible elements that meet the rectangle, lines first.</summary>
        public virtual void CreateRenderList(RectangleF rect, bool sort)
        {
            _renderList.Clear();
            if (Diagram == null) return;
            foreach (Element e in Diagram.Lines.Values) if (e.Visible && (rect.IsEmpty || e.Rectangle.IntersectsWith(rect) || e.Rectangle.Width == 0 || e.Rectangle.Height == 0)) _renderList.Add(e);
            List<Element> shapes = new List<Element>();
            foreach (Element e in Diagram.Shapes.Values) if (e.Visible && (rect.IsEmpty || e.Rectangle.IntersectsWith(rect))) shapes.Add(e);
            if (sort) shapes.Sort((a, b) => a.ZOrder.CompareTo(b.ZOrder));
            _renderList.AddRange(shapes);
        }

        public IList<Element> RenderList { get { return _renderList; } }

        /// <summary>The render list itself (callers sort it to set the drawing order).</summary>
        public List<Element> Elements { get { return _renderList; } }

        public virtual void Render(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            CreateRenderList(RenderRectangle, true);
            foreach (Element e in _renderList) e.RenderAt(graphics, this);
            if (DrawSelections) foreach (Element e in _renderList) if (e.Selected && e.DrawSelected) e.RenderSelection(graphics, this);
            OnPostRender(graphics);
        }

        protected virtual void OnPostRender(Graphics graphics) { }
    }

    /// <summary>The diagram control: shapes and lines drawn at Zoom percent, scrolled over DiagramSize.</summary>
    public class Diagram : ContainerControl, IContainer
    {
        private float _zoom = 100f;
        private Size _diagramSize = new Size(1000, 1000);
        private Render _render = new Render();

        public Diagram()
        {
            AutoScroll = true;
            // Elements dragged from the stencil are dropped on the diagram.
            AllowDrop = true;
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
        /// <summary>The shapes, then the lines.</summary>
        /// <summary>The selected shapes and lines.</summary>
        public Elements SelectedElements() { Elements selected = new Elements(); foreach (Element e in Elements) if (e.Selected) selected.Add(e.Key ?? Guid.NewGuid().ToString(), e); return selected; }
        /// <summary>The printed page area in diagram units.</summary>
        public Rectangle PageRectangle { get { return new Rectangle(Point.Empty, DiagramSize); } }
        public new Margin Margin { get; set; } = new Margin(0, 0, 0, 0);
        public List<Element> Elements { get { List<Element> all = new List<Element>(Shapes.Values); all.AddRange(Lines.Values); return all; } }
        /// <summary>Scrolls the diagram so the element is in view (an element in view already stays where it is).</summary>
        public void ScrollToElement(Element element)
        {
            if (element == null) return;
            RectangleF r = element.Rectangle;
            if (ClientRectangle.Contains(new Rectangle(DiagramToPoint(r.Location), Size.Round(new SizeF(r.Width * _zoom / 100f, r.Height * _zoom / 100f))))) return;
            AutoScrollPosition = new Point((int)(r.X * _zoom / 100f), (int)(r.Y * _zoom / 100f));
        }
        /// <summary>Removes the shape or line from the diagram, which is then told of it.</summary>
        public virtual void RemoveElement(Element element)
        {
            if (element == null) return;
            if (element is Line) Lines.Remove(element.Key); else Shapes.Remove(element.Key);
            OnElementRemoved(element);
        }
        /// <summary>Whether the grid is drawn / shapes snap to it (drawing and snapping not modelled).</summary>
        public bool DrawGrid { get; set; } = true;
        public bool AlignGrid { get; set; }
        private TextLabel _editedLabel;
        private PointF _mouseDownPoint;
        /// <summary>The end of a selected line being dragged by its handle, else null.</summary>
        private Origin _draggedOrigin;
        /// <summary>
        /// Starts editing the label in place: the runtime's label editor is put first among the child controls,
        /// over the label's box (zoomed and scrolled) in the label's font, and takes the keyboard.
        /// </summary>
        public virtual ILabelEdit StartEdit(TextLabel label)
        {
            StopEdit();
            ILabelEdit edit = Runtime.CreateLabelEdit();
            edit.Text = label.Text;
            Control control = edit as Control;
            if (control != null)
            {
                _editedLabel = label;
                control.Bounds = LabelBounds(label);
                control.Font = new Font(label.FontName, label.FontSize * _zoom / 100f, label.FontStyle);
                Controls.Add(control);
                Controls.SetChildIndex(control, 0);
                control.Focus();
            }
            return edit;
        }
        /// <summary>
        /// Ends label editing: the editor is removed and the edited text goes back to the label (after the
        /// removal, so what the new text sets off finds no editor left to stop).
        /// </summary>
        public virtual void StopEdit()
        {
            ILabelEdit edit = Controls.Count > 0 ? Controls[0] as ILabelEdit : null;
            TextLabel label = _editedLabel;
            _editedLabel = null;
            if (edit != null)
            {
                Control control = (Control)edit;
                Controls.Remove(control);
                if (label != null) label.Text = edit.Text;
                control.Dispose();
            }
        }
        /// <summary>Where a label sits on screen: the label box of the shape holding it, at the zoom and scroll position.</summary>
        private Rectangle LabelBounds(TextLabel label)
        {
            foreach (Element element in Shapes.Values)
            {
                SolidElement solid = element as SolidElement;
                if (solid == null || solid.Label != label) continue;
                PointF offset = solid.GetLabelLocation();
                SizeF size = solid.GetLabelSize();
                return new Rectangle(DiagramToPoint(new PointF(solid.X + offset.X, solid.Y + offset.Y)), new Size((int)(size.Width * _zoom / 100f), (int)(size.Height * _zoom / 100f)));
            }
            return Rectangle.Empty;
        }

        /// <summary>The current render pass and its list of elements to draw.</summary>
        public Render Render { get { return _render; } }
        public RenderList RenderList { get { return (RenderList)_render.Elements; } }
        /// <summary>The design-time pass (highlights, decoration) drawn over the diagram.</summary>
        public RenderDesign RenderDesign { get; } = new RenderDesign();
        private Layers _layers;
        public Layers Layers
        {
            get
            {
                if (_layers == null) { _layers = new Layers(); Layer layer = new Layer(this); _layers.Add(layer); _layers.CurrentLayer = layer; }
                return _layers;
            }
        }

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
        /// <summary>
        /// The element being dragged onto the diagram, if any: the element the drag brings, followed by the
        /// mouse (a shape is centred on it in diagram units; a line's middle is put on it in control pixels,
        /// where the drop reads its ends) and drawn there until the drop or until the drag leaves.
        /// </summary>
        public Element DragElement { get; set; }

        protected virtual void OnSelectedChanged() { SelectedChanged?.Invoke(this, EventArgs.Empty); }

        protected virtual void OnElementRemoved(Element element) { Invalidate(); }
        protected virtual void OnElementEnter(Element element) { }
        protected virtual void OnElementInvalid(Element element) { Invalidate(); }
        protected virtual void OnElementMouseDown(Element element, MouseEventArgs e) { }
        protected virtual void OnElementMouseUp(Element element, MouseEventArgs e) { }
        protected virtual void OnDiagramMouseDown(MouseEventArgs e) { }
        protected virtual void OnDiagramMouseUp(MouseEventArgs e) { }
        protected virtual void OnElementDoubleClick(Element element) { }

        private int _suspendCount;

        /// <summary>Stops redrawing until Resume (calls nest).</summary>
        public void Suspend() { _suspendCount++; }
        /// <summary>Ends one Suspend; the last one redraws.</summary>
        public void Resume() { if (_suspendCount > 0) _suspendCount--; if (_suspendCount == 0) Invalidate(); }
        public bool Suspended { get { return _suspendCount > 0; } }
        /// <summary>When set, element changes raise no diagram events.</summary>
        public bool SuspendEvents { get; set; }

        /// <summary>What the mouse started on and is over now.</summary>
        public MouseElements CurrentMouseElements { get; private set; } = new MouseElements();
        protected void SetMouseElements(MouseElements mouseElements) { CurrentMouseElements = mouseElements ?? new MouseElements(); }

        /// <summary>A control point (pixels) in diagram units, at the zoom and scroll position.</summary>
        public PointF PointToDiagram(int x, int y) { return new PointF((x - AutoScrollPosition.X) * 100f / _zoom, (y - AutoScrollPosition.Y) * 100f / _zoom); }
        public PointF PointToDiagram(Point point) { return PointToDiagram(point.X, point.Y); }
        public PointF PointToDiagram(MouseEventArgs e) { return PointToDiagram(e.X, e.Y); }
        /// <summary>A diagram point in control pixels.</summary>
        public Point DiagramToPoint(PointF point) { return new Point((int)(point.X * _zoom / 100f) + AutoScrollPosition.X, (int)(point.Y * _zoom / 100f) + AutoScrollPosition.Y); }

        /// <summary>The element under a control point (pixels), or null.</summary>
        public Element ElementFromPoint(int x, int y) { return ElementAt(PointToDiagram(x, y)); }
        public Element ElementFromPoint(Point point) { return ElementFromPoint(point.X, point.Y); }
        public Element ElementFromPoint(MouseEventArgs e) { return ElementFromPoint(e.X, e.Y); }
        /// <summary>The element under a point in diagram units, or null.</summary>
        public Element ElementFromDiagram(int x, int y) { return ElementAt(new PointF(x, y)); }

        /// <summary>Selects (or clears the selection of) every shape and line.</summary>
        public void SelectElements(bool selected)
        {
            foreach (Element e in Shapes.Values) e.Selected = selected;
            foreach (Element e in Lines.Values) e.Selected = selected;
            OnSelectedChanged();
            Invalidate();
        }

        /// <summary>Writes the diagram as a picture (or SVG) to a stream.</summary>
        public void Save(Stream stream, SaveFormat format)
        {
            switch (format)
            {
                case SaveFormat.Svg: ExportToSvg(stream); break;
                // Its one caller (the picture Copy puts on the clipboard) reads it back as a Bitmap.
                case SaveFormat.SvgXml: ExportToPicture(stream, ImageFormat.Png); break;
                case SaveFormat.Jpeg: ExportToPicture(stream, ImageFormat.Jpeg); break;
                case SaveFormat.Bmp: ExportToPicture(stream, ImageFormat.Bmp); break;
                default: ExportToPicture(stream, ImageFormat.Png); break;
            }
        }

        /// <summary>Writes the diagram as a picture (or SVG) to a file.</summary>
        public void Save(string path, SaveFormat format)
        {
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write)) Save(stream, format);
        }

        /// <summary>Removes every shape and line.</summary>
        public virtual void Clear() { Lines.Clear(); Shapes.Clear(); }

        /// <summary>Runs an edit command by name (the modeler's diagram adds its own).</summary>
        public virtual void DoCommand(string command) { }

        /// <summary>Collects the elements the next render pass draws.</summary>
        public virtual void CreateRenderList(RectangleF rect, bool sort) { _render.CreateRenderList(rect, sort); }

        /// <summary>The diagram written as SVG.</summary>
        protected virtual void ExportToSvg(Stream stream) { }

        /// <summary>The element under a point in diagram units: shapes on top first, then lines.</summary>
        private Element ElementAt(PointF location)
        {
            for (int i = Shapes.Count - 1; i >= 0; i--) if (Shapes[i].Visible && Shapes[i].Contains(location)) return Shapes[i];
            for (int i = Lines.Count - 1; i >= 0; i--) if (Lines[i].Visible && Lines[i].Contains(location)) return Lines[i];
            return null;
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            DragElement = null;
            foreach (string format in drgevent.Data.GetFormats())
                if ((DragElement = drgevent.Data.GetData(format) as Element) != null) break;
            drgevent.Effect = DragElement == null ? DragDropEffects.None : DragDropEffects.Copy;
            base.OnDragEnter(drgevent);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            drgevent.Effect = DragElement == null ? DragDropEffects.None : DragDropEffects.Copy;
            if (DragElement == null) return;
            Point point = PointToClient(new Point(drgevent.X, drgevent.Y));
            SolidElement solid = DragElement as SolidElement;
            Line line = DragElement as Line;
            if (solid != null)
            {
                PointF centre = PointToDiagram(point);
                solid.Location = new PointF(centre.X - solid.Width / 2, centre.Y - solid.Height / 2);
            }
            else if (line != null)
            {
                PointF start = line.Start.Location, end = line.End.Location;
                float dx = point.X - (start.X + end.X) / 2, dy = point.Y - (start.Y + end.Y) / 2;
                line.Start.Location = new PointF(start.X + dx, start.Y + dy);
                line.End.Location = new PointF(end.X + dx, end.Y + dy);
                for (int i = 0; i < line.Points.Count; i++) { PointF p = (PointF)line.Points[i]; line.Points[i] = new PointF(p.X + dx, p.Y + dy); }
            }
            Invalidate();
        }

        protected override void OnDragLeave(EventArgs e)
        {
            DragElement = null;
            Invalidate();
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            DragElement = null;
            Invalidate();
        }

        /// <summary>
        /// A press ends a label edit, makes the diagram the window's active control (the control left is told
        /// it was left) with the keyboard focus, and selects the element under the mouse (alone, or with Ctrl
        /// besides the others; on the diagram itself it clears the selection); a selected element pressed keeps
        /// the selection, so dragging it moves every selected shape.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            StopEdit();
            Select();
            Focus();
            _mouseDownPoint = PointToDiagram(e.Location);
            Element element = ElementAt(_mouseDownPoint);
            _draggedOrigin = null;
            foreach (Element selected in Lines.Values)
            {
                Connector line = selected as Connector;
                int index = line == null || !line.Selected ? -1 : line.Handles.IndexOf(line.Handle(_mouseDownPoint));
                if (index < 0 || !line.Handles[index].CanDock || (index != 0 && index != line.Handles.Count - 1)) continue;
                _draggedOrigin = index == 0 ? line.Start : line.End;
                element = line;
                break;
            }
            CurrentMouseElements = new MouseElements { MouseStartElement = element, MouseMoveElement = element, MouseStartSelectable = element, MouseMoveSelectable = element, MouseStartOrigin = _draggedOrigin };
            if (element == null || !element.Selected)
            {
                if (element == null || (ModifierKeys & Keys.Control) == 0) foreach (Element selected in Elements) selected.Selected = false;
                if (element != null) element.Selected = true;
                OnSelectedChanged();
            }
            if (element != null) OnElementMouseDown(element, e); else OnDiagramMouseDown(e);
        }

        /// <summary>
        /// Follows the element under the mouse (an element the mouse moves onto is entered); while a selected shape is dragged, each selected shape that
        /// may move has a copy (its UpdateElement) moved with the mouse and drawn there.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            PointF point = PointToDiagram(e.Location);
            Element previous = CurrentMouseElements.MouseMoveElement, over = ElementAt(point);
            CurrentMouseElements.MouseMoveElement = CurrentMouseElements.MouseMoveSelectable = over;
            if (over != null && over != previous) OnElementEnter(over);
            Element start = CurrentMouseElements.MouseStartElement;
            if (_draggedOrigin != null && e.Button == MouseButtons.Left)
            {
                _draggedOrigin.Location = point;
                ((Connector)start).Route();
                Invalidate();
                return;
            }
            if (e.Button != MouseButtons.Left || !(start is SolidElement) || !start.Selected) return;
            foreach (Element element in Shapes.Values)
            {
                SolidElement shape = element as SolidElement;
                if (shape == null || !shape.Selected || !shape.AllowMove) continue;
                if (shape.UpdateElement == null) shape.UpdateElement = (Element)shape.Clone();
                ((SolidElement)shape.UpdateElement).Location = new PointF(shape.X + point.X - _mouseDownPoint.X, shape.Y + point.Y - _mouseDownPoint.Y);
            }
            Invalidate();
        }

        /// <summary>
        /// The release ends a move: each moved shape takes its copy's place and the connectors docked on the
        /// moved shapes are routed again, before the element (or the diagram) is told of the release; the
        /// diagram's MouseUp comes last.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            List<Element> moved = new List<Element>();
            foreach (Element shape in Shapes.Values)
            {
                SolidElement update = shape.UpdateElement as SolidElement;
                if (update == null) continue;
                shape.UpdateElement = null;
                ((SolidElement)shape).Location = update.Location;
                moved.Add(shape);
            }
            foreach (Element line in Lines.Values)
            {
                Connector connector = line as Connector;
                if (connector != null && (moved.Contains(DockedShape(connector.Start)) || moved.Contains(DockedShape(connector.End)))) connector.Route();
            }
            Element element = ElementAt(PointToDiagram(e.Location));
            if (_draggedOrigin != null)
            {
                // The dragged end docks on the shape under it when the runtime allows it; the line is
                // the element released.
                Shape target = element as Shape;
                CurrentMouseElements.MouseMoveElement = CurrentMouseElements.MouseMoveSelectable = element;
                if (target != null && Runtime.CanDock(CurrentMouseElements)) _draggedOrigin.Shape = target;
                element = CurrentMouseElements.MouseStartElement;
                ((Connector)element).Route();
                _draggedOrigin = null;
            }
            if (element != null) OnElementMouseUp(element, e); else OnDiagramMouseUp(e);
            base.OnMouseUp(e);
        }

        /// <summary>A double click on an element is the element's.</summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Element element = ElementAt(PointToDiagram(e.Location));
            if (element != null) OnElementDoubleClick(element);
        }

        /// <summary>The shape an origin is docked on (through its port, if any), or null.</summary>
        private static Element DockedShape(Origin origin) { return origin.Port != null ? origin.Port.Parent : origin.Shape; }

        private Runtime _runtime;
        /// <summary>The runtime of the diagram (its Diagram points back here).</summary>
        public Runtime Runtime { get { if (_runtime == null) Runtime = new Runtime(); return _runtime; } set { _runtime = value; if (value != null) value.Diagram = this; } }

        public void SetRender(IRender render) { SetRender((Render)render); }
        public void SetRender(Render render) { _render = render ?? new Render(); _render.Diagram = this; Invalidate(); }

        private void UpdateScrollSize()
        {
            AutoScrollMinSize = new Size((int)(_diagramSize.Width * _zoom / 100f), (int)(_diagramSize.Height * _zoom / 100f));
        }

        /// <summary>Draws every visible line, then every visible shape, in diagram units.</summary>
        public void RenderElements(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Element line in Lines.Values) if (line.Visible) line.RenderAt(graphics, _render);
            foreach (Element shape in Shapes.Values) if (shape.Visible) shape.RenderAt(graphics, _render);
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
            if (Suspended) return;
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
            foreach (Element shape in Shapes.Values) if (shape.UpdateElement != null) shape.UpdateElement.RenderAt(e.Graphics, _render);
            if (DragElement is SolidElement) DragElement.RenderAt(e.Graphics, _render);
            e.Graphics.Restore(state);
            if (DragElement is Line) DragElement.RenderAt(e.Graphics, _render);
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
