using System;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// The assignation of a live-process task as the client sends it.
    /// </summary>
    public class AssignationVO
    {
        public Guid ProcessId { get; set; }

        public Guid TaskId { get; set; }
    }
}
