/*
 * Turns a Task into an event element. The injected factory picks the element class from the task's
 * TaskType, the display name is refreshed from the resource catalog, and the element then copies
 * the task's values.
 */
using System;
using Prirenor.BusinessEntities.Processes;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class EventSolver : IFlowElementSolver
    {
        private readonly IEventSolverFactory _factory;
        private readonly IResourceCatalog _resourceCatalog;

        public EventSolver(IEventSolverFactory factory, IResourceCatalog resourceCatalog)
        {
            _factory = factory;
            _resourceCatalog = resourceCatalog;
        }

        public IFlowElement GetFlowElement(Task task)
        {
            // A null TaskType is looked up as CancelEndEvent.
            var taskKey = task.TaskType ?? TaskType.CancelEndEvent;

            var instance = _factory.GetInstance(taskKey);

            // This must run before SetTaskValues, which copies task.DisplayName; the catalog
            // result is written back onto the caller's Task.
            task.DisplayName = _resourceCatalog.GetStringMetadata(task.Guid,
                "DisplayName", task.DisplayName);

            instance.SetTaskValues(task);

            return instance;
        }
    }
}
