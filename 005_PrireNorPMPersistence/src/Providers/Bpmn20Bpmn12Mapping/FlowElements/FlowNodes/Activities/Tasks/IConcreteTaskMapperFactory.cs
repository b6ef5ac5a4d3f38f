namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;



	/// <summary>
	/// This interface purpose is to get the strategy associated with the tasks in order to translate their structure.
	/// By default each BPMN20 or BPMN12 tasks are inherits from one base class (named in this project as 'Task', using the same name for BPMN12 and BPMN20, --
	/// using namespaces for keep track of the diference). The BPMN12 'Task' and the BPMN20 'Task' are related to a concrete strategy, that is the one that makes the effective translation
	/// between BPMN12 and BPMN20 'Task'. Each concrete class has an specific strategy, and exist the interface (or factory) that manages the strategies in order to make
	/// more flexible the way that we determine what strategy use in each kind of BPMN20 Task, example:
	/// 
	/// BPMN20 'Task' class-->BPMN20-BPMN12 'Task' strategy interface--->Concrete BPMN20-BPMN12 'Task' strategy--->Translation
	/// 
	/// This interface make generic the concept of 'strategies'
	/// </summary>
	internal interface IConcreteTaskMapperFactory
	{
		/// <summary>
		/// Returns the strategy registered for the BPMN 1.2 task kind. That strategy converts
		/// toward BPMN 2.0, which is why the return type names the opposite notation from the key.
		/// </summary>
		IConcreteTaskMapperToBpmn20 GetMapperFromBpmn12(BusinessEntities.BPMN.ElementType bpmn12Key);

		/// <summary>
		/// Returns a strategy instance associated with the specific BPMN20 'Task' kind
		/// </summary>
		/// <param name="bpmn20Key">The BPMN20 key.</param>
		IConcreteTaskMapperToBpmn12 GetMapperFromBpmn20(BusinessEntities.BPMN20.ElementType bpmn20Key);
	}
}
