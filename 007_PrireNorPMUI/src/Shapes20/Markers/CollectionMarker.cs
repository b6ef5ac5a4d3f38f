using System.Drawing;
using System.Drawing.Drawing2D;

namespace PrireNor.PM.UI.Shapes20.Markers
{
    /// <summary>
    /// Marker accoriding BPMN, this marker is a set of vertical
    /// lines, 3 lines height 12pixels, equal distance from each other
    /// </summary>
    public class CollectionMarker : BaseMarker
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CollectionMarker()
        {
            BorderWidth = 2.0f;
            Width = 12.0f;
            Height = 12.0f;            
        }

        /// <summary>
        /// Implement uniform behavior for this marker
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;                
            }
        }
        /// <summary>
        /// Render this marker
        /// </summary>
        /// <param name="graphics"></param>
        public override void Render(System.Drawing.Graphics graphics)
        {
            //Get X for first line, center it
            float x = Center.X - (2 * BorderWidth);
            for (int i = 0; i < 3; i++)
            {
                graphics.DrawLine(DefaultPen, x + (2*i*BorderWidth), Y + 1, x + (2 * i ) * BorderWidth, Y + Height - 1);
            }
        }
    }
}
