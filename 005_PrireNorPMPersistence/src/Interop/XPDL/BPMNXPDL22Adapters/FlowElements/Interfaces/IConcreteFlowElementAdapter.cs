/*
 * Contract for a concrete adapter that writes BPMN flow elements into XPDL persisted form and
 * loads them back, receiving the shared FlowElementAdapter in both directions.
 */
namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces
{
	using System;
	using System.Collections.Generic;

	using BusinessEntities.BPMN20;
	using BusinessEntities.XPDL22;

	internal interface IConcreteFlowElementAdapter
	{
		void PersistConcreteFlowElementProperties(
			FlowElement bpmnFlowElement,
			XpdlPersistedFlowElement persistedFlowElement, 
			FlowElementAdapter flowElementAdapter);

		/// <summary>
		/// Receives the whole persisted collection rather than one element and places entries into
		/// the given XPDL process.
		/// </summary>
		void AddElementsToProcess(IProcess xpdlProcess, XpdlPersistedFlowElementCollection persistedFlowElements);

		List<FlowElement> LoadConcreteFlowElements(
			Guid diagramId, 
			XpdlPersistedFlowElementCollection xpdlElements,
			FlowElementAdapter flowElementAdapter);

		/// <summary>
		/// Takes the full list of loaded BPMN flow elements, not a single element.
		/// </summary>
		void AssociateElements(List<FlowElement> flowElements);
	}
}
