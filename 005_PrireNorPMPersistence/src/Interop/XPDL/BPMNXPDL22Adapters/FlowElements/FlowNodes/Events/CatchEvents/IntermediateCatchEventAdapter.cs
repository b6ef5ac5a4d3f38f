/*
 * Converts BPMN 2.0 intermediate catch events to and from the XPDL 2.2 intermediate event type.
 * The shared intermediate-event work is delegated to the injected util in both directions. This
 * class adds only the parallel multiple flag, which XPDL carries as the Parallel trigger: true is
 * saved as Parallel, and Parallel is loaded as true.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Util;
using IntermediateEventTrigger = PrireNor.PM.BusinessEntities.XPDL.IntermediateEventTrigger;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents
{
    internal class IntermediateCatchEventAdapter : IConcreteCatchEventAdapter
    {
        #region IConcreteCatchEventAdapter Members

        /// <summary>
        /// Shared helper used both when persisting and when loading.
        /// </summary>
        private readonly IntermediateEventAdapterUtil _intermediateEventAdapter;

        public IntermediateCatchEventAdapter(IntermediateEventAdapterUtil intermediateEventAdapter)
        {
            this._intermediateEventAdapter = intermediateEventAdapter;
        }


        public void PersistConcreteCatchEventProperties(CatchEvent bpmnEvent, PrireNor.PM.BusinessEntities.XPDL22.Event xpdlEvent)
        {
            IntermediateCatchEvent intermediateCatchEvent = bpmnEvent.CastTo<IntermediateCatchEvent>();
            IntermediateEvent intermediateEvent = this._intermediateEventAdapter.PersistIntermediateEventProperties(intermediateCatchEvent);

            // The shared properties are persisted first. The parallel multiple trigger is then set
            // on the same object, so it overrides whatever trigger the util chose.
            xpdlEvent.Type = intermediateEvent;

            // A catch event that is parallel multiple is saved with the Parallel trigger.
            if (intermediateCatchEvent.IsParallelMultiple)
            {
                intermediateEvent.Trigger = IntermediateEventTrigger.Parallel;
            }
        }

        /// <summary>
        /// Mirrors the persist path: the util fills the new event from the XPDL data, and then a
        /// Parallel trigger switches IsParallelMultiple on. With any other trigger the flag keeps
        /// the value the new object starts with.
        /// </summary>
        public CatchEvent LoadConcreteCatchEvent(PrireNor.PM.BusinessEntities.XPDL22.Event xpdlEvent)
        {
            var intermediateCatchEvent = new IntermediateCatchEvent();

            // Emptied first, so the loaded event starts with no event definitions before the util
            // fills it from the XPDL event.
            intermediateCatchEvent.EventDefinitions.Clear();

            IntermediateEvent intermediateEvent = xpdlEvent.Type.CastTo<IntermediateEvent>();

            this._intermediateEventAdapter.LoadIntermediateEventProperties(intermediateCatchEvent, intermediateEvent);

            if (intermediateEvent.Trigger == IntermediateEventTrigger.Parallel)
            {
                intermediateCatchEvent.IsParallelMultiple = true;
            }

            return intermediateCatchEvent;
        }

        #endregion IConcreteCatchEventAdapter Members
    }
}
