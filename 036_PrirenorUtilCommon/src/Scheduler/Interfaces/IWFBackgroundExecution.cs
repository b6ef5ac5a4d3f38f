using Hangfire.Server;
using System.Runtime.CompilerServices;
using Prirenor.UtilCommon.Scheduler.VOs;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe the behavior of a Class in order to be a WFBackground Execution
    /// </summary>
    public interface IWFBackgroundExecution
    {
        /// <summary>
        /// Does the asynch executions job.
        /// </summary>
        /// <param name="backgroundJobContext">The background job context.</param>
        /// <param name="asynchWorkitemInfo">The asynch workitem information.</param>
        void DoAsynchExecutionsJob(PerformContext backgroundJobContext, AsynchWorkitemVO asynchWorkitemInfo);
    }
}
