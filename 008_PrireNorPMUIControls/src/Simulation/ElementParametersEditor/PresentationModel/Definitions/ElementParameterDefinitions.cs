/*
 * Plain JSON shapes for a list of resources, each with a BPMN id and a name, mapped by
 * Newtonsoft.Json to lower-camel keys.
 */
namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Resource Definitions
    /// </summary>
    public class ResourcesDefinition
    {
        /// <summary>
        /// Left null, not empty, when the JSON has no resources key.
        /// </summary>
        [JsonProperty(PropertyName = "resources")]
        public List<ResourceDefinition> Resources { get; set; }
    }

    /// <summary>
    /// Resource definition.
    /// </summary>
    public class ResourceDefinition
    {
        [JsonProperty(PropertyName = "bpmnId")]
        public string BpmnId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
