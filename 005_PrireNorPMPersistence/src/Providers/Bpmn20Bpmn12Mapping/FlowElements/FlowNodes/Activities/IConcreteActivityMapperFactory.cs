namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;


	/// <summary>
	/// Selects an activity mapper by activity type in either notation. AllMappers serves the
	/// association passes.
	/// </summary>
	internal interface IConcreteActivityMapperFactory
	{
		/// <summary>
		/// Gets all activity mappers.
		/// </summary>
		/// <value>
		/// All activity mappers.
		/// </value>
		List<IConcreteActivityMapper> AllMappers { get; }

		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12Key">The bpmn12 key.</param>
		IConcreteActivityMapper GetMapperFromBpmn12(BusinessEntities.BPMN20.ActivityType bpmn12Key);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteActivityMapper GetMapperFromBpmn20(BusinessEntities.BPMN20.ActivityType bpmn20Key);
	}
}
