namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Runs an asynchronous document-management job, either by its numeric id or from an already
    /// loaded job object. When throwException is false, the default, callers should not rely on
    /// errors reaching them.
    /// </summary>
    public interface IAsynchECMProcessor
    {
        /// <summary>
        /// Runs the job.
        /// </summary>
        /// <param name="idAsyncECMJob">The id asynchronous ecm job.</param>
        /// <param name="throwException">if set to <c>true</c> [throw exception].</param>
        void RunJob(long idAsyncECMJob, bool throwException = false);

        /// <summary>
        /// Runs the job.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="throwException">if set to <c>true</c> [throw exception].</param>
        void RunJob(Prirenor.UtilCommon.Scheduler.VOs.BaseJob job, bool throwException = false);
    }
}
