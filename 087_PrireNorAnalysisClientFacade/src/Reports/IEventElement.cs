
/*
 * Flow element for events that takes its values from a process task.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IEventElement : IFlowElement
    {
        void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task);
    }
}
