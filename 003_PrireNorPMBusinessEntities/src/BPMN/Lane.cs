/*
 * Represents a lane inside a pool, with its own nested sub-lanes and a back-reference to the
 * owning Pool. GetElements finds the process elements that fall inside the lane by testing one
 * anchor point per element against the lane rectangle, using pool-relative coordinates. It returns
 * nothing until ParentPool is set, which Pool.CopyFrom does for the lanes it clones or updates.
 * Clone deep-copies sub-lanes but shares the parent pool reference.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class Lane : Swimlane
    {
        public Lane()
            : base()
        {
            this.Lanes = new List<Lane>();
        }

        #region Implementes from GraphicalElement

        public override ElementType ElementType
        {
            get { return PrireNor.PM.BusinessEntities.BPMN.ElementType.Lane; }
        }

        #endregion

        #region Defined from Lane

        public List<Lane> Lanes { get; private set; }

        public Pool ParentPool { get; set; }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Takes the inherited defaults and overrides only the border colour, a 600×200
                // size and a bold 10-point label.
                GraphicalProperties graphicalProperties = base.DefaultGraphicalProperties;
                graphicalProperties.BorderColor = Color.FromArgb(80, 80, 80);
                graphicalProperties.Size = new SizeF(600, 200);
                graphicalProperties.Formatting.Bold = true;
                graphicalProperties.Formatting.SizeFont = 10;
                return graphicalProperties;
            }
        }

        #endregion

        #region Implements from Swimlane

        public override SwimlaneType SwimlaneType
        {
            get { return SwimlaneType.Lane; }
        }

        #endregion

        public List<GraphicalElement> GetElements()
        {
            // Returns an empty list when ParentPool is null.
            var graphicalElements = new List<GraphicalElement>();
            if (this.ParentPool != null)
            {
                foreach (var graphicalElement in this.ParentPool.ProcessRef.GraphicalElements)
                {
                    // The anchor for ordinary elements is the bottom-centre of their bounds. For a
                    // connecting object with points, it is the first route point.
                    var realUnderPosition = new PointF(graphicalElement.GraphicalProperties.Center.X, graphicalElement.GraphicalProperties.Bottom);
                    if (graphicalElement is ConnectingObject && (graphicalElement as ConnectingObject).Points.Count > 0)
                    {
                        realUnderPosition = (graphicalElement as ConnectingObject).Points[0];
                    }

                    // Subtracting the pool origin converts the anchor into pool-relative
                    // coordinates, which the lane's own rectangle is compared in. Example: pool at
                    // (100,50) and anchor (300,170) give (200,120).
                    realUnderPosition.X -= this.ParentPool.GraphicalProperties.X;
                    realUnderPosition.Y -= this.ParentPool.GraphicalProperties.Y;

                    if (this.GraphicalProperties.IsPointInRectangle(realUnderPosition))
                    {
                        graphicalElements.Add(graphicalElement);
                    }
                }
            }
            return graphicalElements;
        }

        #region ICloneable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            if (obj is Lane)
            {
                Lane lane = obj as Lane;
                // ParentPool is shared, not cloned, so copies still point at the source lane's
                // pool until a Pool reassigns it.
                this.ParentPool = lane.ParentPool;

                this.Lanes.Clear();
                foreach (Lane subLane in lane.Lanes)
                {
                    // Sub-lanes are deep-cloned, and each clone keeps the ParentPool of the
                    // sub-lane it came from.
                    this.Lanes.Add((Lane)subLane.Clone());
                }
            }
        }

        public override object Clone()
        {
            Lane lane = new Lane();
            lane.CopyFrom(this);
            return lane;
        }

        #endregion
    }
}
