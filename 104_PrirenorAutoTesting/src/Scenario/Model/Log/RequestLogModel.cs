/*
 * Describes one executed request, written under the REQUEST descriptor to the "execution" target
 * as a .log file in the Details directory. LogProperty Order places the fields from 6 to 15, so
 * the line reads thread, start time, duration, parent scenario, task, action, verb, URL,
 * parameters and error. Id and Response are left out of the log text but still carry JSON keys.
 */
namespace Prirenor.AutoTesting.Scenario.Model.Log
{
    using System;
    using System.Collections.Generic;

    using global::Prirenor.AutoTesting.Contracts.Model;

    using Newtonsoft.Json;

    [LoggeableBehavior(Target = "execution", Descriptor = "REQUEST", Directory = "Details", Extension = "log")]
    internal class RequestLogModel : LoggeableBase
    {
        /// <summary>
        /// Wrapped in square brackets, so thread 7 is logged as [7].
        /// </summary>
        [LogProperty(Order = 6, Format = "[{0}]")]
        [JsonProperty("currentThread")]
        public int CurrentThread { get; set; }

        [LogProperty(Order = 7)] 
        [JsonProperty("startTime")]
        public DateTime StartTime { get; set; }

        [LogProperty(Order = 8)]
        [JsonProperty("duration")]
        public TimeSpan Duration { get; set; }

        [LogProperty(Order = 9)]
        [JsonProperty("parentScenario")]
        public string ParentScenario { get; set; }

        [LogProperty(Order = 10)] 
        [JsonProperty("taskName")]
        public string TaskName { get; set; }

        [LogProperty(Order = 11)] 
        [JsonProperty("action")]
        public string Action { get; set; }

        [LogProperty(Order = 12)] 
        [JsonProperty("verb")]
        public string Verb { get; set; }

        [LogProperty(Order = 13)] 
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// Only this field in the line is prefixed with its name, which labels the parameter
        /// dictionary among the otherwise unlabeled values.
        /// </summary>
        [LogProperty(Order = 14, IncludeFieldName = true)] 
        [JsonProperty("params")]
        public Dictionary<string, string> Params { get; set; }

        [LogProperty(Order = 15)] 
        [JsonProperty("error")]
        public string Error { get; set; }

        [LogProperty(Ignore = true)]
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [LogProperty(Ignore = true)]
        [JsonProperty("response")]
        public string Response { get; set; }
    }
}
