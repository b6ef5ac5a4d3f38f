namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;



	/// <summary>
	/// Maps one concrete event kind. After conversion, the association methods resolve references
	/// against the complete element list.
	/// </summary>
	internal interface IConcreteEventMapper
	{
		/// <summary>
		/// Associates the BPMN12 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn12Elements(List<GraphicalElement> allElements);

		/// <summary>
		/// Converts to BPMN12 event.
		/// </summary>
		/// <param name="bpmn20Event">The BPMN20 event.</param>
		BusinessEntities.BPMN.Event ToBpmn12(BusinessEntities.BPMN20.Event bpmn20Event);

		/// <summary>
		/// Converts to BPMN20 event.
		/// </summary>
		/// <param name="bpmn12Event">The BPMN12 event.</param>
		BusinessEntities.BPMN20.Event ToBpmn20(BusinessEntities.BPMN.Event bpmn12Event);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allElements);
	}
}
