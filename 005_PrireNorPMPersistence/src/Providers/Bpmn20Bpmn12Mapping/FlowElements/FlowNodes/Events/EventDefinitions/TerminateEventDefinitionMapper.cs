/*
 * Converts terminate event definitions between BPMN 2.0 and BPMN 1.2. The Id is the only data
 * carried across.
 */
using System;
using PrireNor.Commons;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    /// <summary>
    /// Conver a Terminate Event Definition between Bpmn12 and Bpmn20
    /// </summary>
    internal class TerminateEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        #region IConcreteEventDefinitionMapper Members

        public PrireNor.PM.BusinessEntities.BPMN.EventDetail ToBpmn12(
            PrireNor.PM.BusinessEntities.BPMN20.EventDefinition bpmn20EventDefinition)
        {
            // Null input and any other definition type both fail the as-cast and throw
            // ArgumentException.
            var bpmn20TerminateEvent = bpmn20EventDefinition as PrireNor.PM.BusinessEntities.BPMN20.TerminateEventDefinition;
            if (bpmn20TerminateEvent == null)
            {
                throw new ArgumentException("Invalid Event Definition type. TerminateEventDefinition is expected.");
            }

            // A new detail with only the Id copied.
            var bpmn12TerminateEvent = new PrireNor.PM.BusinessEntities.BPMN.TerminateEventDetail();

            //Id
            bpmn12TerminateEvent.Id = bpmn20TerminateEvent.Id;

            return bpmn12TerminateEvent;
        }

        public PrireNor.PM.BusinessEntities.BPMN20.EventDefinition ToBpmn20(
            PrireNor.PM.BusinessEntities.BPMN.EventDetail bpmn12EventDetail)
        {
            // Null input and any other detail type both throw ArgumentException.
            var bpmn12CancelEvent = bpmn12EventDetail as PrireNor.PM.BusinessEntities.BPMN.TerminateEventDetail;
            if (bpmn12CancelEvent == null)
            {
                throw new ArgumentException("Invalid Event Detail type. TerminateEventDetail is expected.");
            }

            // A new definition with only the Id copied.
            var bpmn20TerminateEvent = new PrireNor.PM.BusinessEntities.BPMN20.TerminateEventDefinition();

            //Id
            bpmn20TerminateEvent.Id = bpmn12CancelEvent.Id;

            return bpmn20TerminateEvent;
        }

        #endregion IConcreteEventDefinitionMapper Members
    }
}
