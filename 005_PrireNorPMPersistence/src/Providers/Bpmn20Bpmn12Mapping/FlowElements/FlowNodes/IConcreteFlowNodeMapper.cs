namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;


	/// <summary>
	/// Maps one concrete flow node kind between a BPMN 1.2 flow object and a BPMN 2.0 flow node.
	/// Association runs against the complete element list.
	/// </summary>
	internal interface IConcreteFlowNodeMapper
	{
		/// <summary>
		/// Associates the BPMN12 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn12Elements(List<GraphicalElement> allElements);

		/// <summary>
		/// Converts to BPMN12 flow object.
		/// </summary>
		/// <param name="bpmn20FlowNode">The BPMN20 flow node.</param>
		FlowObject ToBpmn12(FlowNode bpmn20FlowNode);

		/// <summary>
		/// Converts to BPMN20 flow node.
		/// </summary>
		/// <param name="bpmn12FlowObject">The BPMN12 flow object.</param>
		FlowNode ToBpmn20(FlowObject bpmn12FlowObject);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources);
	}
}
