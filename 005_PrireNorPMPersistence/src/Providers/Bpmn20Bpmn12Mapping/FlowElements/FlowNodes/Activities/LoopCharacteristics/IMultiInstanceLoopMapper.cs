namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.LoopCharacteristics
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;



	/// <summary>
	/// Converts the multi-instance loop settings of an activity.
	/// </summary>
	internal interface IMultiInstanceLoopMapper
	{
		/// <summary>
		/// Converts to BPMN12 multi instance loop.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		MultiInstanceLoop ToBpmn12(MultiInstanceLoopCharacteristics bpmn20Object);

		/// <summary>
		/// Converts to BPMN20 multi instance loop characteristics.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		MultiInstanceLoopCharacteristics ToBpmn20(MultiInstanceLoop bpmn12Object);
	}
}
