
/*
 * Flow element for activities that takes its values from a process task.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IActivityElement : IFlowElement
    {
        void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task);
    }
}
