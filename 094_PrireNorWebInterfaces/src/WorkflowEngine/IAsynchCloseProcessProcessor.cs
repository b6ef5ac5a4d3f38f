namespace PrireNor.Web.Interfaces.WorkflowEngine
{
    /// <summary>
    /// Values are not contiguous, so code must not step to the next stage by adding one.
    /// </summary>
    public enum ECloseProcessNextStep
    {
        /// <summary>
        /// Passing a step to CloseProcess resumes closing from that stage instead of the beginning.
        /// </summary>
        MoveToWFCaseCL = 1,
        CopyToWorkitemCL = 2,
        MoveToWorkitemCL = 4,
        MoveToPVCL = 5,
        DeleteTemporalCaseRelatedTables = 9,
        DeleteJob = 11,
        DeleteAsynchWorkitem = 12,
        DeleteScope = 13,
        DeleteCanceledEventsByExclusion = 14,
        DeleteCancelledWorkitems = 15,
        DeleteScheduledJobs = 16,
    }

    /// <summary>
    /// Interface for managing the <see cref="CloseProcess"/>
    /// </summary>
    public interface IAsynchCloseProcessProcessor
    {
        /// <summary>
        /// Method called by a task to close the process asynchronously.
        /// </summary>
        void CloseProcess(CloseProcessParam closeProcessParam);

        /// <summary>
        /// Method called by a task to close the process asynchronously.
        /// </summary>
        void CloseProcess(CloseProcessParam closeProcessParam, ECloseProcessNextStep nextStep);
    }
}
