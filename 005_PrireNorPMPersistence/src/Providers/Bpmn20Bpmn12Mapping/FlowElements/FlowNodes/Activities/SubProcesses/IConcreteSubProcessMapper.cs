namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses
{
	using BusinessEntities.BPMN;

	using Activity = BusinessEntities.BPMN20.Activity;




	/// <summary>
	/// Converts a sub process. On the BPMN 2.0 side it is typed only as Activity, so the concrete
	/// subclass decides which mapper applies.
	/// </summary>
	internal interface IConcreteSubProcessMapper
	{
		/// <summary>
		/// Converts to BPMN12 sub process.
		/// </summary>
		/// <param name="bpmn20Activity">The BPMN20 activity.</param>
		SubProcess ToBpmn12(Activity bpmn20Activity);

		/// <summary>
		/// Converts to BPMN20 sub process activity.
		/// </summary>
		/// <param name="bpmn12SubProcess">The BPMN12 sub process.</param>
		Activity ToBpmn20(SubProcess bpmn12SubProcess);
	}
}
