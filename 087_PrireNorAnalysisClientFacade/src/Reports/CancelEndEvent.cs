/*
 * Cancel end event for JSON output. The node, event and element type strings are fixed.
 * SetTaskValues copies the task's display name, Guid-based ids and throw flag, then attaches one
 * Cancel event definition.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class CancelEndEvent : IEventElement
    {

        //EventElement parameters
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType { get { return "Event"; } }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType { get { return "End"; } }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get { return "CancelEnd"; } }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        // Flow element parameters
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

		[JsonProperty(PropertyName = "eventDefinitions")]
		public List<EventDefinition> EventDefinitions { get; set; }



		/// <summary>
		/// Each call replaces EventDefinitions with a new list, so calling it twice still leaves
		/// exactly one Cancel definition. A null IsThrow on the task becomes false.
		/// </summary>
		public void SetTaskValues(Task task)
		{
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
			IsThrow = task.IsThrow ?? false;
			EventDefinitions = new List<EventDefinition>();
			var cancelDef = new EventDefinition() { EventDefinitionType = "Cancel" };
			EventDefinitions.Add(cancelDef);
		}
    }
}
