using Newtonsoft.Json;

namespace Prirenor.AutoTesting.Scenario.Model
{
    public class ScenarioHeaderModel
    {
        /// <summary>
        /// Action Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Scenario type
        /// </summary>
        [JsonProperty("type")]
        public ScenarioType Type { get; set; }

        /// <summary>
        /// To the string.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Serializing
            JsonSerializerSettings setting = Utils.CreateSerializationSettings();
            // Serialization uses the shared settings from Utils, so names follow the JsonProperty
            // attributes "name" and "type".
            return JsonConvert.SerializeObject(this, setting);
        }
    }
}
