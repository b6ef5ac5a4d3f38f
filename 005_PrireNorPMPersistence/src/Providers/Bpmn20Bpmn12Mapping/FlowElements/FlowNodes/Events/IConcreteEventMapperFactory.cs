namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;


	/// <summary>
	/// Selects an event mapper by event type in either notation. AllMappers serves the association
	/// passes.
	/// </summary>
	internal interface IConcreteEventMapperFactory
	{
		/// <summary>
		/// Gets all mappers.
		/// </summary>
		/// <value>
		/// All mappers.
		/// </value>
		List<IConcreteEventMapper> AllMappers { get; }

		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12Key">The bpmn12 key.</param>
		IConcreteEventMapper GetMapperFromBpmn12(BusinessEntities.BPMN.EventType bpmn12Key);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteEventMapper GetMapperFromBpmn20(BusinessEntities.BPMN20.EventType bpmn20Key);
	}
}
