/*
 * Handles implicit throw events, which carry no event-specific XPDL data. Persisting writes
 * nothing to the XPDL event and only passes the BPMN event through CastTo<ImplicitThrowEvent>.
 * Loading ignores the XPDL event and returns a new, empty ImplicitThrowEvent.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents.Interfaces;
using Event = PrireNor.PM.BusinessEntities.XPDL22.Event;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents
{
    class ImplicitThrowEventAdapter : IConcreteThrowEventAdapter
    {
        #region IConcreteThrowEvent Members

        public void PersistConcreteThrowEventProperties(ThrowEvent bpmnEvent, Event xpdlEvent)
        {
            bpmnEvent.CastTo<ImplicitThrowEvent>();
        }

        public ThrowEvent LoadConcreteThrowEvent(Event xpdlEvent)
        {
            var bpmnEvent = new ImplicitThrowEvent();
            return bpmnEvent;
        }

        #endregion
    }
}
