/*
 * Plain holder of a process's name, id and guid, together with its workflow class id and guid.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class WorkflowInformationModel
    {
        public string ProcessName { get; set; }

        public int ProcessId { get; set; }

        public string ProcessGuid { get; set; }

        public int WfClassId { get; set; }

        public string WfClassGuid { get; set; }
    }
}
