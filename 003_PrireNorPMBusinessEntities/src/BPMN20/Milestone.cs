/*
 * Represents a milestone drawn inside a participant's pool, with default drawing settings and a
 * way to find which elements of that pool's process lie within its rectangle. GetElements walks
 * the parent participant's process elements and turns each one into a probe point. It shifts that
 * point into the pool's coordinates and keeps the elements whose point falls inside the
 * milestone's own bounds. The milestone's position is therefore compared as if it were relative to
 * the pool.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Milestone
    /// </summary>
    [Serializable()]
    public class Milestone : GraphicalElementBase
    {
        /// <summary>
        /// Participant that contains this milestone
        /// </summary>
        private Participant _parentParticipant;

        /// <summary>
        /// Constructor
        /// </summary>
        public Milestone()
            : base()
        {
        }

        /// <summary>
        /// Element type
        /// </summary>
        [XmlIgnore]
        public override ElementType ElementType
        {
            get
            {
                return ElementType.Milestone;
            }
        }

        /// <summary>
        /// Gets Graphical Properties
        /// </summary>
        [XmlIgnore]
        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Starts from the base defaults, then sets a dark grey border, a 300 by 300 size,
                // an X of 50 and a bold font of size 8.
                GraphicalProperties result = base.DefaultGraphicalProperties;

                result.BorderColor = Color.FromArgb(80, 80, 80);
                result.Size = new SizeF(300, 300);
                result.X = 50;
                result.Formatting.Bold = true;
                result.Formatting.SizeFont = 8;

                return result;
            }
        }

        /// <summary>
        /// Pool
        /// </summary>
        [Cloneable(CloneType.CopyReference)]
        public Participant ParentParticipant
        {
            get { return _parentParticipant; }
            set { _parentParticipant = value; }
        }

        /// <summary>
        /// Gets or sets the help text
        /// </summary>
        [XmlIgnore]
        [Property(false, false, "General", 250, ApplicationType.PrireNorStudioModeler)]
        public string BAHelpText { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAType { get; set; }

        #region Methods
        /// <summary>
        /// Obtains all elements associated to this milestone
        /// </summary>
        /// <returns>All milestone associated gelements</returns>
        public List<GraphicalElementBase> GetElements()
        {
            List<GraphicalElementBase> associatedElements = new List<GraphicalElementBase>();

            // Without a parent participant there is nothing to search, and an empty list is
            // returned.
            if (_parentParticipant != null)
            {
                foreach (GraphicalElementBase element in _parentParticipant.Process.GraphicalElements)
                {
                    // For a shape, the probe point is the middle of its right edge; a shape with
                    // Right 200 and center Y 80 is tested at (200, 80).
                    PointF point = new PointF(element.GraphicalProperties.Right, element.GraphicalProperties.Center.Y);

                    // For a connecting object that has points, its first point replaces the probe
                    // point.
                    if (element is IConnectingObject &&
                        ((IConnectingObject)element).Points.Count > 0)
                    {
                        point = ((IConnectingObject)element).Points[0];
                    }

                    // Subtracting the pool's X and Y makes the point pool-relative: a pool at
                    // (100, 50) turns (200, 80) into (100, 30) before the containment test.
                    point.X -= _parentParticipant.GraphicalProperties.X;
                    point.Y -= _parentParticipant.GraphicalProperties.Y;

                    if (this.GraphicalProperties.IsPointInRectangle(point))
                    {
                        associatedElements.Add(element);
                    }
                }
            }

            return associatedElements;
        }
        #endregion
    }
}
