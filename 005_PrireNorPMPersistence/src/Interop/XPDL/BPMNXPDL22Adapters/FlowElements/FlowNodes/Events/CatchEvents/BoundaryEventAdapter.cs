/*
 * Converts BPMN boundary events to and from XPDL 2.2 intermediate events. On persist, the shared
 * IntermediateEventAdapterUtil fills the common intermediate-event fields first; this adapter then
 * records the host activity as Target, marks the event as attached and copies the interrupting
 * flag. On load, the steps run the other way: Target and Interrupting are read first, the util
 * fills the common properties, and the parallel flag is restored from the trigger.
 */
using System;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Util;
using XPDLModel = PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents
{
    internal class BoundaryEventAdapter : IConcreteCatchEventAdapter
    {
        #region Attributes

        /// <summary>
        /// Holds instance of <see cref="IntermediateEventAdapterUtil"/>
        /// </summary>
        private readonly IntermediateEventAdapterUtil _intermediateEventAdapter;

        #endregion

        #region Methods

        public BoundaryEventAdapter(IntermediateEventAdapterUtil intermediateEventAdapter)
        {
            _intermediateEventAdapter = intermediateEventAdapter;
        }

        public void PersistConcreteCatchEventProperties(CatchEvent bpmnEvent, XPDLModel.Event xpdlEvent)
        {
            BoundaryEvent bpmnBoundaryEvent = UtilCommon.CastTo<BoundaryEvent>(bpmnEvent);

            XPDLModel.IntermediateEvent xpdlEventType = _intermediateEventAdapter.PersistIntermediateEventProperties(bpmnBoundaryEvent);
            xpdlEvent.Type = xpdlEventType;
            if (bpmnBoundaryEvent.IsParallelMultiple)
            {
                // Set after the util call, so Parallel replaces whatever trigger
                // PersistIntermediateEventProperties wrote.
                xpdlEventType.Trigger = PrireNor.PM.BusinessEntities.XPDL.IntermediateEventTrigger.Parallel;
            }

            if (bpmnBoundaryEvent.AttachedToRefActivity != null)
            {
                // The host activity id is kept as a string; LoadConcreteCatchEvent turns it back
                // into AttachedToRef.
                xpdlEventType.Target = bpmnBoundaryEvent.AttachedToRefActivity.Id.ToString();
            }

            // The Specified flag follows the XmlSerializer convention that controls whether the
            // optional IsAttached value is written.
            xpdlEventType.IsAttachedSpecified = xpdlEventType.IsAttached = true;
            xpdlEventType.Interrupting = bpmnBoundaryEvent.IsInterrupting;
        }

        public CatchEvent LoadConcreteCatchEvent(XPDLModel.Event xpdlEvent)
        {
            BoundaryEvent bpmnEvent = new BoundaryEvent();
            // Clears any definitions the new event starts with, so only those the util loads
            // remain.
            bpmnEvent.EventDefinitions.Clear();

            XPDLModel.IntermediateEvent xpdlEventType = UtilCommon.CastTo<XPDLModel.IntermediateEvent>(xpdlEvent.Type);
            if (!string.IsNullOrEmpty(xpdlEventType.Target))
            {
                // Interrupting is only read when a Target exists; otherwise the event keeps
                // BoundaryEvent's default.
                bpmnEvent.IsInterrupting = xpdlEventType.Interrupting;
                bpmnEvent.AttachedToRef = new System.Xml.XmlQualifiedName(xpdlEventType.Target);
            }

            _intermediateEventAdapter.LoadIntermediateEventProperties(bpmnEvent, xpdlEventType);

            // Checked after the util has loaded its properties, so a Parallel trigger always ends
            // with IsParallelMultiple set.
            if (xpdlEventType.Trigger == PrireNor.PM.BusinessEntities.XPDL.IntermediateEventTrigger.Parallel)
            {
                bpmnEvent.IsParallelMultiple = true;
            }

            return bpmnEvent;
        }

        #endregion
    }
}
