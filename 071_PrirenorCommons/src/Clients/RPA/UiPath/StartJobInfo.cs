/*
 * StartJobInfo wraps a StartInfo under the "startInfo" key, producing {"startInfo": {...}}.
 * ReleaseKey, Strategy and RobotIds are mandatory. The rest are optional.
 */
using Newtonsoft.Json;

namespace Prirenor.Commons.Clients.RPA.UiPath
{
    /// <summary>
    /// Object
    /// </summary>
    public class StartJobInfo
    {
        [JsonProperty(PropertyName = "startInfo", Required = Required.Always)]
        public StartInfo StartInfo { get; set; }
    }

    public class StartInfo
    {
        [JsonProperty(PropertyName = "ReleaseKey", Required = Required.Always)]
        public string ReleaseKey { get; set; }

        [JsonProperty(PropertyName = "Strategy", Required = Required.Always)]
        public string Strategy { get; set; }

        /// <summary>
        /// A null array throws on write, but an empty array is accepted.
        /// </summary>
        [JsonProperty(PropertyName = "RobotIds", Required = Required.Always)]
        public int[] RobotIds { get; set; }

        /// <summary>
        /// This is a non-nullable int, so when absent it reads as 0 and is still written as 0.
        /// </summary>
        [JsonProperty(PropertyName = "NoOfRobots", Required = Required.Default)]
        public int NoOfRobots { get; set; }

        [JsonProperty(PropertyName = "Source", Required = Required.Default)]
        public string Source { get; set; }

        /// <summary>
        /// As with NoOfRobots, a missing value becomes 0.
        /// </summary>
        [JsonProperty(PropertyName = "JobsCount", Required = Required.Default)]
        public int JobsCount { get; set; }

        [JsonProperty(PropertyName = "InputArguments", Required = Required.Default)]
        public string InputArguments { get; set; }
    }
}
