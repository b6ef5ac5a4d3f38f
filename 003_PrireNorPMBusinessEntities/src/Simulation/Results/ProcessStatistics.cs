/*
 * Holds one process's simulation results: token and process counts as longs, and elapsed and busy
 * time figures as doubles. StatisticsType tags the entry as a process.
 */
namespace PrireNor.PM.BusinessEntities.Simulation.Results {
    /// <summary>
    /// Per-process figures from a simulation run (the process node of the results).
    /// </summary>
    public class ProcessStatistics : ElementStatistics {
        public long NumberOfTokensStarted { get; set; }
        public long NumberOfTokensCompleted { get; set; }
        public long NumberCurrent { get; set; }
        public long NumberOfProcessesCompensated { get; set; }
        public long NumberOfProcessesFailed { get; set; }
        public long NumberOfProcessesTerminated { get; set; }

        public double TotalTime { get; set; }
        public double AverageTime { get; set; }
        public double MaximumTime { get; set; }
        public double MinimumTime { get; set; }
        public double StandardDeviationTime { get; set; }

        /// <summary>
        /// The busy figures mirror the elapsed-time set, except that they have no standard
        /// deviation.
        /// </summary>
        public double TotalTimeBusy { get; set; }
        public double AverageTimeBusy { get; set; }
        public double MaximumTimeBusy { get; set; }
        public double MinimumTimeBusy { get; set; }

        /// <summary>
        /// Always Process for this class, whatever the values.
        /// </summary>
        public override ElementStatisticsType StatisticsType {
            get { return ElementStatisticsType.Process; }
        }
    }
}
