/*
 * Converts BPMN intermediate throw events to and from XPDL events whose Type is an
 * IntermediateEvent. The injected IntermediateEventAdapterUtil fills the intermediate-event
 * properties themselves. This adapter only casts, creates the right object on each side and puts
 * the result in place.
 */
using System;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Util;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents
{
    internal class IntermediateThrowEventAdapter : IConcreteThrowEventAdapter
    {
        #region Fields

        /// <summary>
        /// Shared helper that writes and reads intermediate-event properties; it is set once, in
        /// the constructor.
        /// </summary>
        private readonly IntermediateEventAdapterUtil _intermediateEventAdapter;

        #endregion

        #region Constructor

        public IntermediateThrowEventAdapter(IntermediateEventAdapterUtil intermediateEventAdapter)
        {
            _intermediateEventAdapter = intermediateEventAdapter;
        }

        #endregion

        #region IConcreteThrowEventAdapter

        public void PersistConcreteThrowEventProperties(ThrowEvent bpmnEvent, PrireNor.PM.BusinessEntities.XPDL22.Event xpdlEvent)
        {
            IntermediateThrowEvent bpmnInterThrowEvent = UtilCommon.CastTo<IntermediateThrowEvent>(bpmnEvent);
            // The returned IntermediateEvent replaces whatever Type the XPDL event held before.
            IntermediateEvent intEvent = _intermediateEventAdapter.PersistIntermediateEventProperties(bpmnInterThrowEvent);
            xpdlEvent.Type = intEvent;
        }

        public PrireNor.PM.BusinessEntities.BPMN20.ThrowEvent LoadConcreteThrowEvent(PrireNor.PM.BusinessEntities.XPDL22.Event xpdlEvent)
        {
            PrireNor.PM.BusinessEntities.BPMN20.IntermediateThrowEvent throwEvent = new BusinessEntities.BPMN20.IntermediateThrowEvent();
            // Load expects xpdlEvent.Type to hold an IntermediateEvent; the new throw event is
            // created first and then filled by the helper.
            PrireNor.PM.BusinessEntities.XPDL22.IntermediateEvent intEvent = UtilCommon.CastTo<IntermediateEvent>(xpdlEvent.Type);
            _intermediateEventAdapter.LoadIntermediateEventProperties(throwEvent, intEvent);
            return throwEvent;
        }

        #endregion
    }
}
