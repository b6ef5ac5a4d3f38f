using System.Drawing;

namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    /// <summary>
    ///     Represents a statistic value container to show the relative information
    /// </summary>
    public class StatisticValueRectangle
    {
        /// <summary>
        /// Builds the container from its position and size; the value, percentage and names stay
        /// null or zero until set by the caller.
        /// </summary>
        public StatisticValueRectangle(float x, float y, float width, float height)
        {
            // The rectangle is a struct, so callers that read it get a copy and must assign a new
            // one to move or resize it.
            this.Rectangle = new RectangleF (x, y, width, height);
        }
        
        /// <summary>
        ///     Gets or sets the container rectangle.
        /// </summary>
        public RectangleF Rectangle { get; set; }

        /// <summary>
        ///     Gets or sets the statistic value.
        /// </summary>
        public string NumericValue { get; set; }

        /// <summary>
        ///     Gets or sets the actual percentage value.
        /// </summary>
        public double PercentageValue { get; set; }

        /// <summary>
        ///     Gets or sets the statistic name.
        /// </summary>
        public string StatisticName { get; set; }

        /// <summary>
        ///     Gets or sets the statistic display name.
        /// </summary>
        public string StatisticDisplayName { get; set; }
    }
}
