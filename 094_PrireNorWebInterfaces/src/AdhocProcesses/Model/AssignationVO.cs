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

        // The assignation the live-process designer sends (017's LiveProcessAssignationService): the
        // performer type chosen, the predefined assignee, the method, the users and groups, and the
        // process property that holds the assignee.
        public Prirenor.Metadata.ProcessEngine.Assignations.PerformersType? SelectedPerformerType { get; set; }

        public Prirenor.Metadata.Process.AdHoc.PredefinedAssignationType? PredefinedAssignationType { get; set; }

        public Prirenor.Metadata.ProcessEngine.Assignations.AssignationMethod Method { get; set; }

        public System.Collections.Generic.List<int> Users { get; set; }

        public System.Collections.Generic.List<Guid> Groups { get; set; }

        public Prirenor.Metadata.Process.AdHoc.AdhocDataSchemaProperty SelectedProperty { get; set; }
    }
}
