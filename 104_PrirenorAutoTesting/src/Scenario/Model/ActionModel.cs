namespace Prirenor.AutoTesting.Scenario.Model
{
    using System.Collections.Generic;
    using Runner.Caller;
    using Newtonsoft.Json;

    using Params;

    /// <summary>
    /// Represents an action
    /// </summary>
    internal class ActionModel
    {
        /// <summary>
        /// Gets or sets the name of the action
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the URL to call
        /// </summary>
        [JsonProperty("restUrl")]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the request verb
        /// </summary>
        [JsonProperty("requestVerb")]
        public RequestVerb Verb { get; set; }

        /// <summary>
        /// Gets or sets the type of the action
        /// </summary>
        [JsonProperty("type")]
        public ActionType Type { get; set; }

        /// <summary>
        /// Gets or sets the request type
        /// </summary>
        [JsonProperty("requestType")]
        public RequestType RequestType { get; set; }

        /// <summary>
        /// Gets or sets the stop condition
        /// </summary>
        [JsonProperty("stopCondition")]
        public StopConditionModel StopCondition { get; set; }

        /// <summary>
        /// Gets or sets the in params
        /// </summary>
        [JsonProperty("inParams")]
        public List<InParamModel> InParams { get; set; }

        /// <summary>
        /// Gets or sets the mapping params
        /// </summary>
        [JsonProperty("mappingParams")]
        public List<MappingParamModel> MappingParams { get; set; }

        /// <summary>
        /// Gets or sets outs params
        /// </summary>
        [JsonProperty("outParams")]
        public List<OutParamModel> OutParams { get; set; }

        /// <summary>
        /// Gets or sets run operations
        /// </summary>
        [JsonProperty("runOperations")]
        public List<OperationModel> RunOperations { get; set; }

        /// <summary>
        /// Gets or sets build operations
        /// </summary>
        [JsonProperty("buildOperations")]
        public List<OperationModel> BuildOperations { get; set; }
    }
}
