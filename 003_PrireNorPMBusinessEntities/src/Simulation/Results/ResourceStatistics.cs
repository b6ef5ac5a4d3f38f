/*
 * Holds simulation results for a resource: how many were started, completed and started
 * immediately; totals of time available, unavailable, busy, idle, in overtime and spent on tasks;
 * interruptions; and fixed, unit and total costs. The values are plain settable fields with no
 * checks, and the class always reports its statistics type as Resource.
 */
namespace PrireNor.PM.BusinessEntities.Simulation.Results {
    public class ResourceStatistics : ElementStatistics {
        public long NumberCompleted { get; set; }

        public long NumberStarted { get; set; }

        public double AverageNumberAvailable { get; set; }
        
        public double DegreeOfUtilisation { get; set; }

        public long NumberStartedImmediately { get; set; }
        

        public double TotalTimeAvailable { get; set; }

        /// <summary>
        /// Total time unavailable
        /// </summary>
        public double TotalTimeUnAvailable { get; set; }


        public double TotalTimeBusy { get; set; }

        public double TotalOverTime { get; set; }

        public double TotalTimeIdle { get; set; }

        public double TotalTimeForTask { get; set; }

        /// <summary>
        /// Stored as a double even though the other counts are long.
        /// </summary>
        public double NumberInterruptions { get; set; }

        public double TotalFixedCost { get; set; }
        
        public double TotalUnitCost { get; set; }
        
        public double TotalCost { get; set; }

        /// <summary>
        /// Lets code that handles ElementStatistics tell resource results apart without a type
        /// test.
        /// </summary>
        public override ElementStatisticsType StatisticsType {
            get { return ElementStatisticsType.Resource; }
        }
    }
}
