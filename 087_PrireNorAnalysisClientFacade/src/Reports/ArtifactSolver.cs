/*
 * Artifact counterpart of the activity solver. The task type, Empty when null, selects an artifact
 * class from the factory; the instance is filled from the task and returned. Unlike the activity
 * solver, it does no display-name lookup.
 */
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.BusinessEntities.Processes; 


namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ArtifactSolver : IFlowElementSolver
    {
        private readonly IArtifactSolverFactory _factory;
       
        public ArtifactSolver(IArtifactSolverFactory factory)
        {
            _factory = factory;
        }
        
        public IFlowElement GetFlowElement(Task task)
        {
            
            var taskType = task.TaskType ?? TaskType.Empty;
            var artifactModel = _factory.GetInstance(taskType);
            artifactModel.SetTaskValues(task);
            return artifactModel;
        }
    }
}
