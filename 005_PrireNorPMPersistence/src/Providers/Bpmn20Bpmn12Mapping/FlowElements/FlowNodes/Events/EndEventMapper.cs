using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events
{
    /// <summary>
    /// Maps end events in both directions by translating each event definition. Definitions without
    /// an equivalent are dropped, so a round trip can lose detail.
    /// </summary>
    internal class EndEventMapper : IConcreteEventMapper
    {
        /// <summary>
        /// Mapper for the event definitions of the end event
        /// </summary>
        private IEventDefinitionMapper _eventDefinitionMapper;

        /// <summary>
        /// Creates an end event mapper with the mapper for its event definitions
        /// </summary>
        /// <param name="eventDefinitionMapper">The event definition mapper</param>
        public EndEventMapper(IEventDefinitionMapper eventDefinitionMapper)
        {
            // The event definition mapper is stored unchecked; a null only fails when an event has
            // at least one definition.
            _eventDefinitionMapper = eventDefinitionMapper;
        }

        /// <summary>
        /// Associates any extra elements that might contain a part in this element's definition
        /// </summary>
        /// <param name="allElements">A list of all the elements in the diagram</param>
        public void AssociateBpmn12Elements(List<BusinessEntities.BPMN.GraphicalElement> allElements)
        {
        }


        /// <summary>
        /// Returns a BPMN 1.2 End Event, based on a BPMN 2.0 Event
        /// </summary>
        /// <param name="bpmn20Event"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException" />
        public BusinessEntities.BPMN.Event ToBpmn12(Event bpmn20Event)
        {
            //check for parameter errors
            if (bpmn20Event == null)
            {
                // A null event is reported as ArgumentException, not ArgumentNullException.
                throw new ArgumentException("The parameter must be a valid Event");
            }

            // The direct cast below relies on an event with type End being an EndEvent instance;
            // otherwise it throws InvalidCastException.
            if (bpmn20Event.EventType != BusinessEntities.BPMN20.EventType.End)
            {
                throw new ArgumentException("The parameter must be a valid End Event");
            }

            //cast to the appropriate concrete object
            EndEvent bpmn20EndEvent2 = (EndEvent)bpmn20Event;

            //define new output object
            BusinessEntities.BPMN.EndEvent pEndEvent = new BusinessEntities.BPMN.EndEvent();

            //map the event definitions, if any.
            foreach (EventDefinition pBpmnEventDefinition in bpmn20EndEvent2.EventDefinitions)
            {
                // An empty definition list gives an end event with an empty Result.
                BusinessEntities.BPMN.EventDetail pEventDetail = _eventDefinitionMapper.ToBpmn12(pBpmnEventDefinition);
                
                //if there was a successfull equivalencie
                //add it to the event.
                //(HOWEVER, if the define value has no equivalent, it will be returned as NULL)
                if (pEventDetail != null)
                {
                    // Definitions keep their source order; untranslatable ones are skipped, not
                    // kept as nulls.
                    pEndEvent.Result.Add(pEventDetail);
                }
            }

            //we are done here
            return pEndEvent;
        }

        /// <summary>
        /// Returns a BPMN 2.0 Event, based on a BPMN 1.2 End Event.
        /// </summary>
        /// <param name="bpmn12Event"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException" />
        public Event ToBpmn20(BusinessEntities.BPMN.Event bpmn12Event)
        {
            //check for parameter errors
            if (bpmn12Event == null)
            {
                // A null event is reported as ArgumentException, not ArgumentNullException.
                throw new ArgumentException("The parameter must be a valid Event");
            }

            // The direct cast below relies on an event of type EndEvent being an EndEvent
            // instance.
            if (bpmn12Event.EventType != BusinessEntities.BPMN.EventType.EndEvent)
            {
                throw new ArgumentException("The parameter must be a valid End Event");
            }

            //cast to the appropriate concrete object
            BusinessEntities.BPMN.EndEvent bpmn12EndEvent2 = (BusinessEntities.BPMN.EndEvent)bpmn12Event;

            //define new output object
            EndEvent pEndEvent = new EndEvent();

            //map the event definitions, if any.
            foreach (BusinessEntities.BPMN.EventDetail detail in bpmn12EndEvent2.Result)
            {
                // An empty Result gives an end event with no definitions.
                EventDefinition bpmn20Definition = _eventDefinitionMapper.ToBpmn20(detail);

                //if the there was between the parsing,
                //add it to the event
                //(WHEREAS, if the defined has no equivalent, it will be returned as NULL)
                if (bpmn20Definition != null)
                {
                    // Definitions keep their source order; details that could not be translated
                    // are skipped.
                    pEndEvent.EventDefinitions.Add(bpmn20Definition);
                }
            }

            //we are done here
            return pEndEvent;
        }

        /// <summary>
        /// Associates any extra elements that might contain a part in this element's definition
        /// </summary>
        /// <param name="allElements">A list of all the elements in the diagram</param>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
        }
    }
}
