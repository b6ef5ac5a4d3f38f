/*
 * Converts start events between the BPMN 2.0 and BPMN 1.2 models. Each trigger or event definition
 * is handed to the injected event definition mapper. Both directions first reject null input and
 * any event whose type is not Start. They then build a new start event and add every converted
 * item that is not null. Start events have no cross-references to restore, so both association
 * steps do nothing.
 */
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions;
using EventType = PrireNor.PM.BusinessEntities.BPMN20.EventType;
using Event = PrireNor.PM.BusinessEntities.BPMN.Event;
using StartEvent = PrireNor.PM.BusinessEntities.BPMN.StartEvent;


namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events
{
    class StartEventMapper : IConcreteEventMapper
    {
        /// <summary>
        /// This mapper converts each single definition or detail in both directions; this class
        /// only loops over the lists and filters them.
        /// </summary>
        private readonly IEventDefinitionMapper _eventDefinitionMapper;

        public StartEventMapper(IEventDefinitionMapper eventDefinitionMapper)
        {
            _eventDefinitionMapper = eventDefinitionMapper;
        }

        public void AssociateBpmn12Elements(System.Collections.Generic.List<GraphicalElement> allElements)
        {
            // Nothing to associate
        }

        public Event ToBpmn12(BusinessEntities.BPMN20.Event bpmn20Event)
        {
            if (bpmn20Event == null)
            {
                throw new System.ArgumentException("The parameter must be a valid Event");
            }
            // Checks EventType instead of the runtime class, so any BPMN 2.0 event marked Start is
            // accepted.
            if (bpmn20Event.EventType != EventType.Start)
            {
                throw new System.ArgumentException("The parameter must be a valid Start Event");
            }

            var bpmn12Event = new StartEvent();
            
            // The cast requires EventDefinitions to actually be a List at runtime. Any other
            // collection type throws InvalidCastException.
            foreach (var eventDefinition in (System.Collections.Generic.List<EventDefinition>) bpmn20Event.EventDefinitions)
            {
                var bpmn12EventDetail = _eventDefinitionMapper.ToBpmn12(eventDefinition);
                // A definition that the mapper turns into null is dropped, so the resulting
                // trigger list can be shorter than the source list.
                if (bpmn12EventDetail != null) ((System.Collections.Generic.List<EventDetail>) bpmn12Event.Trigger).Add(bpmn12EventDetail);
            }

            return bpmn12Event;
        }

        public BusinessEntities.BPMN20.Event ToBpmn20(Event bpmn12Event)
        {
            if (bpmn12Event == null)
            {
                throw new System.ArgumentException("The parameter must be a valid Event");
            }
            // Only the EventType value is checked. The cast to StartEvent below still throws if
            // the object is a different class marked as Start.
            if (bpmn12Event.EventType != BusinessEntities.BPMN.EventType.Start)
            {
                throw new System.ArgumentException("The parameter must be a valid Start Event");
            }

            var bpmn12StartEvent = (StartEvent) bpmn12Event;
            var bpmn20Event = new BusinessEntities.BPMN20.StartEvent();

            // As in ToBpmn12, Trigger must be a List at runtime for this cast to succeed.
            foreach (var bpmn12EventDetail in (System.Collections.Generic.List<EventDetail>)bpmn12StartEvent.Trigger)
            {
                var bpmn20EventDefinition = _eventDefinitionMapper.ToBpmn20(bpmn12EventDetail);
                // Details that map to null are skipped. For example, three triggers with one
                // unmapped become two definitions.
                if (bpmn20EventDefinition != null) ((System.Collections.Generic.List<EventDefinition>) bpmn20Event.EventDefinitions).Add(bpmn20EventDefinition);
            }

            return bpmn20Event;
        }

        public void AssociateBpmn20Elements(System.Collections.Generic.List<GraphicalElementBase> allElements)
        {
            // Nothing to associate
        }
    }
}
