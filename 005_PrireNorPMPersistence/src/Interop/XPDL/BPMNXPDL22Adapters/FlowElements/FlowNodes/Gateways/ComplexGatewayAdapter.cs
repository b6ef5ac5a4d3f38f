/*
 * Maps a BPMN 2.0 complex gateway to an XPDL route of gateway type Complex and back, carrying the
 * activation condition as the route's incoming condition.
 */
using System;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;

using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways.Interfaces;
using Route = PrireNor.PM.BusinessEntities.XPDL.Route;
using RouteGatewayType = PrireNor.PM.BusinessEntities.XPDL.RouteGatewayType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways
{
	class ComplexGatewayAdapter : IConcreteGatewayAdapter
	{
		#region IConcreteGatewayAdapter Members

		public void PersistConcreteGatewayItem(Gateway bpmnGateway, Route xpdlRoute)
		{
			ComplexGateway bpmnComplexGateway;

			bpmnComplexGateway = UtilCommon.CastTo<ComplexGateway>(bpmnGateway);
			xpdlRoute.GatewayType = RouteGatewayType.Complex;
			// Only the first string of the activation condition text is persisted; further entries
			// are dropped, so a round trip keeps at most one line.
			if (bpmnComplexGateway.ActivationCondition != null
				&& bpmnComplexGateway.ActivationCondition.Text != null
				&& bpmnComplexGateway.ActivationCondition.Text.Length > 0)
			{
				xpdlRoute.IncomingCondition = bpmnComplexGateway.ActivationCondition.Text[0];
			}
		}

		public Gateway LoadConcreteGateway(Route xpdlRoute)
		{
			ComplexGateway bpmnComplexGateway;

			// Any route whose gateway type is not Complex is rejected with an ArgumentException.
			if (xpdlRoute.GatewayType != RouteGatewayType.Complex)
			{
				throw new ArgumentException();
			}

			bpmnComplexGateway = new ComplexGateway();
			// A null or empty incoming condition leaves ActivationCondition null instead of
			// creating an empty expression.
			if (!String.IsNullOrEmpty(xpdlRoute.IncomingCondition))
			{
				bpmnComplexGateway.ActivationCondition = new Expression { Text = new[] { xpdlRoute.IncomingCondition } };
			}

			return bpmnComplexGateway;
		}

		#endregion
	}
}
