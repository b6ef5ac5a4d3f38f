// Stand-in for Crainiate ERM4's SVG export (Crainiate.ERM4.Svg; not served by any registry): an SVG
// document built on XmlDocument, with the helpers the program calls to add style classes, clip
// paths, definitions and uses, and formatters per element type that write an element as SVG.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Xml;

namespace Crainiate.ERM4.Svg
{
    public class SvgDocument : XmlDocument
    {
        // No namespace: the program finds the nodes by plain paths (/svg, /svg/defs) and sets the SVG
        // namespace on the root itself (its xmlns attribute, written to the file).
        private const string SvgNs = "";
        private readonly XmlElement _defs;
        private readonly XmlElement _style;
        private readonly StringWriterLines _classes = new StringWriterLines();
        private int _classId;

        public SvgDocument()
        {
            XmlElement svg = CreateElement("svg", SvgNs);
            svg.SetAttribute("xmlns:xlink", "http://www.w3.org/1999/xlink");
            AppendChild(svg);
            _defs = CreateElement("defs", SvgNs);
            _style = CreateElement("style", SvgNs);
            _style.SetAttribute("type", "text/css");
            _defs.AppendChild(_style);
            svg.AppendChild(_defs);
            ContainerNode = svg;
        }

        /// <summary>The node new content is added under.</summary>
        public XmlNode ContainerNode { get; set; }
        public XmlNode Node { get { return DocumentElement; } }
        public FormatterCollection Formatters { get; } = new FormatterCollection();

        /// <summary>Adds a CSS class (plus an optional gradient definition) and returns its id.</summary>
        public string AddClass(string style, string gradient)
        {
            string id = "c" + (++_classId).ToString(CultureInfo.InvariantCulture);
            _classes.Add("." + id + " {" + style + "}");
            _style.InnerText = _classes.ToString();
            if (!string.IsNullOrEmpty(gradient)) AddDefinition(gradient, string.Empty);
            return id;
        }

        /// <summary>Adds SVG markup to the definitions and returns the id it carries (or the one given).</summary>
        public string AddDefinition(string definition, string id)
        {
            XmlDocumentFragment f = CreateDocumentFragment();
            f.InnerXml = definition;
            XmlElement first = f.FirstChild as XmlElement;
            _defs.AppendChild(f);
            return first != null && first.HasAttribute("id") ? first.GetAttribute("id") : id;
        }

        public string AddClipPath(string definitionId, float x, float y)
        {
            string id = definitionId + "Clip";
            XmlElement clip = CreateElement("clipPath", SvgNs);
            clip.SetAttribute("id", id);
            XmlElement use = CreateElement("use", SvgNs);
            use.SetAttribute("href", "http://www.w3.org/1999/xlink", "#" + definitionId);
            use.SetAttribute("x", x.ToString(CultureInfo.InvariantCulture));
            use.SetAttribute("y", y.ToString(CultureInfo.InvariantCulture));
            clip.AppendChild(use);
            _defs.AppendChild(clip);
            return id;
        }

        public XmlElement AddUse(string id, string definitionId, string classId, string clipId, float x, float y)
        {
            XmlElement use = CreateElement("use", SvgNs);
            use.SetAttribute("id", id);
            use.SetAttribute("href", "http://www.w3.org/1999/xlink", "#" + definitionId);
            if (!string.IsNullOrEmpty(classId)) use.SetAttribute("class", classId);
            if (!string.IsNullOrEmpty(clipId)) use.SetAttribute("clip-path", "url(#" + clipId + ")");
            use.SetAttribute("x", x.ToString(CultureInfo.InvariantCulture));
            use.SetAttribute("y", y.ToString(CultureInfo.InvariantCulture));
            ContainerNode.AppendChild(use);
            return use;
        }

        /// <summary>Writes every shape and line of the diagram with the formatter registered for its type.</summary>
        public void AddDiagram(Diagram diagram)
        {
            DocumentElement.SetAttribute("width", diagram.DiagramSize.Width.ToString(CultureInfo.InvariantCulture));
            DocumentElement.SetAttribute("height", diagram.DiagramSize.Height.ToString(CultureInfo.InvariantCulture));
            foreach (Element e in diagram.Lines.Values) FormatterFor(e)?.WriteElement(this, e);
            foreach (Element e in diagram.Shapes.Values) FormatterFor(e)?.WriteElement(this, e);
        }

        private Formatter FormatterFor(Element element)
        {
            for (Type t = element.GetType(); t != null; t = t.BaseType)
            {
                Formatter f;
                if (Formatters.TryGetValue(t, out f)) return f;
            }
            return null;
        }

        private sealed class StringWriterLines : List<string>
        {
            public override string ToString() { return string.Join("\n", ToArray()); }
        }
    }

    /// <summary>The formatter of each element type (the element's own type or its nearest base).</summary>
    public class FormatterCollection : Dictionary<Type, Formatter>
    {
        /// <summary>Registers a new formatter of the given formatter type for the element type.</summary>
        public void Add(Type elementType, Type formatterType) { this[elementType] = (Formatter)Activator.CreateInstance(formatterType); }
    }

    /// <summary>Writes one element as SVG.</summary>
    public abstract class Formatter
    {
        public XmlNode Node { get; private set; }
        public void SetNode(XmlNode node) { Node = node; }
        public virtual void WriteElement(SvgDocument document, Element element) { }
        /// <summary>Ids of the definition, class and clip path written for the current element.</summary>
        protected string DefinitionId { get; set; }
        protected string ClassId { get; set; }
        protected string ClipId { get; set; }
    }

    /// <summary>Writes a port (ports are not drawn in the export).</summary>
    public class PortFormatter : Formatter { }

