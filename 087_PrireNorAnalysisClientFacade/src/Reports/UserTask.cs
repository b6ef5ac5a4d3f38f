/*
 * Builds the JSON shape of a user task activity. SetTaskValues copies the compensation flag,
 * identity and display name from a Task and sets fixed quantities.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class UserTask : IActivityElement
    {
        [JsonProperty(PropertyName = "activityType")]
        public string ActivityType => "Task";

        /// <summary>
        /// Serialized as taskType with the fixed value "User"; it does not depend on the Task's own
        /// TaskType.
        /// </summary>
        [JsonProperty(PropertyName = "taskType")]
        public string TaskType => "User";

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType => nameof(UserTask);

        [JsonProperty(PropertyName = "isForCompensation")]
        public bool IsForCompensation { get; set; }

        [JsonProperty(PropertyName = "startQuantity")]
        public int StartQuantity { get; set; }

        [JsonProperty(PropertyName = "completionQuantity")]
        public int CompletionQuantity { get; set; }

        [JsonProperty(PropertyName = "flowNodeType")]
        public string FlowNodeType => "Activity";

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        public void SetTaskValues(Task task)
        {
            // isForCompensation mirrors the Task's IsCompensation flag.
            IsForCompensation = task.IsCompensation;
            // Start and completion quantities are always 1, whatever the Task holds.
            StartQuantity = 1;
            CompletionQuantity = 1;
            DisplayName = task.DisplayName;
            // Id and Name both get the Guid text, so the two fields always match.
            Name = task.Guid.ToString();
            Id = task.Guid.ToString();
        }
    }
}
