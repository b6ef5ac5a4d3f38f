namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Interfaces
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN20;
	using BusinessEntities.XPDL22;

	using Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;

	/// <summary>
	/// Interface defines the methods used to convert the concrete event objects 
	/// between XPDL and merge BPMN classes.
	/// </summary>
	internal interface IConcreteEventAdapter
	{
		/// <summary>
		/// Persists the concrete properties.
		/// </summary>
		/// <param name="bpmnEvent">The BPMN event.</param>
		/// <param name="persistedActivity">The persisted activity.</param>
		void PersistConcreteEventProperties(BusinessEntities.BPMN20.Event bpmnEvent, XpdlPersistedActivity persistedActivity);

		/// <summary>
		/// Loads the concrete event.
		/// </summary>
		/// <param name="xpdlActivity">The XPDL activity.</param>
		/// <param name="allElements">All elements.</param>
		BusinessEntities.BPMN20.Event LoadConcreteEvent(BusinessEntities.XPDL22.Activity xpdlActivity, XpdlPersistedActivityCollection allElements);

		/// <summary>
		/// Associates the elements.
		/// </summary>
		/// <param name="flowElements">The flow elements.</param>
		void AssociateElements(List<FlowElement> flowElements);
	}
}
