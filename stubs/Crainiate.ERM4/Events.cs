// Stand-in for the Crainiate ERM4 element events and the expandable-shape contract (see Diagram.cs).
using System;
using System.Drawing;

namespace Crainiate.ERM4
{
    public delegate void ElementEventHandler(object sender, ElementEventArgs e);

    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element)
        {
            Element = element;
        }

        public Element Element { get; private set; }
        public Element Value { get { return Element; } }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    /// <summary>Raised by a solid element whose size changed; Rectangle is its new bounds.</summary>
    public class SizeChangedEventArgs : EventArgs
    {
        public SizeChangedEventArgs(RectangleF rectangle)
        {
            Rectangle = rectangle;
        }

        public RectangleF Rectangle { get; private set; }
    }

    /// <summary>A shape that can be collapsed to its contracted size and expanded again.</summary>
    public interface IExpandable
    {
        SizeF ContractedSize { get; set; }
        bool DrawExpand { get; set; }
        bool Expanded { get; set; }
        SizeF ExpandedSize { get; set; }
        System.Drawing.Drawing2D.GraphicsPath Expander { get; }
    }
}
