/*
 * Carries scenario-level results to event handlers: identity and name, UI or API type, request
 * count, success, timing, host, execution type, and any error or exception.
 */
using System;

namespace Prirenor.AutoTesting.Scenario.Model.TestEventArgs
{
    /// <summary>
    ///     Scenario run -level event-arg
    /// </summary>
    public class ScenarioEventArgs : EventArgs
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        ///     Specify if scenario case is UI or API
        /// </summary>
        public ScenarioType Type { get; set; }

        public int RequestsCount { get; set; }

        public int IdCase { get; set; }

        public string RadNumber { get; set; }

        public bool Success { get; set; }

        public TimeSpan Duration { get; set; }

        public string Error { get; set; }

        public DateTime StartTime { get; set; }

        public string Host { get; set; }

        public Exception Exception { get; set; }

        public ExecutionType ExecutionType { get; set; }
    }

}
