/*
 * Gives every drawable BPMN element its graphical properties, created lazily from an overridable
 * default, and its bounding rectangle. Subclasses change the default look or the size limits by
 * overriding the virtual members. None of this state is written to BPMN XML.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// A BPMN 2.0 element drawn on a diagram: keeps its graphical properties.
    /// </summary>
    [Serializable()]
    public abstract class GraphicalElementBase : BaseElement, IGraphicalElement
    {
        private GraphicalProperties _graphicalProperties;

        protected GraphicalElementBase()
        {
        }

        [XmlIgnore]
        public virtual GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // This builds a new object on every call: a 90 by 60 white box with a black
                // border, placed at the origin.
                return new GraphicalProperties
                {
                    BorderColor = Color.Black,
                    BackgroundColor = Color.White,
                    Location = new PointF(0, 0),
                    Size = new SizeF(90, 60)
                };
            }
        }

        [XmlIgnore]
        public GraphicalProperties GraphicalProperties
        {
            get
            {
                // The default is fetched once and cached, so later edits to it persist. Assigning
                // null makes the next read build a fresh default.
                if (this._graphicalProperties == null)
                {
                    this._graphicalProperties = this.DefaultGraphicalProperties;
                }
                return this._graphicalProperties;
            }
            set { this._graphicalProperties = value; }
        }

        [XmlIgnore]
        public virtual SizeF MinimumSize
        {
            get { return SizeF.Empty; }
        }

        [XmlIgnore]
        public virtual SizeF MaximumSize
        {
            get { return SizeF.Empty; }
        }

        public virtual RectangleF GetRectangle()
        {
            // An expanded element uses ExpandedSize in place of Size, keeping the same top-left
            // Location.
            if (GraphicalProperties.Expanded)
            {
                return new RectangleF(GraphicalProperties.Location, GraphicalProperties.ExpandedSize);
            }
            return new RectangleF(GraphicalProperties.Location, GraphicalProperties.Size);
        }
    }
}
