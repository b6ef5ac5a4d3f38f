namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
	/// <summary>
	/// A task mapper that translates in both directions, BPMN 1.2 to BPMN 2.0 and back.
	/// </summary>
	internal interface IConcreteTaskMapper : IConcreteTaskMapperToBpmn12, IConcreteTaskMapperToBpmn20
	{
	}
}
