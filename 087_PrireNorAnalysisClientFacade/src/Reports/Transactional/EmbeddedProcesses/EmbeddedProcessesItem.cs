/*
 * Plain data holder for an embedded process's task and its parent and embedded workflow ids and
 * guids.
 */
namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class EmbeddedProcessesItem
    {
        public int TaskId { get; set; }
        public string TaskGuid { get; set; }
        public int EmbeddedWorkflowId { get; set; }
        public string ParentProcessGuid { get; set; }
        public int ParentProcessId { get; set; }
        public string EmbeddedWorkflowGuid { get; set; }
    }
}
