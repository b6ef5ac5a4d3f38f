/*
 * Runs an action for a process trigger record and reports its task type name.
 */
using Prirenor.BusinessEntities.Triggers;

namespace PrireNor.Scheduler.JobsMetadataExecution.ProcessTrigger
{
    public interface IProcessActionExecution
    {
        void RunAction(ProcessTriggerRegisterEnt processTrigger);

        string GetTaskTypeName();
    }
}
