/*
 * Builds the JSON shape of a plain start event. SetTaskValues copies the identity, the display
 * name and three flags from a Task.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class NoneStartEvent : IEventElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType => "Event";

        [JsonProperty(PropertyName = "eventType")]
        public string EventType => "Start";

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType => "NoneStart";

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "isInterrupting")]
        public bool IsInterrupting { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        public void SetTaskValues(Task task)
        {
            DisplayName = task.DisplayName;
            Name = task.Guid.ToString();
            Id = task.Guid.ToString();
            // parallelMultiple mirrors the Task's IsMultiple flag directly.
            ParallelMultiple = task.IsMultiple;
            // A null IsThrow is written as false, so the JSON field is never null.
            IsThrow = task.IsThrow ?? false;
            // isInterrupting is taken from the Task's IsTransactional flag.
            IsInterrupting = task.IsTransactional;
        }
    }
}
