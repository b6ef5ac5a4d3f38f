namespace Prirenor.AutoTesting.Scenario.Model.Params
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents an output param
    /// </summary>
    internal class OutParamModel
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the target
        /// </summary>
        [JsonProperty("target")]
        public string Target { get; set; }

        /// <summary>
        /// Gets or sets the source of the output param
        /// </summary>
        [JsonProperty("source")]
        public ParamSource Source { get; set; }

        /// <summary>
        /// Gets or sets the container's name
        /// </summary>
        [JsonProperty("containerName")]
        public string ContainerName { get; set; }
    }
}
