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
	/// Interface used by the tasks factory to assign the strategy responsible to translate BPMN12 task to BPMN20 task
	/// </summary>
	internal interface IConcreteTaskMapperToBpmn20
	{
		/// <summary>
		/// Converts to BPMN20 task using the strategy registered with this BPMN12 object
		/// </summary>
		/// <param name="bpmn12Task">The BPMN12 task.</param>
		/// <returns>BPMN20 task</returns>
		BusinessEntities.BPMN20.Task ToBpmn20(Task bpmn12Task);
	}
}
