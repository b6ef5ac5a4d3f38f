using PrireNor.Defs;

namespace PrireNor.WFES
{
    /// <summary>
    /// Error codes the work item manager throws with (ProcessException, WorkflowException).
    /// </summary>
    internal static class CErrors
    {
        /// <summary>A work item of the case could not be created.</summary>
        internal const BaseApplicationException.ENumberError PROC_EXCEPTION = BaseApplicationException.ENumberError.PROC_EXCEPTION;
        /// <summary>The task (or plan activity) of a work item does not exist.</summary>
        internal const BaseApplicationException.ENumberError INVALID_TASKDEFINITION = BaseApplicationException.ENumberError.INVALID_TASKDEFINITION;
    }
}
