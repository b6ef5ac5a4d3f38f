using System;

namespace PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel
{
    /// <summary>
    /// Contains start/end/elapsed time of a simulation
    /// </summary>
	public class SimulationTime
	{
        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets the elapsed time.
        /// </summary>
        /// <value>The elapsed time.</value>
        public string ElapsedTime { get; set; }
	}
}
