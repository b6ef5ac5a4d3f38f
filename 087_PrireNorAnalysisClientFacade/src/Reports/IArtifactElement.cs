
/*
 * Flow element for artifacts that takes its values from a process task.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IArtifactElement : IFlowElement
    {
        void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task);
    }
}
