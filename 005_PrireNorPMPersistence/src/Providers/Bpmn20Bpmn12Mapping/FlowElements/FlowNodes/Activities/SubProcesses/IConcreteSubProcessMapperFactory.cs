namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses
{
	using System;

	using BusinessEntities.BPMN;



	/// <summary>
	/// The BPMN 1.2 key is a SubProcessType value. The BPMN 2.0 key is the runtime Type of the
	/// activity.
	/// </summary>
	internal interface IConcreteSubProcessMapperFactory
	{
		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12Key">The bpmn12 key.</param>
		IConcreteSubProcessMapper GetMapperFromBpmn12(SubProcessType bpmn12Key);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteSubProcessMapper GetMapperFromBpmn20(Type bpmn20Key);
	}
}
