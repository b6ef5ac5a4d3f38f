/*
 * Turns a Task into a gateway element. The gateway factory picks the class by TaskType, the
 * display name is replaced from the resource catalog, and the new element then copies the task's
 * values.
 */
using System;
using Prirenor.BusinessEntities.Processes;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class GatewaySolver : IFlowElementSolver
    {
        private readonly IGatewaySolverFactory _factory;
        private readonly IResourceCatalog _resourceCatalog;

        public GatewaySolver(IGatewaySolverFactory factory, IResourceCatalog resourceCatalog)
        {
            _factory = factory;
            _resourceCatalog = resourceCatalog;
        }

        public IFlowElement GetFlowElement(Task task)
        {
            // A null TaskType is looked up as CancelEndEvent.
            var taskKey = task.TaskType ?? TaskType.CancelEndEvent;

            var instance = _factory.GetInstance(taskKey);

            // This runs before SetTaskValues so the element copies the catalog's name; it also
            // overwrites the caller's Task.
            task.DisplayName = _resourceCatalog.GetStringMetadata(task.Guid,
                "DisplayName", task.DisplayName);

            instance.SetTaskValues(task);

            return instance;
        }
    }
}
