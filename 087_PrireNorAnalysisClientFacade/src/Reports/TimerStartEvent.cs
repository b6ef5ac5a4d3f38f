/*
 * Builds the JSON shape of a timer start event. Alongside the identity fields and flags,
 * SetTaskValues attaches a single timer event definition built from fixed values.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class TimerStartEvent : IEventElement
    {
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType => "Event";

        [JsonProperty(PropertyName = "eventType")]
        public string EventType => "Start";

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType => "TimerStart";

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

        [JsonProperty(PropertyName = "eventDefinitions")]
        public List<EventDefinition> EventDefinitions { get; set; }

        public void SetTaskValues(Task task)
        {
            DisplayName = task.DisplayName;
            Name = task.Guid.ToString();
            Id = task.Guid.ToString();
            // A null IsThrow becomes false, and isInterrupting comes from IsTransactional.
            IsThrow = task.IsThrow ?? false;
            IsInterrupting = task.IsTransactional;

            // A new list is created on every call, so calling SetTaskValues again replaces the
            // list rather than appending to it; the list then holds exactly one entry.
            EventDefinitions = new List<EventDefinition>();
            // Both definition values are fixed strings, type "Timer" with a "timeCycle" timer
            // kind; nothing about the timer is read from the Task.
            var timerDefinition = new EventDefinition() { EventDefinitionType = "Timer", TimerDefinitionType = "timeCycle" };

            EventDefinitions.Add(timerDefinition);
        }
    }
}
