/*
 * Resets a task row's runtime columns to empty values: the form, start form and task-to-sync
 * references become null, cost, priority and timer duration become zero, and singleton becomes
 * false.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class TaskDefaultRuntimePropertiesToRelationalMapper : ITaskDefaultRuntimePropertiesToRelationalMapper
    {
        public void SetDefaultRuntimePropertiesToRelational(TaskRelational taskRelational)
        {
            taskRelational.idForm = null;
            taskRelational.idStartForm = null;
            taskRelational.idTaskToSync = null;
            taskRelational.tskCost = 0;
            taskRelational.tskPriority = 0;
            taskRelational.tskSingleton = false;
            taskRelational.tskTimerEventDuration = 0;
        }
    }
}
