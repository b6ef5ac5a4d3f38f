using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Common.PresentationModel
{
    /// <summary>
    /// Base object in order to represent an Id = Name relashionship
    /// </summary>
    public class IdNameItem
    {
        /// <summary>
        /// A null Id or Name is left out of the JSON instead of being written as null.
        /// </summary>
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
    }
}
