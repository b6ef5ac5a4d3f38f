namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;


	/// <summary>
	/// Maps one concrete flow element kind. After conversion, the BPMN 2.0 association uses the
	/// shared resource collection to resolve resource references.
	/// </summary>
	internal interface IConcreteFlowElementMapper
	{
		/// <summary>
		/// Associates the BPMN12 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn12Elements(List<GraphicalElement> allElements);

		/// <summary>
		/// Converts the BPMN20 flow element to BPMN12.
		/// </summary>
		/// <param name="bpmn20FlowElement">The BPMN20 flow element.</param>
		GraphicalElement ToBpmn12(FlowElement bpmn20FlowElement);

		/// <summary>
		/// Converts the BPMN12 graphical element to BPMN20.
		/// </summary>
		/// <param name="bpmn12GraphicalElement">The BPMN12 graphical element.</param>
		FlowElement ToBpmn20(GraphicalElement bpmn12GraphicalElement);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources);
	}
}
