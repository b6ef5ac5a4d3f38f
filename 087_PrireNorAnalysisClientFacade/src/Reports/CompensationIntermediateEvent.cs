/*
 * Compensation boundary event for JSON output. The type strings are fixed. SetTaskValues copies
 * the task's display name, Guid-based ids and flags, builds the attachedToRef reference and adds
 * one Compensation event definition.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class CompensationIntermediateEvent : IEventElement
    {
        //EventElement parameters
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType { get { return "Event"; } }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType { get { return "Boundary"; } }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get { return "CompensationIntermediate"; } }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }

        [JsonProperty(PropertyName = "cancelActivity")]
        public bool CancelActivity { get; set; }

        [JsonProperty(PropertyName = "attachedToRef")]
        public PrirenorReference AttachedToRef { get; set; }

        [JsonProperty(PropertyName = "parallelMultiple")]
        public bool ParallelMultiple { get; set; }

        // Flow element parameters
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
			IsThrow = task.IsThrow ?? false;
			// ParallelMultiple takes the task's IsMultiple flag and CancelActivity takes its
			// IsCompensation flag. IsThrow is false when the task leaves it null.
			ParallelMultiple = task.IsMultiple;
			CancelActivity = task.IsCompensation;
			// Both the outer reference and its inner Reference are created here before Ref is set.
			// Ref holds the task's own Guid string, the same value as Id.
			AttachedToRef = new PrirenorReference();
			AttachedToRef.Baref = new Reference();
			AttachedToRef.Baref.Ref = task.Guid.ToString();

			// A fresh list is made on each call, so the event ends with exactly one Compensation
			// definition.
			EventDefinitions = new List<EventDefinition>();
			var compensationDef = new EventDefinition() { EventDefinitionType = "Compensation" };
			EventDefinitions.Add(compensationDef);
		}
    }
}
