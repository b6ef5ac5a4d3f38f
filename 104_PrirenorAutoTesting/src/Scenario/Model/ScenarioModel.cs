namespace Prirenor.AutoTesting.Scenario.Model
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Scenario Model
    /// </summary>
    internal class ScenarioModel
    {
        /// <summary>
        /// Gets or sets the scenario name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the scenario type
        /// </summary>
        [JsonProperty("type")]
        public ScenarioType Type { get; set; }

        /// <summary>
        /// Gets or sets the scenario version
        /// </summary>
        [JsonProperty("version")]
        public Version Version { get; set; }

        /// <summary>
        /// Gets or sets the scenario requests
        /// </summary>
        [JsonProperty("requests")]
        public List<ScenarioSectionModel> Requests { get; set; }

        /// <summary>
        ///  Gets or sets the data compare exclusions
        /// </summary>
        [JsonProperty("exclusions")]
        public List<string> DataAssertExclusions { get; set; }

        /// <summary>
        /// Load a scenario from a json
        /// </summary>
        /// <param name="scenarioJson">the scenario json</param>
        /// <returns>The scenario </returns>
        public static ScenarioModel Load(string scenarioJson)
        {
            // Assigned only inside the try so that any deserialization failure is rewrapped below;
            // a null or empty input yields null rather than throwing.
            ScenarioModel scenario;
            try
            {
                // The same shared settings are used by ToString, so a scenario written out can be
                // loaded back with identical enum and property handling.
                var serializerSettings = Utils.CreateSerializationSettings();
                scenario = JsonConvert.DeserializeObject<ScenarioModel>(scenarioJson, serializerSettings);
            }
            catch (Exception ex)
            {
                // Every failure, including errors thrown by the settings factory, surfaces as one
                // generic exception; the real cause is kept only as the inner exception.
                throw new Exception("Invalid json scenario", ex);
            }
            return scenario;
        }

        /// <summary>
        /// Write this object in json format
        /// </summary>
        /// <returns>A string formatted
        /// in json</returns>
        public override string ToString()
        {
            // Uses the same settings as Load so the output round-trips through Load.
            var serializerSettings = Utils.CreateSerializationSettings();
            return JsonConvert.SerializeObject(
                    this,
                    serializerSettings);
        }
    }
}
