/*
 * JSON models for reusable processes: a process's id, guid and name; a list that pairs tasks with
 * reusable processes; and a task type model that can carry such a process.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade
{

    public class ReusableProcess : IModel
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }

    public class ReusableProcessesInfo
    {
        /// <summary>
        /// The list starts empty, so Processes is not null on a new instance.
        /// </summary>
        public ReusableProcessesInfo()
        {
            Processes = new List<ReusableProcessInfo>();
        }

        public List<ReusableProcessInfo> Processes { get; set; }
    }


    public class ReusableProcessInfo
    {
        /// <summary>
        /// Both parts are created up front, so callers can fill in their fields without null
        /// checks.
        /// </summary>
        public ReusableProcessInfo()
        {
            Task = new TaskDefinition();
            ReusableProcess = new ReusableProcess();
        }

        public TaskDefinition Task { get; set; }

        public ReusableProcess ReusableProcess { get; set; }
    }

    /// <summary>
    /// This class has no JsonProperty attributes, so Json.NET uses the property names as they
    /// stand.
    /// </summary>
    public class TaskDefinition
    {
        public int Id { get; set; }

        public string Guid { get; set; }
    }

    public class TaskTypeModel : IModel
    {
        /// <summary>
        /// A null type or process is left out of the JSON entirely.
        /// </summary>
        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "reusableProcess", NullValueHandling = NullValueHandling.Ignore)]
        public ReusableProcess Process { get; set; }
    }
}
