/*
 * Describes a plain task as a JSON activity element. The activity, task, element and flow-node
 * type values are fixed strings. SetTaskValues copies the remaining properties from a process
 * Task. The JSON names come from the JsonProperty attributes, so renaming a C# property does not
 * change the output.
 */
using System;
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class AbstractTask : IActivityElement
    {

        //Activity parameters
        [JsonProperty(PropertyName = "activityType")]
        public string ActivityType { get { return "Task"; } }

        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get { return "Abstract"; } }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType{ get { return "AbstractTask"; } }

        [JsonProperty(PropertyName = "isForCompensation")]
        public bool IsForCompensation { get; set; }

        [JsonProperty(PropertyName = "startQuantity")]
        public int StartQuantity { get; set; }

        [JsonProperty(PropertyName = "completionQuantity")]
        public int CompletionQuantity { get; set; }

        // Flow element parameters
        [JsonProperty(PropertyName = "flowNodeType")]
        public string FlowNodeType { get{ return "Activity";} }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }


        /// <summary>
        /// Fills the element from the task. Start and completion quantities are always 1. Name and
        /// Id are both the task's Guid in its default string form, so the two fields always hold
        /// the same value.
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
