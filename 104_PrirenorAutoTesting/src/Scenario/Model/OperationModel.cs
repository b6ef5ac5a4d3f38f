namespace Prirenor.AutoTesting.Scenario.Model
{
    using Prirenor.AutoTesting.Scenario.Operations;
    using Newtonsoft.Json;

    /// <summary>
    /// Represents a post operation action
    /// </summary>
    internal class OperationModel
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [JsonProperty("name")]
        public OperationType Operation { get; set; }
    }
}
