using System;

namespace Prirenor.AutoTesting.Scenario.Model.ExecutionOptions
{
    /// <summary>
    /// Represents a model that contains the options for execute scenario
    /// </summary>
    public class OptionsModelOld
    {
        /// <summary>
        /// Gets or sets the iterations.
        /// </summary>
        /// <value>
        /// The iterations.
        /// </value>
        public int Iterations { get; set; }

        /// <summary>
        /// Gets or sets the number of threads.
        /// </summary>
        /// <value>
        /// The number of threads.
        /// </value>
        public int Threads { get; set; }

        /// <summary>
        /// Gets or sets the time out.
        /// </summary>
        /// <value>
        /// The time out.
        /// </value>
        public int TimeOut { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [continue on error].
        /// </summary>
        /// <value>
        /// <c>true</c> if [continue on error]; otherwise, <c>false</c>.
        /// </value>
        public bool ContinueOnError { get; set; }

        /// <summary>
        /// No use of IsFolder or RunTime appears in the code shown.
        /// </summary>
        public bool IsFolder { get; set; }

        /// <summary>
        /// RunTime is a TimeSpan, whereas TimeBasedOptionsModel stores its running time as a double
        /// in minutes.
        /// </summary>
        public TimeSpan RunTime { get; set; }
    }
}
