using System;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    /// Workflow definition
    /// </summary>
    public class WorkflowModel
    {
        /// <summary>
        /// Workflow class general identifier
        /// </summary>
        public Guid GuidWfClass { get; set; }

        /// <summary>
        /// Workflow class identifier
        /// </summary>
        public int IdWfClass { get; set; }

        /// <summary>
        /// Workflow identifier
        /// </summary>
        public int IdWorkflow { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Workflow class name
        /// </summary>
        public string WfClassDisplayName { get; set; }
    }
}
