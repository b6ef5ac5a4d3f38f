namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.LoopCharacteristics
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;


	/// <summary>
	/// Converts the standard loop settings of an activity.
	/// </summary>
	internal interface IStandardLoopMapper
	{
		/// <summary>
		/// Converts to BPMN12 standard loop.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		StandardLoop ToBpmn12(StandardLoopCharacteristics bpmn20Object);

		/// <summary>
		/// Converts to BPMN20 standard loop characteristics.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		StandardLoopCharacteristics ToBpmn20(StandardLoop bpmn12Object);
	}
}
