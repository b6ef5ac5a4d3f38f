/*
 * Carries the details of one executed request to event handlers: what was sent, recorded and
 * received, its URL and verb, its timing, the task and scenario it belongs to, its parameters, and
 * any error or exception.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.AutoTesting.Scenario.Model.TestEventArgs
{
    public class RequestEventArgs : EventArgs
    {
        public string Request { get; set; }

        public string Response { get; set; }

        public string Action { get; set; }

        public TimeSpan Duration { get; set; }

        public Guid Id { get; set; }

        public Dictionary<string, string> Params { get; set; }

        public DateTime StartTime { get; set; }

        public string TaskName { get; set; }

        public string Url { get; set; }

        public string Verb { get; set; }

        public string Scenario { get; set; }

        public string Error { get; set; }

        public Exception Exception { get; set; }

        public string RecordedRequest { get; set; }

        /// <summary>
        /// this property become useful in the assert HTTp method for the request count.
        /// </summary>
        public int RequestCount { get; set; }
    }

}
