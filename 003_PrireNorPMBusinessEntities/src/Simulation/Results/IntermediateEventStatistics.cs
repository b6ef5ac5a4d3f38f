using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Simulation.Results {
    /// <summary>
    /// Store information about the statistics of a IntermediateEvent.
    /// </summary>
    public abstract class ElementStatistics {
        /// <summary>
        /// Each subclass reports a fixed kind, so callers can switch on it instead of type-testing.
        /// </summary>
        public abstract ElementStatisticsType StatisticsType { get; }
        /// <summary>
        /// Gets or sets an GraphicalElementBase with the information about the element from simulation scenario.
        /// </summary>
        public GraphicalElementBase Element { get; set; }

        /// <summary>
        /// Gets or sets string with the name to display for the element.
        /// </summary>
        public string ElementDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the time unit to display.
        /// </summary>
        public Prirenor.PM.BusinessEntities.Simulation.BPSim.TimeUnit TimeUnit {
            get;
            set;
        }
    }

    /// <summary>
    /// Store statistics about the behavior of a IntermediateEvent.
    /// </summary>
    public class IntermediateEventStatistics : ElementStatistics {
        public long NumberOfTokensStarted { get; set; }
        public long NumberOfTokensCompleted { get; set; }
        public long NumberOfTokensTerminated { get; set; }
        public long NumberOfTokensFailed { get; set; }
        public long NumberOfTokensCurrent { get; set; }

        public override ElementStatisticsType StatisticsType {
            get { return ElementStatisticsType.IntermediateEvent; }
        }
    }
}
