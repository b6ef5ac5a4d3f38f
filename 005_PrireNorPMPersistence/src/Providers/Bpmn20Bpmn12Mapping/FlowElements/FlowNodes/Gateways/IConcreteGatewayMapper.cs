namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;


	/// <summary>
	/// Maps one concrete gateway kind, with separate association passes that run over the full
	/// element list.
	/// </summary>
	internal interface IConcreteGatewayMapper
	{
		/// <summary>
		/// Associates the BPMN12 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn12Elements(List<GraphicalElement> allElements);

		/// <summary>
		/// Converts to BPMN12 gateway.
		/// </summary>
		/// <param name="bpmn20Gateway">The BPMN20 gateway.</param>
		BusinessEntities.BPMN.Gateway ToBpmn12(BusinessEntities.BPMN20.Gateway bpmn20Gateway);

		/// <summary>
		/// Converts to BPMN20 gateway.
		/// </summary>
		/// <param name="bpmn12Gateway">The BPMN12 gateway.</param>
		BusinessEntities.BPMN20.Gateway ToBpmn20(BusinessEntities.BPMN.Gateway bpmn12Gateway);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allElements);
	}
}
