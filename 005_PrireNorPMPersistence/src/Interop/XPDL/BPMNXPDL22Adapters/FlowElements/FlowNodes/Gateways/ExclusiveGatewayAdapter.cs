/*
 * Converts an exclusive gateway between its BPMN 2.0 form and an XPDL route, in both directions.
 * Only the marker-visibility flag is carried across, and the XPDL side is always tagged as a
 * data-based exclusive gateway.
 */
using System;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways.Interfaces;
using Gateway = PrireNor.PM.BusinessEntities.BPMN20.Gateway;
using PrireNor.PM.BusinessEntities.Common;
using Route = PrireNor.PM.BusinessEntities.XPDL.Route;
using RouteExclusiveType = PrireNor.PM.BusinessEntities.XPDL.RouteExclusiveType;
using RouteGatewayType = PrireNor.PM.BusinessEntities.XPDL.RouteGatewayType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways
{
	/// <summary>
	/// Adapter for transforms Exclusive Gateways of BPMN 2.0 to XPDL and vice-versa.
	/// </summary>
	internal class ExclusiveGatewayAdapter : IConcreteGatewayAdapter
	{
		#region IConcreteGatewayAdapter Members

		public void PersistConcreteGatewayItem(
            Gateway bpmnGateway,
			Route xpdlRoute)
		{
			// The incoming gateway is cast to ExclusiveGateway, so this adapter expects only
			// exclusive gateways. Route properties other than the three set below are not touched
			// here.
			var exclusiveGw = UtilCommon.CastTo<ExclusiveGateway>(bpmnGateway);

			///Set some attributes for the Exclusive Gateway
			xpdlRoute.GatewayType = RouteGatewayType.Exclusive;
			// The exclusive type is fixed to Data, which is what LoadConcreteGateway demands, so a
			// route written here loads back.
			xpdlRoute.ExclusiveType = RouteExclusiveType.Data;
			xpdlRoute.MarkerVisible = exclusiveGw.MarkerVisible;
		}

		public Gateway LoadConcreteGateway(Route xpdlRoute)
		{
			// Both conditions must hold. For example, a route whose GatewayType is Exclusive but
			// whose ExclusiveType is anything other than Data throws an ArgumentException with no
			// message.
			if ((xpdlRoute.GatewayType != RouteGatewayType.Exclusive) ||
				(xpdlRoute.ExclusiveType != RouteExclusiveType.Data))
				throw new ArgumentException();

			var exclusiveGw = new ExclusiveGateway
			{
				MarkerVisible = xpdlRoute.MarkerVisible
			};

			return exclusiveGw;
		}

		#endregion
	}
}
