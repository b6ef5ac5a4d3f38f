namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses.EmbeddedSubProcesses
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;

	using Activity = BusinessEntities.BPMN20.Activity;



	/// <summary>
	/// Represent the embedded subprocess with the type and an specific BPMN20 Type for make the mapping
	/// BPMN20-BPMN12
	/// </summary>
	/// <param name="bpmn12SubProcess">The BPMN12 sub process.</param>
	/// <returns>The type of embedded subprocess in BPMN20</returns>
	internal delegate BusinessEntities.BPMN20.SubProcessType GetBpmn20SubProcessType(BusinessEntities.BPMN.SubProcess bpmn12SubProcess);



	/// <summary>
	/// Converts embedded sub processes. The BPMN 1.2 input is the general SubProcess type, not the
	/// embedded one.
	/// </summary>
	internal interface IConcreteEmbeddedSubProcessMapper
	{
		/// <summary>
		/// Converts to BPMN12 embedded sub process.
		/// </summary>
		/// <param name="bpmn20Activity">The BPMN20 activity.</param>
		EmbeddedSubProcess ToBpmn12(BusinessEntities.BPMN20.SubProcess bpmn20Activity);

		/// <summary>
		/// Converts to BPMN20 sub process activity.
		/// </summary>
		/// <param name="bpmn12SubProcess">The BPMN12 sub process.</param>
		BusinessEntities.BPMN20.SubProcess ToBpmn20(BusinessEntities.BPMN.SubProcess bpmn12SubProcess);
	}
}
