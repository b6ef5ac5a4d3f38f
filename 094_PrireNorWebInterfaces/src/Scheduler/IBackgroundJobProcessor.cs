using Prirenor.Interfaces.Scheduler;
using Hangfire.Server;
using System;
using JobVO = Prirenor.UtilCommon.Scheduler.VOs.JobVO;

namespace PrireNor.Web.Interfaces.Scheduler
{
    /// <summary>
    /// IBackgroundJobProcessor class, implement the class that manage the method for registering jobs in Hangfire
    /// </summary>
    public interface IBackgroundJobProcessor
    {
        /// <summary>
        /// PerformContext is a Hangfire type, so this is called within a Hangfire job execution.
        /// </summary>
        void ProcessJob(PerformContext backgroundJobContext, JobVO jobInfo);
        /// <summary>
        /// jobId is untyped, backgroundJobId is a string, and dNextRunTime is null when omitted.
        /// </summary>
        void SetPrirenorJobLog(object jobId, string backgroundJobId, DateTime? dNextRunTime = null);
        string GetBackgroundJobId(object jobId);
        DateTime GetNextRuntime(JobVO job);
        /// <summary>
        /// Retries an RPA job (072's CaseHandlerFacade); gives "result" and "rpaMessage".
        /// </summary>
        System.Collections.Generic.Dictionary<string, object> RetryProcessRPAJob(PerformContext backgroundJobContext, JobVO jobInfo, Prirenor.UtilCommon.Scheduler.Interfaces.CJob oJob);
    }
}
