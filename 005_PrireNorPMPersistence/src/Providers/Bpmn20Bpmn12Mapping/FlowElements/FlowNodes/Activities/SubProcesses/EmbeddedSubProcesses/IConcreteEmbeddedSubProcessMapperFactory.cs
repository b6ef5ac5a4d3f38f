namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses.EmbeddedSubProcesses
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;



	/// <summary>
	/// Picking the mapper from BPMN 1.2 needs the callback as well, because the BPMN 2.0 sub
	/// process type is computed from the 1.2 sub process itself.
	/// </summary>
	internal interface IConcreteEmbeddedSubProcessMapperFactory
	{
		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12SubProcess">The bpmn12 key.</param>
		IConcreteEmbeddedSubProcessMapper GetMapperFromBpmn12(BusinessEntities.BPMN.SubProcess bpmn12SubProcess, GetBpmn20SubProcessType getBpmn20SubProcessType);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteEmbeddedSubProcessMapper GetMapperFromBpmn20(BusinessEntities.BPMN20.SubProcessType bpmn20Key);
	}
}
