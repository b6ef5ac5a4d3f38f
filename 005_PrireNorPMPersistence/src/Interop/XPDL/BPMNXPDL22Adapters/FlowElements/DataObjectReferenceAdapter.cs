using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements
{
    /// <summary>
    /// Data object references are not carried through XPDL. Persisting throws
    /// NotSupportedException, while loading returns an empty list and adding or associating does
    /// nothing. Callers must therefore not route these elements to persistence.
    /// </summary>
    class DataObjectReferenceAdapter :IConcreteFlowElementAdapter
    {
         /// <summary>
         /// Persists the concrete flow element properties.
         /// </summary>
         /// <param name="bpmnFlowElement">The BPMN flow element.</param>
         /// <param name="persistedFlowElement">The persisted flow element.</param>
         /// <param name="flowElementAdapter">The flow element adapter.</param>
         public void PersistConcreteFlowElementProperties(FlowElement bpmnFlowElement, XpdlPersistedFlowElement persistedFlowElement, FlowElementAdapter flowElementAdapter)
         {
             // Persisting fails loudly rather than silently dropping the element.
             throw new NotSupportedException();
         }

         /// <summary>
         /// Adds to process.
         /// </summary>
         /// <param name="xpdlProcess">The XPDL process.</param>
         /// <param name="persistedFlowElements">The persisted flow elements.</param>
         public void AddElementsToProcess(IProcess xpdlProcess, XpdlPersistedFlowElementCollection persistedFlowElements)
         {

         }
         /// <summary>
         /// Loads the concrete flow elements.
         /// </summary>
         /// <param name="diagramId">Id of diagram where the activity was included</param>
         /// <param name="xpdlElements">The XPDL elements.</param>
         /// <param name="flowElementAdapter">The flow element adapter.</param>
         /// <returns></returns>
         public List<FlowElement> LoadConcreteFlowElements(Guid diagramId, XpdlPersistedFlowElementCollection xpdlElements, FlowElementAdapter flowElementAdapter)
         {
             // A new empty list is returned each time, so callers may append to it without
             // affecting other loads.
             return new List<FlowElement>();
         }

         /// <summary>
         /// Associates the elements.
         /// </summary>
         /// <param name="flowElements">The flow elements.</param>
         public void AssociateElements(List<FlowElement> flowElements)
         {
         }
    }
}
