namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces
{
	using System;
	using System.Collections.Generic;

	using BusinessEntities.BPMN20;
	using BusinessEntities.XPDL22;

	/// <summary>
	/// Interface defines the methods used to convert the concrete flow node objects 
	/// between XPDL and merge BPMN classes
	/// </summary>
	internal interface IConcreteFlowNodeAdapter
	{
		#region Public methods
		/// <summary>
		/// Writes the properties of one concrete flow node kind into the persisted XPDL activity.
		/// The shared flow element adapter is passed in so the concrete adapter can reuse the
		/// common conversion.
		/// </summary>
		void PersistConcreteFlowNodeProperties(
			FlowNode bpmnFlowNode, 
			XpdlPersistedActivity persistedActivity,
			FlowElementAdapter flowElementAdapter);

		/// <summary>
		/// Builds a BPMN flow node from an XPDL activity. The whole element collection is supplied
		/// so that links to other activities can be resolved, and diagramId ties the new node to
		/// its diagram.
		/// </summary>
		FlowNode LoadConcreteFlowNode(
			BusinessEntities.XPDL22.Activity xpdlActivity, 
			XpdlPersistedActivityCollection allElements,
			FlowElementAdapter flowElementAdapter,
			Guid diagramId);

		/// <summary>
		/// Resolves references between flow elements. It takes the full list, so it is meant to run
		/// after every element has been loaded.
		/// </summary>
		void AssociateElements(List<FlowElement> flowElements);
		#endregion
	}
}
