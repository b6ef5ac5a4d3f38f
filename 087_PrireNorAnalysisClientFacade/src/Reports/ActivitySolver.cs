/*
 * Turns a process Task into its activity element. The task type picks the element class through
 * the factory, and the element is then filled from the task.
 */
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.BusinessEntities.Processes; 


namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ActivitySolver : IFlowElementSolver  
    {
        private readonly IActivitySolverFactory _factory;
        private readonly Defs.AppDomains.Interfaces.IResourceCatalog _resourceCatalog;

        public ActivitySolver(IActivitySolverFactory factory, IResourceCatalog resourceCatalog)
        {
            _factory =  factory;
            _resourceCatalog = resourceCatalog;
           
        }

        public IFlowElement GetFlowElement(Task task)
        {
            // A task with a null type is looked up as TaskType.Empty.
            var taskType = task.TaskType ?? TaskType.Empty;
            var activityModel = _factory.GetInstance(taskType);
           
            // Replaces the task's display name with the catalog's DisplayName metadata for its
            // Guid, passing the current name as the fallback. This must come before SetTaskValues,
            // which copies DisplayName. The Task passed in is changed by this call.
            task.DisplayName = _resourceCatalog.GetStringMetadata(task.Guid, "DisplayName", task.DisplayName);
            activityModel.SetTaskValues(task);
            return activityModel;
        }
    }
}
