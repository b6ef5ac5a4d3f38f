/*
 * Builds the JSON shape of an inclusive gateway, which the gateway factory also uses for end-scope
 * gateways. Fixed labels are read-only properties, and SetTaskValues fills the rest from a Task.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class InclusiveGateway : IGatewayElement
    {
        [JsonProperty(PropertyName = "gatewayType")]
        public string GatewayType => "Inclusive";

        /// <summary>
        /// Uses nameof, so renaming the class changes the serialized elementType.
        /// </summary>
        [JsonProperty(PropertyName = "elementType")]
        public string ElementType => nameof(InclusiveGateway);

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
            // The direction is fixed, and Id and Name share the same Guid text.
            GatewayDirection = "Unspecified";
            Id = task.Guid.ToString();
            Name = task.Guid.ToString();
            DisplayName = task.DisplayName;
        }
    }
}
