namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;




	/// <summary>
	/// Defines the methods for converting an event definition from BPMN20 to BPMN12
	/// </summary>
	internal interface IEventDefinitionMapper
	{
		/// <summary>
		/// Convert an BPMN20 object to BPMN12 object.
		/// </summary>
		/// <param name="bpmn20Object">the BPMN20 object</param>
		EventDetail ToBpmn12(EventDefinition bpmn20Object);

		/// <summary>
		/// Convert an BPMN12 object to BPMN20 object
		/// </summary>
		/// <param name="bpmn12Object">the BPMN12 object</param>
		EventDefinition ToBpmn20(EventDetail bpmn12Object);

		/// <summary>
		/// Associates the BPMN12 elements.
		/// </summary>
		/// <param name="allBpmn12Elements">All BPMN12 elements.</param>
		void AssociateBpmn12Elements(List<GraphicalElement> allBpmn12Elements);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allBpmn20Elements">All BPMN20 elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allBpmn20Elements);
	}
}
