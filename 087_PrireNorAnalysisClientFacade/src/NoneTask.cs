/*
 * JSON shape of a plain task seen as a flow activity: it has fixed type tags, plus values and a
 * help link that SetTaskValues copies from a process task.
 */
using PrireNor.Analysis.ClientFacade.Reports;
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade
{
    internal class NoneTask : IActivityElement, IFlowElement
    {
        /// <summary>
        /// The type tags have only getters that return constants, so every instance serializes the
        /// same activityType, taskType, elementType and flowNodeType.
        /// </summary>
        [JsonProperty(PropertyName = "activityType")]
        public string ActivityType
        {
            get { return "Task"; }
        }

        [JsonProperty(PropertyName = "taskType")]
        public string TaskType
        {
            get { return "None"; }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get { return "NoneTask"; }
        }

        [JsonProperty(PropertyName = "isForCompensation")]
        public bool IsForCompensation { get; set; }

        [JsonProperty(PropertyName = "startQuantity")]
        public int StartQuantity { get; set; }

        [JsonProperty(PropertyName = "completionQuantity")]
        public int CompletionQuantity { get; set; }

        [JsonProperty(PropertyName = "flowNodeType")]
        public string FlowNodeType
        {
            get { return "Activity"; }
        }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "helpUrl")]
        public string HelpUrl { get; set; }

        /// <summary>
        /// Fills every settable property from task, which must not be null. Start and completion
        /// quantities are always 1, and Name and Id both hold the task's guid as text.
        /// </summary>
        public void SetTaskValues(Task task)
        {
            IsForCompensation = task.IsCompensation;
            StartQuantity = 1;
            CompletionQuantity = 1;
            DisplayName = task.DisplayName;
            Name = task.Guid.ToString();
            Id = task.Guid.ToString();
            // A missing help URL becomes an empty string, so helpUrl is written as "" rather than
            // null.
            HelpUrl = task.UrlHelp == null ? "" : task.UrlHelp;
        }
    }
}
