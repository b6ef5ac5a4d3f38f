/*
 * Defines an arrow marker whose outline is two lines meeting at a tip centred across its width.
 * The drawBackground constructor sets its size to 12 by 12, and DrawPath builds the outline and
 * passes it to SetPath.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Shapes20
{
    [Serializable]
    public class ArrowMarker : Arrow, ISerializable, ICloneable
    {
        public ArrowMarker()
            : base()
        {
        }

        public ArrowMarker(bool drawBackground ) : base(drawBackground)
        {
            this.Width = 12;
            this.Height = 12;
        }

        public ArrowMarker(ArrowMarker prototype)
            : base(prototype)
        {
        }

        //Deserialization constructor.
        protected ArrowMarker(SerializationInfo info,
            StreamingContext context)
            :base(info, context)
        {
        }

        protected override void DrawPath(float width, float height, float inset)
        {
            GraphicsPath path = new GraphicsPath();

            float halfWidth = width / 2;

            // With width 12, height 12 and inset 2, the points run (12,12) to (6,2) to (0,12), an
            // open V with no base line.
            path.AddLine(width, height, halfWidth, inset);
            path.AddLine(halfWidth, inset, 0, height);

            SetPath( path );           
        }
    }
}
