namespace Prirenor.AutoTesting.Scenario.Model
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Represents the scenario section
    /// </summary>
    internal class ScenarioSectionModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioSectionModel"/> class.
        /// </summary>
        public ScenarioSectionModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioSectionModel"/> class.
        /// </summary>
        /// <param name="displayName">Name of the display</param>
        /// <param name="action">The action</param>
        /// <param name="inputParams">Input params</param>
        /// <param name="assertions">Assertions</param>
        /// <param name="url">Url</param>
        public ScenarioSectionModel(
            string displayName,
            string action,
            Dictionary<string, string> inputParams,
            IList<AssertionModel> assertions,
            string url)
        {
            // The display name is stored as TaskName, which serializes under the "taskName" key.
            TaskName = displayName;
            Action = action;
            InputParams = inputParams;
            // The list is stored by reference, so later changes made by the caller show through
            // this section.
            Assert = assertions;
            Url = url;
        }

        /// <summary>
        /// Gets or sets the name of this section
        /// </summary>
        [JsonProperty("taskName")]
        public string TaskName { get; set; }

        /// <summary>
        /// Gets or sets the action contained in this section
        /// </summary>
        [JsonProperty("action")]
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the params
        /// </summary>
        [JsonProperty("params")]
        public Dictionary<string, string> InputParams { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is the last section successful
        /// </summary>
        [JsonIgnore]
        public bool Success { get; set; }

        /// <summary>
        /// Gets or sets the assert
        /// </summary>
        [JsonProperty("assert")]
        public IList<AssertionModel> Assert { get; set; }

        /// <summary>
        /// Gets or sets the URL
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the request count
        /// </summary>
        [JsonProperty("requestCount")]
        public int RequestCount { get; set; }

        /// <summary>
        /// Load a <see cref="ScenarioSectionModel"/> from a JObject
        /// </summary>
        /// <param name="action"><see cref="JObject"/> from which the object gets loaded</param>
        /// <returns>The <see cref="ScenarioSectionModel"/> loaded from a json string</returns>
        public static ScenarioSectionModel Load(JObject action)
        {
            // Round-trips through text so both overloads share one deserialization path.
            return Load(action.ToString());
        }

        /// <summary>
        /// Load a <see cref="ScenarioSectionModel"/> from a json
        /// </summary>
        /// <param name="action">action json</param>
        /// <returns>The <see cref="ScenarioSectionModel"/> loaded from a json string</returns>
        public static ScenarioSectionModel Load(string action)
        {
            // Uses default serializer settings, not the shared scenario settings, so enum and
            // property handling may differ from ScenarioModel.Load. Success is JsonIgnore'd and
            // always starts false here; a literal "null" input returns null.
            var metadataAction = JsonConvert.DeserializeObject<ScenarioSectionModel>(action);
            return metadataAction;
        }
    }
}
