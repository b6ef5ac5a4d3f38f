using System;
using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// A work item of a live-process case: as the start service hands it to the client (workflow,
    /// task, display name, due date, task type) and as the engine reads it back by task (entry date, state).
    /// </summary>
    public class AdhocWorkitem
    {
        public Guid IdWorkflow { get; set; }

        public long IdWorkitem { get; set; }

        public int IdCase { get; set; }

        public int IdTask { get; set; }

        public string DisplayName { get; set; }

        public string EstimatedSolutionDate { get; set; }

        public string TaskType { get; set; }

        public DateTime? WiEntryDate { get; set; }

        public EWorkItemState? WorkItemState { get; set; }
    }
}
