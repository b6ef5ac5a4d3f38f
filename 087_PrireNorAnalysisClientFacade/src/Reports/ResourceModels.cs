/*
 * Shapes the JSON returned by the resource and task-state reports. Each class is a plain property
 * bag, and the JsonProperty names, not the C# names, fix the keys clients read. Renaming a C#
 * property leaves the JSON unchanged, but changing a PropertyName breaks consumers. The list
 * reports wrap their rows in an IModel whose collection holds one entry per user, task or date.
 * ResourceUserItem extends the task row, so both resource reports carry the same three count
 * fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Work items of each user and task by state of time.
    /// </summary>
    public class ResourceTaskModel : IModel
    {
        /// <summary>
        /// Starts as an empty list, so a report with no rows serializes as an empty array, and code
        /// filling it can call Add without first creating the list.
        /// </summary>
        [JsonProperty(PropertyName = "items")]
        public List<ResourceTaskItem> Items { get; set; } = new List<ResourceTaskItem>();
    }

    public class ResourceTaskItem
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "fullName")]
        public string FullName { get; set; }

        [JsonProperty(PropertyName = "idTask")]
        public int IdTask { get; set; }

        [JsonProperty(PropertyName = "guidTask")]
        public string GuidTask { get; set; }

        [JsonProperty(PropertyName = "taskName")]
        public string TaskName { get; set; }

        /// <summary>
        /// These keys are camelCase ("onTime", "onRisk"), while TaskPieModel and TaskModel spell
        /// the same counts in lower case ("ontime", "onrisk"), so a client must read each model by
        /// its own keys.
        /// </summary>
        [JsonProperty(PropertyName = "onTime")]
        public int OnTime { get; set; }

        [JsonProperty(PropertyName = "onRisk")]
        public int OnRisk { get; set; }

        [JsonProperty(PropertyName = "overdue")]
        public int Overdue { get; set; }
    }

    /// <summary>
    /// Work items of each user, task and process by state of time.
    /// </summary>
    public class ResourceUserModel : IModel
    {
        [JsonProperty(PropertyName = "items")]
        public List<ResourceUserItem> Items { get; set; } = new List<ResourceUserItem>();
    }

    /// <summary>
    /// Inherits every ResourceTaskItem property with its JSON name, so a user row serializes as one
    /// flat object: the task fields plus processId and processName.
    /// </summary>
    public class ResourceUserItem : ResourceTaskItem
    {
        [JsonProperty(PropertyName = "processId")]
        public int ProcessId { get; set; }

        [JsonProperty(PropertyName = "processName")]
        public string ProcessName { get; set; }
    }

    /// <summary>
    /// Work items by state of time (the three slices of a pie).
    /// </summary>
    public class TaskPieModel : IModel
    {
        /// <summary>
        /// The three counts are independent settable integers; nothing here checks them against
        /// each other or against the per-task rows.
        /// </summary>
        [JsonProperty(PropertyName = "ontime")]
        public int Ontime { get; set; }

        [JsonProperty(PropertyName = "onrisk")]
        public int Onrisk { get; set; }

        [JsonProperty(PropertyName = "overdue")]
        public int Overdue { get; set; }
    }

    /// <summary>
    /// Work items falling due, one row per due date.
    /// </summary>
    public class TasksGoingOverdueModel : IModel
    {
        /// <summary>
        /// Has no initializer, unlike Items in the resource models, so it stays null until
        /// assigned, and a builder must create the list before adding rows.
        /// </summary>
        [JsonProperty(PropertyName = "rows")]
        public List<TasksGoingOverdue> Rows { get; set; }
    }

    public class TasksGoingOverdue
    {
        [JsonProperty(PropertyName = "daysLeft")]
        public int DaysLeft { get; set; }

        [JsonProperty(PropertyName = "tasks")]
        public int Tasks { get; set; }

        [JsonProperty(PropertyName = "dueDate")]
        public DateModel DueDate { get; set; }
    }

    /// <summary>
    /// Work items of each task of a process by state of time.
    /// </summary>
    internal class TaskListModel : IModel
    {
        /// <summary>
        /// Like Rows in TasksGoingOverdueModel, this starts null and must be assigned before rows
        /// are added.
        /// </summary>
        [JsonProperty(PropertyName = "rows")]
        public List<TaskModel> Rows { get; set; }
    }

    internal class TaskModel
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }

        [JsonProperty(PropertyName = "taskType")]
        public TaskTypeModel TaskType { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "ontime")]
        public int Ontime { get; set; }

        [JsonProperty(PropertyName = "onrisk")]
        public int Onrisk { get; set; }

        [JsonProperty(PropertyName = "overdue")]
        public int Overdue { get; set; }
    }
}
