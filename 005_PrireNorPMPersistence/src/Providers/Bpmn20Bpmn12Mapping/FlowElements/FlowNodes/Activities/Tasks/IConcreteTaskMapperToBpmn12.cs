/// <summary>
/// The following files defines the architecture for mapping BPMN 2.0 Task elements into BPMN1.2 structures, so, the process is based
/// used inheritance (See Strategy patter in GoF book) for the mapping, all the task elements inherits from Task class
/// and the mapping is done registering an BPMN20Task with an BPMN12Task.
/// </summary>
namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
	using BusinessEntities.BPMN;

	using Task = BusinessEntities.BPMN.Task;



	/// <summary>
	/// Interface used by the tasks factory to assign the strategy responsible to translate BPMN20 task to BPMN12 task
	/// </summary>
	internal interface IConcreteTaskMapperToBpmn12
	{
		/// <summary>
		/// Converts to BPMN12 task using the strategy registered with this BPMN12 object
		/// </summary>
		/// <param name="bpmn20Task">The BPMN20 task.</param>
		/// <returns>BPMN12 task</returns>
		Task ToBpmn12(BusinessEntities.BPMN20.Task bpmn20Task);
	}
}
