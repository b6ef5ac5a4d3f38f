/*
 * Maps an event-based gateway between the BPMN model and an XPDL Route in both directions. On
 * persist, a parallel event-based gateway becomes an Event route with ParallelEventBased and
 * Instantiate set, and the two exclusive variants become an Exclusive route of exclusive type
 * Event whose Instantiate flag records which variant it was. On load, the route flags are checked
 * against those same combinations, and any other shape is rejected with an exception.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways.Interfaces;
using Route = PrireNor.PM.BusinessEntities.XPDL.Route;
using RouteExclusiveType = PrireNor.PM.BusinessEntities.XPDL.RouteExclusiveType;
using RouteGatewayType = PrireNor.PM.BusinessEntities.XPDL.RouteGatewayType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways
{
    internal class EventBasedGatewayAdapter : IConcreteGatewayAdapter
    {
        /// <summary>
        /// Persists the provided gateway item.
        /// </summary>
        /// <param name="bpmnGateway">Gateway item.</param>
        /// <param name="xpdlRoute">Route item.</param>
        public void PersistConcreteGatewayItem(Gateway bpmnGateway, Route xpdlRoute)
        {
            var bpmnEventBasedGateway = UtilCommon.CastTo<EventBasedGateway>(bpmnGateway);
            // For example, EventBasedExclusiveNonInstantiate takes the second branch and yields
            // GatewayType Exclusive, ExclusiveType Event and Instantiate false.
            if(bpmnEventBasedGateway.GatewayType == GatewayType.EventBasedParallel)
            {
                xpdlRoute.GatewayType = RouteGatewayType.Event;
                xpdlRoute.ParallelEventBased = true;
                xpdlRoute.Instantiate = true;                
            } 
            else if (bpmnEventBasedGateway.GatewayType == GatewayType.EventBasedExclusiveInstantiate 
                || bpmnEventBasedGateway.GatewayType == GatewayType.EventBasedExclusiveNonInstantiate)
            {
                xpdlRoute.GatewayType = RouteGatewayType.Exclusive;
                xpdlRoute.ExclusiveType = RouteExclusiveType.Event;

                if (bpmnEventBasedGateway.GatewayType == GatewayType.EventBasedExclusiveNonInstantiate)
                    xpdlRoute.Instantiate = false;
                else if (bpmnEventBasedGateway.GatewayType == GatewayType.EventBasedExclusiveInstantiate)
                    xpdlRoute.Instantiate = true;
                else
                    throw new System.NotSupportedException();
            } 
            else {
                // Any other gateway type has no mapping here and raises NotSupportedException.
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Loads the provided gateway item.
        /// </summary>
        /// <param name="xpdlRoute">Route item.</param>
        public Gateway LoadConcreteGateway(Route xpdlRoute)
        {
            if (xpdlRoute.GatewayType != RouteGatewayType.Event && xpdlRoute.GatewayType != RouteGatewayType.Exclusive)
            {
                throw new System.ArgumentException(); 
            }

            var eventBasedGateway = new EventBasedGateway();            
            // Instantiate is copied as read for both route kinds, before the kind-specific checks.
            eventBasedGateway.Instantiate = xpdlRoute.Instantiate;
            if(xpdlRoute.GatewayType == RouteGatewayType.Event)
            {                             
                // An Event route is accepted only as a parallel event-based gateway; without that
                // flag it is rejected.
                if(!xpdlRoute.ParallelEventBased)
                {
                    throw new System.ArgumentException();
                }
                eventBasedGateway.EventGatewayType = EventBasedGatewayType.Parallel;
            }
            else if(xpdlRoute.GatewayType == RouteGatewayType.Exclusive)
            {
                if(xpdlRoute.ExclusiveType != RouteExclusiveType.Event)
                {
                    throw new System.ArgumentException();
                }
                // EventGatewayType is set to Exclusive only when Instantiate is true; an exclusive
                // route read with Instantiate false keeps the value the new gateway starts with.
                if (xpdlRoute.Instantiate)
                    eventBasedGateway.EventGatewayType = EventBasedGatewayType.Exclusive; 
            }
            else
            {
                throw new System.NotSupportedException();
            }
            return eventBasedGateway;
        }
    }
}
