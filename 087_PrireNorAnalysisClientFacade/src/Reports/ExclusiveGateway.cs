/*
 * Builds the JSON shape of an exclusive gateway, with a markerVisible flag on top of the fields
 * the other gateway shapes carry. SetTaskValues fills it from a Task.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ExclusiveGateway : IGatewayElement
    {
        [JsonProperty(PropertyName = "markerVisible")]
        public bool MarkerVisible { get; set; }

        [JsonProperty(PropertyName = "gatewayType")]
        public string GatewayType => "Exclusive";

        /// <summary>
        /// This is a literal rather than nameof, so renaming the class does not change the
        /// serialized value.
        /// </summary>
        [JsonProperty(PropertyName = "elementType")]
        public string ElementType => "ExclusiveGateway";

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
            // The marker flag is always false, whatever the Task holds; the direction is fixed to
            // "Unspecified".
            MarkerVisible = false;
            GatewayDirection = "Unspecified";
            Id = task.Guid.ToString();
            Name = task.Guid.ToString();
            DisplayName = task.DisplayName;
        }
    }
}
