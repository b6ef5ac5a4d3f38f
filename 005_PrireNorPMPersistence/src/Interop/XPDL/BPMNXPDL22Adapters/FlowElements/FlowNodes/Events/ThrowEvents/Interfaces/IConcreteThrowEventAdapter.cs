namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents.Interfaces
{
	using BusinessEntities.BPMN20;
	using BusinessEntities.XPDL22;

	/// <summary>
	/// Interface defines the methods used to convert the concrete event objects 
	/// between XPDL and merge BPMN classes.
	/// </summary>
	internal interface IConcreteThrowEventAdapter
	{
		/// <summary>
		/// Persists the concrete throw event properties.
		/// </summary>
		/// <param name="bpmnEvent">The BPMN event.</param>
		/// <param name="xpdlEvent">The XPDL event.</param>
		void PersistConcreteThrowEventProperties(ThrowEvent bpmnEvent, BusinessEntities.XPDL22.Event xpdlEvent);

		/// <summary>
		/// Loads the concrete throw event.
		/// </summary>
		/// <param name="xpdlEvent">The XPDL event.</param>
		ThrowEvent LoadConcreteThrowEvent(BusinessEntities.XPDL22.Event xpdlEvent);
	}
}
