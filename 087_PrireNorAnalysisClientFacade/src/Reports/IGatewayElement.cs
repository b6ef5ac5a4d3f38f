
/*
 * Flow element for gateways that takes its values from a process task.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IGatewayElement : IFlowElement
    {
        void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task);
    }
}
