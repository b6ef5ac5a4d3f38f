/*
 * Describes a whole test run under the TESTRUN descriptor in the execution log. Its fields are
 * ordered 7 to 15: bracketed thread, start time, duration, id, execution type, loop count, thread
 * count and errors. The nested scenario models travel only in the JSON.
 */
namespace Prirenor.AutoTesting.Scenario.Model.Log
{
    using System;
    using System.Collections.Generic;

    using Contracts.Model;

    using Newtonsoft.Json;

    [LoggeableBehavior(Target = "execution", Descriptor = "TESTRUN", Directory = "Details", Extension = "log")]
    internal class TestLogModel : LoggeableBase
    {
        [LogProperty(Order = 7, Format = "[{0}]")]
        [JsonProperty("currentThread")]
        public int CurrentThread { get; set; }

        [LogProperty(Order = 8)]
        [JsonProperty("startTime")]
        public DateTime StartTime { get; set; }

        [LogProperty(Order = 9)]
        [JsonProperty("duration")]
        public TimeSpan Duration { get; set; }

        [LogProperty(Order = 10)] 
        [JsonProperty("id")]
        public string Id { get; set; }

        [LogProperty(Order = 11)]
        [JsonProperty("executionType")]
        public ExecutionHandlerType ExecutionType { get; set; }

        [LogProperty(Order = 12)] 
        [JsonProperty("loops")]
        public int Loops { get; set; }

        [LogProperty(Order = 13)]
        [JsonProperty("threads")]
        public int Threads { get; set; }

        /// <summary>
        /// Ignore keeps the scenario list out of the log line even though it has an Order, so
        /// per-scenario details appear only in the serialized JSON.
        /// </summary>
        [LogProperty(Order = 14, Ignore = true)]
        [JsonProperty("scenarios")]
        public List<ScenarioLogModel> Scenarios { get; set; }

        /// <summary>
        /// Dictionary of errors; the key's meaning is fixed by whoever fills it.
        /// </summary>
        [LogProperty(Order = 15)]
        [JsonProperty("errors")]
        public Dictionary<string, string> Errors { get; set; }
    }
}
