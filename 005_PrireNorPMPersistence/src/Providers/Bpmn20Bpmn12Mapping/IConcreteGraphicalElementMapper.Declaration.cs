namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;

	/// <summary>
	/// Maps one concrete kind of graphical element between BPMN 1.2 and BPMN 2.0. Conversion and
	/// association are separate steps, because references can only be resolved against the full
	/// element list.
	/// </summary>
	internal interface IConcreteGraphicalElementMapper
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
		GraphicalElement ToBpmn12(GraphicalElementBase bpmn20FlowElement);

		/// <summary>
		/// Converts the BPMN12 graphical element to BPMN20.
		/// </summary>
		/// <param name="bpmn12GraphicalElement">The BPMN12 graphical element.</param>
		GraphicalElementBase ToBpmn20(GraphicalElement bpmn12GraphicalElement);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources);
	}
}
