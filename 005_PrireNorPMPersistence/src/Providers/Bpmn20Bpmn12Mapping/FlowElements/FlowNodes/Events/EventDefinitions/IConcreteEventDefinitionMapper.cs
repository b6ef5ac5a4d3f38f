namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;


	/// <summary>
	/// Maps one event definition kind. BPMN 2.0 event definitions correspond to BPMN 1.2 event
	/// details.
	/// </summary>
	internal interface IConcreteEventDefinitionMapper
	{
		/// <summary>
		/// Converts a BPMN20 event definition to BPMN12 event detail.
		/// </summary>
		/// <param name="bpmn20EventDefinition">The BPMN20 event definition.</param>
		EventDetail ToBpmn12(EventDefinition bpmn20EventDefinition);

		/// <summary>
		/// Converts a BPMN12 event detail to BPMN20 event definition.
		/// </summary>
		/// <param name="bpmn12EventDetail">The BPMN12 event detail.</param>
		EventDefinition ToBpmn20(EventDetail bpmn12EventDetail);
	}
}
