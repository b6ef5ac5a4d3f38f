using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Simulation.Results
{
    /// <summary>
    /// Represents information about end events in the simulation process.
    /// </summary>
    public class EndEventStatistics : ElementStatistics
    {
        /// <summary>
        /// Obtains or sets the number of tokens completed in the end event.
        /// </summary>
        public long NumberOfTokensCompleted { get; set; }

        /// <summary>
        /// Gets the statistic type for this object.
        /// </summary>
        public override ElementStatisticsType StatisticsType
        {
            // Fixed type tag that lets consumers tell end-event results apart from other element
            // statistics without casting.
            get
            {
                return ElementStatisticsType.EndEvent;
            }
        }
    }

}
