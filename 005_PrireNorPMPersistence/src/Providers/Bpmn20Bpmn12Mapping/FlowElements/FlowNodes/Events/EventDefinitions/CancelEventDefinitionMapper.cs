/*
 * Converts cancel event definitions between BPMN 2.0 and BPMN 1.2, in both directions, carrying
 * only the Id across. Each direction checks the runtime type of its input and throws
 * ArgumentException on a mismatch.
 */
using System;

using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;

using BpmnCancelEvent = PrireNor.PM.BusinessEntities.BPMN.CancelEventDetail;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    /// <summary>
    /// Concrete mapper for the BPMN 2.0 Cancel Event Definition element.
    /// </summary>
    internal class CancelEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        /// <summary>
        /// Maps a BPMN 2.0 EventDefinition to a BPMN 1.2 counterpart.
        /// </summary>
        /// <param name="bpmn20EventDefinition">The BPMN 2.0 EventDefinition to map.</param>
        public EventDetail ToBpmn12(PrireNor.PM.BusinessEntities.BPMN20.EventDefinition bpmn20EventDefinition)
        {
            // Using as instead of a cast sends both a null input and a wrong definition type to
            // the ArgumentException below. Neither ArgumentNullException nor InvalidCastException
            // is raised.
            var bpmn20CancelDefinition = bpmn20EventDefinition as CancelEventDefinition;

            if (bpmn20CancelDefinition == null)
            {
                throw new ArgumentException("Invalid Event Definition type. CancelEventDefinition is expected.");
            }

            // Only the identifier is copied, so the 1.2 detail keeps its own defaults for
            // everything else.
            var bpmn12CancelDetail = new BpmnCancelEvent { Id = bpmn20CancelDefinition.Id };

            return bpmn12CancelDetail;
        }

        /// <summary>
        /// This mirrors ToBpmn12, including treating null as a type mismatch. The same Id is copied
        /// back, so a round trip preserves only the identifier.
        /// </summary>
        public PrireNor.PM.BusinessEntities.BPMN20.EventDefinition ToBpmn20(EventDetail bpmn12EventDetail)
        {
            var bpmn12CancelEventDetail = bpmn12EventDetail as BpmnCancelEvent;

            if (bpmn12CancelEventDetail == null)
            {
                throw new ArgumentException("Invalid Event Detail type. CancelEventDetail is expected.");
            }

            var bpmn20CancelEventDefinition = new CancelEventDefinition { Id = bpmn12CancelEventDetail.Id };

            return bpmn20CancelEventDefinition;
        }
    }
}
