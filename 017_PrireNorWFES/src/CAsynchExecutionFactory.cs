using System.Data;
using PrireNor.WFES.WFE;
using Prirenor.UtilCommon.Scheduler.VOs;

namespace PrireNor.WFES
{
    /// <summary>
    /// Factory for creation one asynch execution object that will be executing
    /// depending on execution type (case creation, asynch workitem, asynch subprocess)
    /// </summary>
    internal class CAsynchExecutionFactory
    {
        /// <summary>
        /// Factory for creation one asynch execution object that will be executing
        /// depending on execution type (case creation, asynch workitem, asynch subprocess)
        /// </summary>
        /// <param name="asynchVO"></param>
        /// <param name="process"></param>
        /// <returns></returns>
        internal static IAsynchExecution createAsynchExecutor(CAsynchExecution asynchVO, CProcess process)
        {
            // Any Type not listed here falls through to the workitem executor. The process
            // argument is not used to make the choice.
            switch (asynchVO.Type)
            {
                case EAsynchExecutionType.SubProcessCreation:
                    return new CAsynchSubProcess();
                case EAsynchExecutionType.CasesCreation:
                    return new CAsynchCasesCreator();
                default:
                case EAsynchExecutionType.AsynchWorkitem:
                    return new CAsynchWorkitem();
            }
        }

        /// <summary>
        /// Creates an instance for async execution from datarow
        /// </summary>
        /// <param name="drAsynchExecution"></param>
        /// <param name="process"></param>
        /// <returns></returns>
        internal static CAsynchExecution createAsynchExecution(DataRow drAsynchExecution, CProcess process)
        {
            return new CAsynchExecution(drAsynchExecution, process);
        }

        /// <summary>
        /// Builds from a value object instead of a row. The Type rules are the same as in the row
        /// constructor.
        /// </summary>
        internal static CAsynchExecution createAsynchExecution(AsynchWorkitemVO asynchExecutionData, CProcess process)
        {
            return new CAsynchExecution(asynchExecutionData, process);
        }
    }
}