    /// <summary>An element outline as an SVG path definition.</summary>
    public class Definition
    {
        private static int _count;
        private readonly GraphicsPath _path;
        public Definition(GraphicsPath path) { _path = path; }
        public string ExtractDefinition()
        {
            System.Text.StringBuilder d = new System.Text.StringBuilder();
            if (_path != null && _path.PointCount > 0)
            {
                PointF[] pts = _path.PathPoints;
                for (int i = 0; i < pts.Length; i++) d.Append(i == 0 ? "M" : " L").Append(Num(pts[i].X)).Append(' ').Append(Num(pts[i].Y));
                d.Append(" Z");
            }
            return "<path xmlns=\"http://www.w3.org/2000/svg\" id=\"d" + (++_count).ToString(CultureInfo.InvariantCulture) + "\" d=\"" + d + "\" />";
        }
        internal static string Num(float v) { return v.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>The CSS style of a solid element (fill, border, optional gradient and clip path).</summary>
    public class Style
    {
        private readonly SolidElement _solid;
        public Style() { }
        public Style(SolidElement solid) { _solid = solid; }
        public string ClipPathId { get; set; }
        /// <summary>The gradient definition the style refers to ("" when none).</summary>
        public string LinearGradient { get { return string.Empty; } }
        public string GetStyle()
        {
            string s = _solid == null ? string.Empty
                : "fill:" + ColorTranslator.ToHtml(_solid.BackColor) + ";stroke:" + ColorTranslator.ToHtml(_solid.BorderColor) + ";stroke-width:" + Definition.Num(_solid.BorderWidth) + ";";
            if (!string.IsNullOrEmpty(ClipPathId)) s += "clip-path:url(#" + ClipPathId + ");";
            return s;
        }
    }

    /// <summary>The image of a solid element as an SVG image fragment.</summary>
    public class ImageRef
    {
        public SolidElement SolidElement { get; set; }
        public Image Image { get; set; }
        public string ExtractImage()
        {
            RectangleF r = SolidElement.Rectangle;
            return "<image xmlns=\"http://www.w3.org/2000/svg\" id=\"" + SolidElement.Key + "Image\" x=\"" + Definition.Num(r.X) + "\" y=\"" + Definition.Num(r.Y)
                + "\" width=\"" + Definition.Num(r.Width) + "\" height=\"" + Definition.Num(r.Height) + "\" />";
        }
    }

    /// <summary>A text label laid out in a rectangle, as an SVG text element.</summary>
    public class Text
    {
        public TextLabel Label { get; set; }
        public RectangleF LayoutRectangle { get; set; }
        public string GetStyle() { return GetStyle(null); }
        public string GetStyle(string clipId)
        {
            string s = "font-family:" + Label.FontName + ";font-size:" + Definition.Num(Label.FontSize) + "pt;color:" + ColorTranslator.ToHtml(Label.Color) + ";";
            if (Label.Bold) s += "font-weight:bold;";
            if (Label.Italic) s += "font-style:italic;";
            if (!string.IsNullOrEmpty(clipId)) s += "clip-path:url(#" + clipId + ");";
            return s;
        }
        public string ExtractText(float x, float y, string id)
        {
            RectangleF r = LayoutRectangle;
            string anchor = Label.Alignment == StringAlignment.Near ? "start" : Label.Alignment == StringAlignment.Far ? "end" : "middle";
            float tx = x + (Label.Alignment == StringAlignment.Near ? r.Left : Label.Alignment == StringAlignment.Far ? r.Right : r.Left + r.Width / 2);
            float ty = y + r.Top + r.Height / 2;
            return "<text xmlns=\"http://www.w3.org/2000/svg\" id=\"" + id + "\" class=\"\" x=\"" + Definition.Num(tx) + "\" y=\"" + Definition.Num(ty)
                + "\" text-anchor=\"" + anchor + "\">" + System.Security.SecurityElement.Escape(Label.Text ?? string.Empty) + "</text>";
        }
    }

    /// <summary>Writes a solid element as a path with its fill and border.</summary>
    public class SolidFormatter : Formatter
    {
        public override void WriteElement(SvgDocument document, Element element)
        {
            SolidElement solid = element as SolidElement;
            if (solid == null) return;
            XmlElement rect = document.CreateElement("rect", document.DocumentElement.NamespaceURI);
            RectangleF r = solid.Rectangle;
            rect.SetAttribute("x", r.X.ToString(CultureInfo.InvariantCulture));
            rect.SetAttribute("y", r.Y.ToString(CultureInfo.InvariantCulture));
            rect.SetAttribute("width", r.Width.ToString(CultureInfo.InvariantCulture));
            rect.SetAttribute("height", r.Height.ToString(CultureInfo.InvariantCulture));
            rect.SetAttribute("fill", ColorTranslator.ToHtml(solid.BackColor));
            rect.SetAttribute("stroke", ColorTranslator.ToHtml(solid.BorderColor));
            document.ContainerNode.AppendChild(rect);
            SetNode(rect);
        }
    }

    /// <summary>Writes a line as a polyline.</summary>
    public class LineFormatter : Formatter
    {
        public override void WriteElement(SvgDocument document, Element element)
        {
            Line line = element as Line;
            if (line == null) return;
            List<string> pts = new List<string>();
            foreach (PointF p in line.PathPoints) pts.Add(p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture));
            XmlElement poly = document.CreateElement("polyline", document.DocumentElement.NamespaceURI);
            poly.SetAttribute("points", string.Join(" ", pts.ToArray()));
            poly.SetAttribute("fill", "none");
            poly.SetAttribute("stroke", ColorTranslator.ToHtml(line.BorderColor));
            document.ContainerNode.AppendChild(poly);
            SetNode(poly);
        }
    }
}
