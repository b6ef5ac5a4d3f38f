using System;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Represents the arguments of a particular element statistics event
    /// </summary>
    public class ElementStatisticsEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets or sets the graphical element identifier
        /// </summary>
        public string ElementId { get; set; }

        /// <summary>
        /// Gets or sets the graphical element data
        /// </summary>
        public string ElementData { get; set; }

        /// <summary>
        /// Gets or sets the time
        /// </summary>
        public double Time { get; set; }
        /// <summary>
        /// Lets listeners match this event to a TokenStatistics entry with the same TokenId.
        /// </summary>
        public string TokenId { get; set; }
    }
}
