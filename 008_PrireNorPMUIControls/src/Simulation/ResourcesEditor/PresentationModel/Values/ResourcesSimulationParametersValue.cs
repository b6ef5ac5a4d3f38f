/*
 * JSON payload of resource simulation parameters: availability and cost lists, serialized by
 * Newtonsoft.Json under the camelCase keys given in each JsonProperty attribute.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values
{
    internal class ResourcesSimulationParametersValue
    {
        [JsonProperty(PropertyName = "resourcesAvailabilityValues")]
        public List<AvailabilityValues> ResourcesAvailabilityValues { get; set; }

        [JsonProperty(PropertyName = "resourcesCostsValues")]
        public List<CostsValues> ResourcesCostsValues { get; set; }
    }
}
