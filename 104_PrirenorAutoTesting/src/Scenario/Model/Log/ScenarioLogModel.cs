/*
 * Describes one scenario run, written under the SCENARIO descriptor to the same "execution" target
 * and Details directory as requests. Its fields are ordered 7 to 15: bracketed thread, start time,
 * duration, id, name, request count, host, error and scenario type.
 */
namespace Prirenor.AutoTesting.Scenario.Model.Log
{
    using System;

    using global::Prirenor.AutoTesting.Contracts.Model;

    using Newtonsoft.Json;

    [LoggeableBehavior(Target = "execution", Descriptor = "SCENARIO", Directory = "Details", Extension = "log")]
    internal class ScenarioLogModel : LoggeableBase
    {
        [LogProperty(Order = 7, Format = "[{0}]")] [JsonProperty("currentThread")]
        public int CurrentThread { get; set; }

        /// <summary>
        /// The JSON key is spelled "starTime", unlike the "startTime" key of the request and test
        /// models, so anything reading scenario JSON must use this spelling.
        /// </summary>
        [LogProperty(Order = 8)]
        [JsonProperty("starTime")]
        public DateTime StartTime { get; set; }

        [LogProperty(Order = 9)]
        [JsonProperty("duration")]
        public TimeSpan Duration { get; set; }

        [LogProperty(Order = 10)]
        [JsonProperty("id")]
        public string Id { get; set; }

        [LogProperty(Order = 11)]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// This is stored as given on the model; nothing here counts the requests.
        /// </summary>
        [LogProperty(Order = 12)] 
        [JsonProperty("requestCount")]
        public int RequestCount { get; set; }

        [LogProperty(Order = 13)]
        [JsonProperty("host")]
        public string Host { get; set; }

        [LogProperty(Order = 14)]
        [JsonProperty("error")]
        public string Error { get; set; }

        [LogProperty(Order = 15)]
        [JsonProperty("type")]
        public ScenarioType Type { get; set; }
    }
}
