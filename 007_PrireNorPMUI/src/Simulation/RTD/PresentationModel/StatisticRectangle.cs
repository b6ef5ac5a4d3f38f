using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    /// <summary>
    ///     Represents a statistic container to show the relative information
    /// </summary>
    public class StatisticRectangle
    {
        /// <summary>
        /// The dictionary of value boxes starts empty rather than null, so callers can add entries
        /// without a null check.
        /// </summary>
        public StatisticRectangle(float x, float y, float width, float height)
        {
            this.Rectangle = new RectangleF (x, y, width, height);
            // Keyed by string; adding a second box under an existing key throws, so callers must
            // use the indexer to replace one.
            this.StatisticsRectangles = new Dictionary<string, StatisticValueRectangle>();
        }
        
        /// <summary>
        ///     Gets or sets the container rectangle.
        /// </summary>
        public RectangleF Rectangle { get; set; }

        /// <summary>
        ///     Gets or sets the statistic rectangles list.
        /// </summary>
        public Dictionary<string, StatisticValueRectangle> StatisticsRectangles { get; set; }

        /// <summary>
        ///     Gets or sets the element graphical properties.
        /// </summary>
        public GraphicalProperties ElementGraphicalProperties { get; set; }
    }
}
