namespace PrireNor.PM.BusinessEntities.Simulation.Results
{

    /// <summary>
    /// Simulation statistics for the element group Process Element/Event type Start Event
    /// </summary>
    public class StartEventStatistics : ElementStatistics
    {
        /// <summary>
        ///  The total number of tokens going to the element. These will be those
        ///  with logging set. The count of these tokens is kept in the run-time data.
        /// </summary>
        public long NumberOfTokensCompleted { get; set; }

        /// <summary>
        /// Gets the type of the statistics.
        /// </summary>
        /// <value>
        /// The type of the statistics.
        /// </value>
        public override ElementStatisticsType StatisticsType
        {
            // Always StartEvent, so callers can tell statistics types apart without type checks.
            get { return ElementStatisticsType.StartEvent; }
        }
    }
}
