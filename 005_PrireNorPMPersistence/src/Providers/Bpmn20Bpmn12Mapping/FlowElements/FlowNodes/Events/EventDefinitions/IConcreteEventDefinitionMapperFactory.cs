namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;


	/// <summary>
	/// Selects an event definition mapper by EventDetailType on the 1.2 side or EventDefinitionType
	/// on the 2.0 side.
	/// </summary>
	internal interface IConcreteEventDefinitionMapperFactory
	{
		/// <summary>
		/// Gets all activity mappers.
		/// </summary>
		/// <value>
		/// All activity mappers.
		/// </value>
		List<IConcreteEventDefinitionMapper> AllMappers { get; }

		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12Key">The bpmn12 key.</param>
		IConcreteEventDefinitionMapper GetMapperFromBpmn12(EventDetailType bpmn12Key);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteEventDefinitionMapper GetMapperFromBpmn20(EventDefinitionType bpmn20Key);
	}
}
