/*
 * Models a BPMN connecting element as a list of route points plus references to the source and
 * target elements and their ports. GetRectangle grows the base rectangle to cover every point.
 * CopyFrom keeps the same Points list instance and refills it, while the two element references
 * are shared with the source rather than copied. Concrete subclasses such as SequenceFlow supply
 * ConnectingObjectType and extend CopyFrom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;
using Newtonsoft.Json;
using PrireNor.Commons;
using ICopiable = PrireNor.PM.BusinessEntities.Common.ICopiable;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public abstract class ConnectingObject : GraphicalElement, ICopiable
    {
        #region Constructors

        protected ConnectingObject()
            : base()
        {
            // The setter is private, so this list instance lives as long as the object; CopyFrom
            // clears and refills it instead of replacing it.
            this.Points = new List<PointF>();
        }

        #endregion

        #region Properties
        public GraphicalElement SourceRef { get; set; }
        public GraphicalElement TargetRef { get; set; }

        public List<PointF> Points { get; private set; }

        public string SourcePort { get; set; }
        public string TargetPort { get; set; }

        #endregion

        #region Abstract Properties
        public abstract ConnectingObjectType ConnectingObjectType { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the rectangle which contains all element points
        /// </summary>
        /// <returns>The rectangle</returns>
        public override RectangleF GetRectangle()
        {
            // Starts from the base rectangle, so when the first point moves Location the base size
            // is kept, and the result covers at least that size. With no points the base rectangle
            // comes back unchanged. Example with a 0×0 base and points (10,20),(5,40): the first
            // point gives (10,20,0,0). For the second, 5 < X gives Width 10−5=5 and X 5, and 40 >
            // Bottom 20 gives Height 20. The result is (5,20,5,20).
            RectangleF graphicalProperties = base.GetRectangle();
            PointF[] points = Points.ToArray();
            for (int i = 0; i < points.Length; ++i)
            {
                var point = points[i];
                if (i == 0)
                {
                    graphicalProperties.Location = point;
                }
                else
                {
                    if (point.X < graphicalProperties.X)
                    {
                        // Width must be set before X: Right is read from the old X, and moving X
                        // alone would shift Right instead of growing the rectangle leftward.
                        graphicalProperties.Width = graphicalProperties.Right - point.X;
                        graphicalProperties.X = point.X;
                    }
                    else if (point.X > graphicalProperties.Right)
                    {
                        graphicalProperties.Width = point.X - graphicalProperties.X;
                    }

                    if (point.Y < graphicalProperties.Y)
                    {
                        // Same ordering as for X: Height is taken from the old Bottom before Y
                        // moves.
                        graphicalProperties.Height = graphicalProperties.Bottom - point.Y;
                        graphicalProperties.Y = point.Y;
                    }
                    else if (point.Y > graphicalProperties.Bottom)
                    {
                        graphicalProperties.Height = point.Y - graphicalProperties.Y;
                    }
                }
            }

            return graphicalProperties;
        }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            if (obj is ConnectingObject)
            {
                ConnectingObject connectingObject = obj as ConnectingObject;
                // Source and target are reference assignments, so the copy points at the same
                // element instances as the original.
                this.SourceRef = connectingObject.SourceRef;
                this.SourcePort = connectingObject.SourcePort;

                this.TargetRef = connectingObject.TargetRef;
                this.TargetPort = connectingObject.TargetPort;
                
                // PointF is a struct, so the refilled list holds independent point values.
                this.Points.Clear();
                foreach (var item in connectingObject.Points)
                {
                    this.Points.Add(item);
                }
            }
        }
        #endregion
    }
}
