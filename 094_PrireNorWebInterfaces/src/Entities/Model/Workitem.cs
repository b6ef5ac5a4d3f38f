using Newtonsoft.Json;
using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    /// <summary>
    /// Holds the identifiers of one work item: its own id, case, scope, task id and GUID, process
    /// trigger GUID and task type.
    /// </summary>
    public class Workitem
    {
        public int Id { get; set; }
        public int IdCase { get; set; }
        public int IdScope { get; set; }
        public int IdTask { get; set; }
        public System.Guid GuidTask { get; set; }
        public System.Guid GuidProcessTrigger { get; set; }
        public ETaskType TaskType { get; set; }

        /// <summary>
        /// The arguments come in a different order from the properties: guidTask comes before
        /// idTask.
        /// </summary>
        public Workitem(int id, int idCase, int idScope, System.Guid guidTask, int idTask, System.Guid guidProcessTrigger, ETaskType taskType)
        {
            this.Id = id;
            this.IdCase = idCase;
            this.IdScope = idScope;
            this.GuidTask = guidTask;
            this.IdTask = idTask;
            this.GuidProcessTrigger = guidProcessTrigger;
            this.TaskType = taskType;
        }
    }
}
