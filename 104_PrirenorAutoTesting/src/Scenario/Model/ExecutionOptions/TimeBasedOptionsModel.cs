namespace Prirenor.AutoTesting.Scenario.Model.ExecutionOptions
{
    /// <summary>
    /// Represents a model that contains the options for execute scenario
    /// </summary>
    public class TimeBasedOptionsModel : IterationModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether [continue on error].
        /// </summary>
        /// <value>
        /// <c>true</c> if [continue on error]; otherwise, <c>false</c>.
        /// </value>
        public bool ContinueOnError { get; set; }

        /// <summary>
        /// Gets or sets the number of threads.
        /// </summary>
        /// <value>
        /// The number of threads.
        /// </value>
        public int Threads { get; set; }

        /// <summary>
        /// Sets the request timeout
        /// </summary>
        public int RequestTimeout { get; set; }

        /// <summary>
        /// Sets the time to be used for running.
        /// </summary>
        /// <value>
        /// Time in minutes to be used for running.
        /// </value>
        public double RunningTime { get; set; }
    }
}
