using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Definitions
{
	/// <summary>
	/// Resource entry exchanged with the web editor as JSON; the JsonProperty names must match the
	/// camel-case keys the page script uses.
	/// </summary>
	internal class ResourceDefinition
	{
        /// <summary>
        /// Gets or sets the resource id.
        /// </summary>
        /// <value>The resource id.</value>
        [JsonProperty(PropertyName = "resourceId")]
        public string ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }
	}
}
