namespace Prirenor.AutoTesting.Scenario.Model.ExecutionOptions
{
    /// <summary>
    /// Sequential execution options
    /// </summary>
    public class SequentialOptionsModel : IterationModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether the execution must continue on errors
        /// </summary>
        public bool ContinueOnError { get; set; }

        /// <summary>
        /// Gets or sets the number of simultaneous executions
        /// </summary>
        public int Threads { get; set; }

        /// <summary>
        /// Gets or sets the timeout of each request
        /// </summary>
        public int RequestTimeout { get; set; }

        /// <summary>
        /// Gets or sets the number of loops
        /// </summary>
        public int Loops { get; set; }
    }
}
