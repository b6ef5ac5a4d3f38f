/*
 * Builds the JSON shape of an event-based gateway. SetTaskValues copies the Task's singleton flag
 * and task type, along with the identity fields that the other gateway shapes also carry.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class EventBasedGateway : IGatewayElement
    {
        [JsonProperty(PropertyName = "instantiate")]
        public bool Instantiate { get; set; }

        [JsonProperty(PropertyName = "eventGatewayType")]
        public string EventGatewayType { get; set; }

        [JsonProperty(PropertyName = "gatewayType")]
        public string GatewayType => "EventBased";

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType => nameof(EventBasedGateway);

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
            // instantiate mirrors the Task's IsSingleton flag.
            Instantiate = task.IsSingleton;
            // eventGatewayType holds the string form of the Task's TaskType value.
            EventGatewayType = task.TaskType.ToString();

            // The remaining fields follow the same rule as the other gateways: a fixed
            // "Unspecified" direction, and the Guid text for both Id and Name.
            GatewayDirection = "Unspecified";
            Id = task.Guid.ToString();
            Name = task.Guid.ToString();
            DisplayName = task.DisplayName;
        }
    }
}
