/*
 * Maps events between BPMN 2.0 and BPMN 1.2 by handing each event to a concrete mapper that the
 * injected factory picks by event type. Association passes are forwarded to every mapper the
 * factory lists, and each mapper sees the full element list.
 */
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events;
using System;
using System.Collections.Generic;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events
{
    internal class EventMapper : IConcreteFlowNodeMapper
    {
        private IConcreteEventMapperFactory _eventMapperFactory;

        public EventMapper(IConcreteEventMapperFactory eventMapperFactory)
        {
            _eventMapperFactory = eventMapperFactory;
        }


        /// <summary>
        /// Every concrete mapper receives the whole element list and picks out its own elements.
        /// The mappers run in the order AllMappers yields them.
        /// </summary>
        public void AssociateBpmn12Elements(List<BusinessEntities.BPMN.GraphicalElement> allElements)
        {
            foreach (var concreteEventMapper in _eventMapperFactory.AllMappers)
            {
                concreteEventMapper.AssociateBpmn12Elements(allElements);
            }
        }

        /// <summary>
        /// Throws ArgumentException unless the node is a BPMN 2.0 Event. The mapper is chosen by
        /// the EventType value, not by the object's class.
        /// </summary>
        public BusinessEntities.BPMN.FlowObject ToBpmn12(BusinessEntities.BPMN20.FlowNode bpmn20FlowNode)
        {
            var bpmn20Event = bpmn20FlowNode as BusinessEntities.BPMN20.Event;

            if (bpmn20Event == null)
            {
                throw new ArgumentException("The parameter must be a valid BPMN 2.0 event");
            }

            var concreteEventMapper = _eventMapperFactory.GetMapperFromBpmn20(bpmn20Event.EventType);

            return concreteEventMapper.ToBpmn12(bpmn20Event);
        }

        /// <summary>
        /// Throws ArgumentException unless the object is a BPMN 1.2 Event, then dispatches on its
        /// EventType.
        /// </summary>
        public BusinessEntities.BPMN20.FlowNode ToBpmn20(BusinessEntities.BPMN.FlowObject bpmn12FlowObject)
        {
            var bpmn12Event = bpmn12FlowObject as BusinessEntities.BPMN.Event;

            if (bpmn12Event == null)
            {
                throw new ArgumentException("The parameter must be a valid BPMN 1.2 event");
            }

            var concreteEventMapper = _eventMapperFactory.GetMapperFromBpmn12(bpmn12Event.EventType);

            return concreteEventMapper.ToBpmn20(bpmn12Event);
        }


        /// <summary>
        /// Only the element list is passed on to each concrete mapper.
        /// </summary>
        public void AssociateBpmn20Elements(List<BusinessEntities.BPMN20.GraphicalElementBase> allElements, BusinessEntities.Common.ElementCollection<BusinessEntities.BPMN20.Resource> resources)
        {
            foreach (var concreteEventMapper in _eventMapperFactory.AllMappers)
            {
                concreteEventMapper.AssociateBpmn20Elements(allElements);    
            }
        }
    }
}
