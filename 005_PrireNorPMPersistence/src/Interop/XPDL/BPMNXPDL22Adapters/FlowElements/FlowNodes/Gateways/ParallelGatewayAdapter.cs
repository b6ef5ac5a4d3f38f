using System;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways.Interfaces;
using Route = PrireNor.PM.BusinessEntities.XPDL.Route;
using RouteGatewayType = PrireNor.PM.BusinessEntities.XPDL.RouteGatewayType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways
{
    /// <summary>
    /// Class dedicated to deal with the conversion of Parallel gateway elements
    /// </summary>
    internal class ParallelGatewayAdapter : IConcreteGatewayAdapter
    {
        #region Public Methods

        /// <summary>
        /// Method dedicated to persist a Parallel gateway
        /// </summary>
        ///<param name = "bpmnGateway">The BPMN Parallel gateway to persist</param>
        ///<param name = "xpdlRoute">The XPDL route to start with</param>
        public void PersistConcreteGatewayItem(Gateway bpmnGateway, Route xpdlRoute)
        {
            // Check the mapping is valid
            Commons.UtilCommon.CastTo<ParallelGateway>(bpmnGateway);

            //fill in the gateway type
            xpdlRoute.GatewayType = RouteGatewayType.Parallel;

            //this should always be false, since no parallel based event is there
            xpdlRoute.ParallelEventBased = false;
        }

        /// <summary>
        /// Method dedicated to load the information contained in a XPDL route into a Parallel gateway
        /// </summary>
        ///<param name = "xpdlRoute">The XPDL route with the information to be loaded</param>
        ///<returns>A new BPMN Parallel gateway</returns>
        ///<exception cref = "ArgumentException">There was not enough relevant information to conform a Parallel gateway</exception>
        public Gateway LoadConcreteGateway(Route xpdlRoute)
        {
            //validate the route refers to a parallel gateway
            if (xpdlRoute.GatewayType != RouteGatewayType.Parallel || xpdlRoute.ParallelEventBased)
            {
                // Only a plain parallel route is accepted; an event-based parallel route belongs
                // to a different gateway type.
                throw new ArgumentException();
            }

            //create a new BPMN Parallel gateway
            ParallelGateway pGateway = new ParallelGateway();

            //no information needed in the XPDL route

            //return the adapted gateway
            return pGateway;
        } 
        #endregion
    }
}
