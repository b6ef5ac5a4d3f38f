/*
 * Converts an inclusive gateway between BPMN 2.0 and BPMN 1.2, carrying the BATaskToSynch value
 * and the default outgoing flow. Both association hooks have empty bodies, so this mapper does no
 * linking across elements.
 */
using System;
using System.Collections.Generic;

using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

using EG3 = PrireNor.PM.BusinessEntities.BPMN.Gateway;
using G3 = PrireNor.PM.BusinessEntities.BPMN.InclusiveGateway;
using EG4 = PrireNor.PM.BusinessEntities.BPMN20.Gateway;
using G4 = PrireNor.PM.BusinessEntities.BPMN20.InclusiveGateway;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways
{
	class InclusiveGatewayMapper : IConcreteGatewayMapper
	{
		IExpressionMapper _expressionMapper;

		public InclusiveGatewayMapper(IExpressionMapper expressionMapper)
		{
			_expressionMapper = expressionMapper;
		}

		#region IConcreteGatewayMapper Members

		public void AssociateBpmn12Elements(List<BusinessEntities.BPMN.GraphicalElement> allElements)
		{

		}

		/// <summary>
		/// A null gateway and a non-inclusive one both raise ArgumentException, differing only in
		/// the message.
		/// </summary>
		public EG3 ToBpmn12(EG4 bpmn20Gateway)
		{
			if (bpmn20Gateway == null)
			{
				throw new ArgumentException("The parameter must be a valid Gateway");
			}

			if (bpmn20Gateway.GatewayType != BusinessEntities.BPMN20.GatewayType.Inclusive)
			{
				throw new ArgumentException("The parameter must be a valid Inclusive Gateway");
			}

			var source = (G4)bpmn20Gateway;
			var result = new G3();

			result.BATaskToSynch = source.BATaskToSynch;

			// The default flow travels as a string id. It is stored under the gate's
			// "OutgoingSequenceFlowRef" reference key, and only that key is filled here.
			if (!string.IsNullOrEmpty(source.Default))
			{
				result.DefaultGate = new Gate();
				result.DefaultGate.References["OutgoingSequenceFlowRef"] = source.Default;
			}

			return result;
		}

		public EG4 ToBpmn20(EG3 bpmn12Gateway)
		{
			if (bpmn12Gateway == null)
			{
				throw new ArgumentException("The parameter must be a valid Gateway");
			}

			if (bpmn12Gateway.GatewayType != BusinessEntities.BPMN.GatewayType.Inclusive)
			{
				throw new ArgumentException("The parameter must be a valid Inclusive Gateway");
			}

			var source = (G3)bpmn12Gateway;
            var result = new G4();

			result.BATaskToSynch = source.BATaskToSynch;

			// This direction reads the gate's OutgoingSequenceFlowRef object, not the reference
			// key, so a default gate whose flow object is null yields no Default. When the flow
			// object is set, Default becomes the string form of that flow's Id.
			if (source.DefaultGate != null && source.DefaultGate.OutgoingSequenceFlowRef != null)
			{
				result.Default = source.DefaultGate.OutgoingSequenceFlowRef.Id.ToString();
			}

			return result;
		}

		public void AssociateBpmn20Elements(List<BusinessEntities.BPMN20.GraphicalElementBase> allElements)
		{

		}

		#endregion
	}
}
