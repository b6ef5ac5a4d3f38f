/*
 * Maps an inclusive gateway between the BPMN model and an XPDL route. On save it marks the route's
 * gateway type as INCLUSIVE; on load it accepts only INCLUSIVE routes and returns a new
 * InclusiveGateway.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways.Interfaces;
using Route = PrireNor.PM.BusinessEntities.XPDL.Route;
using RouteGatewayType = PrireNor.PM.BusinessEntities.XPDL.RouteGatewayType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways
{
internal class InclusiveGatewayAdapter : IConcreteGatewayAdapter
{
    #region IConcreteGatewayAdapter Members

    public void PersistConcreteGatewayItem(Gateway bpmnGateway, Route xpdlRoute)
    {
        //It checks the cast is done properly
        UtilCommon.CastTo<InclusiveGateway>(bpmnGateway);

        xpdlRoute.GatewayType = RouteGatewayType.INCLUSIVE;
    }

    public Gateway LoadConcreteGateway(Route xpdlRoute)
    {
        // Any other gateway type throws ArgumentException with no message, so callers must choose
        // this adapter by the route's type first.
        if (xpdlRoute.GatewayType != RouteGatewayType.INCLUSIVE)
        {
            throw new System.ArgumentException();
        }

        // Only the type is restored here; no route properties are copied onto the new gateway.
        InclusiveGateway bpmnInclusiveGateway = new InclusiveGateway();

        return bpmnInclusiveGateway;
    }

    #endregion
}

} //end of namespace
