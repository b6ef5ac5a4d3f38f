/*
 * Converts signal event definitions between BPMN 2.0 and BPMN 1.2 in both directions. Only the Id
 * is carried over, and each method rejects input of the wrong concrete type with an
 * ArgumentException.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    /// <summary>
    /// Segnal EventDefinition mapper between bpmn 2.0 and 1.2
    /// </summary>
    class SignalEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        #region IConcreteEventDefinitionMapper Members

        public EventDetail ToBpmn12(EventDefinition bpmn20EventDefinition)
        {
            // The as-cast yields null both for a different definition type and for a null
            // argument, so both cases end in the exception below.
            var bpmn20SignalDefinition = bpmn20EventDefinition as SignalEventDefinition;
            if (bpmn20SignalDefinition == null)
            {
                throw new ArgumentException("Invalid Event Definition type. SignalEventDefinition is expected.");
            }
            // Only Id is set on the new detail; no other signal data is mapped.
            var bpmn12SignalEventDetail = new SignalEventDetail() { Id = bpmn20SignalDefinition.Id };
            return bpmn12SignalEventDetail;
        }

        public EventDefinition ToBpmn20(EventDetail bpmn12EventDetail)
        {
            // Mirrors ToBpmn12: a null argument or a detail of another type fails the cast and
            // throws.
            var bpmn12SignalEventDetail = bpmn12EventDetail as SignalEventDetail;
            if (bpmn12SignalEventDetail == null)
            {
                throw new ArgumentException("Invalid Event Detail type. SignalEventDetail is expected.");
            }
            var bpmn20SignalDefinition = new SignalEventDefinition() { Id = bpmn12SignalEventDetail.Id };
            return bpmn20SignalDefinition;
        }

        #endregion
    }
}
