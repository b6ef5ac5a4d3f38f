/*
 * A close-process step run with row and iteration caps, returning bool.
 */
using PrireNor.Web.Interfaces.WorkflowEngine;

namespace PrireNor.Scheduler.Execution.CloseProcess
{
    interface ICloseProcessStep
    {
        bool DoStep(CloseProcessParam closeProcessParam, int MaxRows, int MaxIterations);
    }
}
