/*
 * Call activity element for JSON output. It is built like the abstract task element, but uses
 * CallActivity as both its activity type and element type and has no task type property.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ReusableSubProcess : IActivityElement
    {
        
        //Activity parameters
        [JsonProperty(PropertyName = "activityType")]
        public string ActivityType { get { return "CallActivity"; } }

       
        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get { return "CallActivity"; } }

        [JsonProperty(PropertyName = "isForCompensation")]
        public bool IsForCompensation { get; set; }

        [JsonProperty(PropertyName = "startQuantity")]
        public int StartQuantity { get; set; }

        [JsonProperty(PropertyName = "completionQuantity")]
        public int CompletionQuantity { get; set; }

        // Flow element parameters
        [JsonProperty(PropertyName = "flowNodeType")]
        public string FlowNodeType { get { return "Activity"; } }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }


        /// <summary>
        /// Quantities are fixed at 1, and the compensation flag and display name come from the
        /// task. Name and Id both hold the task Guid string.
        /// </summary>
        public void SetTaskValues(Task task)
        {
            IsForCompensation = task.IsCompensation;
            StartQuantity = 1;
            CompletionQuantity = 1;
            DisplayName = task.DisplayName;
            Name = task.Guid.ToString();
            Id = task.Guid.ToString();
        }
    }
}
