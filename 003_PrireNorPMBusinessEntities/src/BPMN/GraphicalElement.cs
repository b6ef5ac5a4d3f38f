/*
 * Gives every diagram element a lazily created set of drawing properties (location, size, colors,
 * expanded state) and derives its bounding rectangle from them. Derived classes shape the defaults
 * by overriding DefaultGraphicalProperties, which the GraphicalProperties getter consults only
 * when it finds no stored instance. Copying pulls the source's values into this element's own
 * properties object rather than sharing the source's instance.
 */
namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using System.Drawing;
    using PrireNor.PM.BusinessEntities.Common;

    /// <summary>
    /// BPMN element class
    /// </summary>
    [Serializable]
    public abstract class GraphicalElement : BPMNElement, IGraphicalElement
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalElement"/> class.
        /// </summary>
        protected GraphicalElement()
        {          
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the rectangle.
        /// </summary>
        /// <returns>The rectangle</returns>
        public virtual RectangleF GetRectangle()
        {
            // When expanded, the rectangle uses ExpandedSize instead of Size, keeping the same
            // top-left Location.
            if (GraphicalProperties.Expanded)
            {
                return new RectangleF(
                    GraphicalProperties.Location,
                    GraphicalProperties.ExpandedSize);
            }

            return new RectangleF(GraphicalProperties.Location,
                                  GraphicalProperties.Size);
        }
        #endregion

        #region ICopiable Members

        /// <summary>
        /// Copies values form the instance specified.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            GraphicalElement element = obj as GraphicalElement;
            if (element != null)
            {
                // Reading GraphicalProperties here first creates the defaults if none exist yet,
                // then CopyValues overwrites them from the source.
                GraphicalProperties.CopyValues(element.GraphicalProperties);
            }
        }

        #endregion

        #region IGraphicalElement Members

        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        public virtual GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // A fresh object is built on every read, so overrides can adjust the one they get
                // from base without touching any other element's properties.
                return new GraphicalProperties
                           {
                               BorderColor = Color.Black,
                               BackgroundColor = Color.White,
                               Location = new PointF(0, 0),
                               Size = new SizeF(90, 60)
                           };
            }
        }

        public GraphicalProperties GraphicalProperties 
        {
            get
            {
                // The first read stores the derived class's defaults; later reads return that same
                // stored object.
                if (this.graphicalProperties == null)
                {
                    this.graphicalProperties = this.DefaultGraphicalProperties;
                }

                return this.graphicalProperties;
            }

            set
            {
                // Stores what value.Clone() returns, not the passed instance.
                this.graphicalProperties = value.Clone();
            }
        }

        #endregion

        private GraphicalProperties graphicalProperties;
    }
}
