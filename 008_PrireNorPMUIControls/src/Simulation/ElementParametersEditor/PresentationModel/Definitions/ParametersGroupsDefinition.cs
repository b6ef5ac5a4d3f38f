/*
 * Plain classes that Newtonsoft.Json maps to and from a JSON file of parameter groups, each with
 * an internal name, display name, optional description and parameter list, plus the texts an
 * enumeration template uses for adding, removing and listing its elements.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    /// <summary>
    /// Class definition to take from json file paramasuers groups
    /// </summary>
    public class ParametersGroupDefinition
    {
        [JsonProperty(PropertyName = "groupInternalName")]
        public string GroupInternalName { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// A null description is left out when serializing, and a JSON null leaves the property
        /// unchanged when reading.
        /// </summary>
        [JsonProperty(PropertyName = "description", NullValueHandling= NullValueHandling.Ignore)]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "parameters")]
        public ParameterListDefinition Parameters { get; set; }
    }

    public class ParametersGroupsDefinition
    {
        [JsonProperty(PropertyName = "groups", NullValueHandling = NullValueHandling.Ignore)]
        public List<ParametersGroupDefinition> ParametersGroups { get; set; }
    }

    public class EnumerationTemplateTexts
    {
        [JsonProperty(PropertyName = "add")]
        public string Add { get; set; }

        [JsonProperty(PropertyName = "remove")]
        public string Remove { get; set; }

        [JsonProperty(PropertyName = "enumerationElements")]
        public string EnumerationElements { get; set; }
    }
}
