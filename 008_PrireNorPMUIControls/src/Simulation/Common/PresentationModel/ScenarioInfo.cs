using PrireNor.PM.BusinessEntities;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel
{
    /// <summary>
    /// Contains scenario information
    /// </summary>
    public class ScenarioInfo
    {
        /// <summary>
        /// Scenario name
        /// </summary>
        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// Scenario description
        /// </summary>
        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

         /// <summary>
        /// Scenario time unit
        /// </summary>
        [JsonProperty(PropertyName = "timeUnit", NullValueHandling = NullValueHandling.Ignore)]
        public string TimeUnit { get; set; }

        /// <summary>
        /// Scenario duration
        /// </summary>
        [JsonProperty(PropertyName = "duration", NullValueHandling = NullValueHandling.Ignore)]
        public string Duration { get; set; }

        /// <summary>
        /// Name text
        /// </summary>
        [JsonProperty(PropertyName = "nameText", NullValueHandling = NullValueHandling.Ignore)]
        public string NameText { get; set; }
        
        /// <summary>
        /// Description text
        /// </summary>
        [JsonProperty(PropertyName = "descriptionText", NullValueHandling = NullValueHandling.Ignore)]
        public string DescriptionText { get; set; }

        /// <summary>
        /// Time Unit text
        /// </summary>
        [JsonProperty(PropertyName = "timeUnitText", NullValueHandling = NullValueHandling.Ignore)]
        public string TimeUnitText { get; set; }
        
        /// <summary>
        /// Duration text
        /// </summary>
        [JsonProperty(PropertyName = "durationText", NullValueHandling = NullValueHandling.Ignore)]
        public string DurationText { get; set; }
        
        /// <summary>
        /// Title text
        /// </summary>
        [JsonProperty(PropertyName = "titleText", NullValueHandling = NullValueHandling.Ignore)]
        public string TitleText { get; set; }

    }
}
