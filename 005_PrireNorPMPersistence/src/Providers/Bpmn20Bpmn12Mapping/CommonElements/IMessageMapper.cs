namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;

	/// <summary>
	/// Converts a message between the two notations.
	/// </summary>
	internal interface IMessageMapper
	{
		/// <summary>
		/// Converts to BPMN12 message.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		BusinessEntities.BPMN.Message ToBpmn12(BusinessEntities.BPMN20.Message bpmn20Object);

		/// <summary>
		/// Converts to BPMN20 message.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		BusinessEntities.BPMN20.Message ToBpmn20(BusinessEntities.BPMN.Message bpmn12Object);

	}
}
