/*
 * Builds the JSON shape of a complex gateway node. Its fixed type labels come from read-only
 * properties, and SetTaskValues fills the remaining fields from a Task.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ComplexGateway : IGatewayElement
    {
        [JsonProperty(PropertyName = "gatewayType")]
        public string GatewayType => "Complex";

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType => nameof(ComplexGateway);

        [JsonProperty(PropertyName = "flowNodeType")]
        public string FlowNodeType => "Gateway";

        [JsonProperty(PropertyName = "gatewayDirection")]
        public string GatewayDirection { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        public void SetTaskValues(Task task)
        {
            // The direction is always "Unspecified"; nothing on the Task is read for it.
            GatewayDirection = "Unspecified";
            // Id and Name both get the Guid's default string form, so the two JSON fields always
            // match.
            Id = task.Guid.ToString();
            Name = task.Guid.ToString();
            DisplayName = task.DisplayName;
        }
    }
}
