
/*
 * Returns the flow element that corresponds to a given process task.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IFlowElementSolver
    {
        IFlowElement GetFlowElement(Prirenor.BusinessEntities.Processes.Task task);
    }
}
