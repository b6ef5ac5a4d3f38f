using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Marks a report row that comes from an embedded (reusable) process and names the task of the
    /// parent process that calls it.
    /// </summary>
    public class EmbeddedInfo
    {
        [JsonProperty(PropertyName = "embedded")]
        public bool Embedded { get; set; }

        [JsonProperty(PropertyName = "taskGuid")]
        public string TaskGuid { get; set; }

        [JsonProperty(PropertyName = "taskId")]
        public int TaskId { get; set; }

        [JsonProperty(PropertyName = "parentProcessId")]
        public int ParentProcessId { get; set; }
    }

    /// <summary>
    /// Case counts of one process by state of time (on time, at risk, overdue).
    /// </summary>
    public class ProcessModel : IModel
    {
        [JsonProperty(PropertyName = "processId")]
        public int ProcessId { get; set; }

        [JsonProperty(PropertyName = "processName")]
        public string ProcessName { get; set; }

        [JsonProperty(PropertyName = "ontime")]
        public int Ontime { get; set; }

        [JsonProperty(PropertyName = "onrisk")]
        public int Onrisk { get; set; }

        [JsonProperty(PropertyName = "overdue")]
        public int Overdue { get; set; }

        [JsonProperty(PropertyName = "embedded", NullValueHandling = NullValueHandling.Ignore)]
        public EmbeddedInfo Embedded { get; set; }
    }

    /// <summary>
    /// One ProcessModel per process.
    /// </summary>
    public class ProcessListModel : IModel
    {
        [JsonProperty(PropertyName = "rows")]
        public List<ProcessModel> Rows { get; set; } = new List<ProcessModel>();
    }

    /// <summary>
    /// A path through the process (its transitions, coded "4,7,9") and the cases that took it.
    /// </summary>
    public class PathInformation
    {
        public PathInformation(int pathIndex, string codedPath)
        {
            PathIndex = pathIndex;
            CodedPath = codedPath;
        }

        public int PathIndex { get; }

        public string CodedPath { get; }

        public List<int> CaseList { get; } = new List<int>();

        public void AddCase(int idCase)
        {
            CaseList.Add(idCase);
        }
    }

    /// <summary>
    /// The most frequent paths of a process.
    /// </summary>
    public class PathInformationModel : IModel
    {
        [JsonProperty(PropertyName = "rows")]
        public List<FrequentPathsItemModel> Rows { get; set; } = new List<FrequentPathsItemModel>();
    }

    public class FrequentPathsItemModel
    {
        [JsonProperty(PropertyName = "pathIndex")]
        public int PathIndex { get; set; }

        [JsonProperty(PropertyName = "cases")]
        public int Cases { get; set; }

        /// <summary>
        /// Guids of the tasks along the path.
        /// </summary>
        [JsonProperty(PropertyName = "codedPath")]
        public List<string> CodedPath { get; set; }
    }

    /// <summary>
    /// Processes (workflow versions) the user may analyse.
    /// </summary>
    public class ProcessComponentModel
    {
        [JsonProperty(PropertyName = "processes")]
        public List<ProcessComponent> Processes { get; set; } = new List<ProcessComponent>();
    }

    public class ProcessComponent
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Processes with their versions, newest first.
    /// </summary>
    public class ProcessComponentVersionModel
    {
        [JsonProperty(PropertyName = "processes")]
        public List<ProcessComponentVersion> Processes { get; set; } = new List<ProcessComponentVersion>();
    }

    public class ProcessComponentVersion
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "process")]
        public List<ProcessVersion> Process { get; set; }
    }

    public class ProcessVersion
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }
    }
}
