/*
 * Runs an action for an object id within an admin scope, given string data.
 */
using System;

namespace PrireNor.Scheduler.JobsMetadataExecution.DataTrigger
{
    public interface IActionExecution
    {
        void RunAction(Guid objectId, PAL.IScopeable adminScope, string data);
    }
}
