/*
 * Converts link event definitions between BPMN 2.0 EventDefinition and BPMN 1.2 EventDetail. Each
 * direction creates a new object and copies only the Id.
 */
#pragma warning disable 1591

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    using System;

    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.BusinessEntities.BPMN20;

    public class LinkEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        #region Public Methods

        public BusinessEntities.BPMN.EventDetail ToBpmn12(EventDefinition bpmn20EventDefinition)
        {
            // The as cast turns both null and a wrong subtype into null, so either one gets the
            // same ArgumentException.
            LinkEventDefinition bpmn20LinkEventDefinition = bpmn20EventDefinition as LinkEventDefinition;
            if (bpmn20LinkEventDefinition == null)
            {
                throw new ArgumentException("Invalid Event Definition type. LinkEventDefinition is expected.");
            }

            LinkEventDetail bpmn12LinkEventDetail = new LinkEventDetail { Id = bpmn20LinkEventDefinition.Id };
            return bpmn12LinkEventDetail;
        }

        public EventDefinition ToBpmn20(BusinessEntities.BPMN.EventDetail bpmn12EventDetail)
        {
            LinkEventDetail bpmn12LinkEventDetail = bpmn12EventDetail as LinkEventDetail;
            if (bpmn12LinkEventDetail == null)
            {
                throw new ArgumentException(
                    "Invalid Event Detail type. LinkEventDetail is expected.");
            }

            // Reads Id from the parameter, which is the same object as the cast result above.
            LinkEventDefinition bpmn20LinkEventDefinition = new LinkEventDefinition { Id = bpmn12EventDetail.Id };
            return bpmn20LinkEventDefinition;
        }
        #endregion
    }
}

#pragma warning restore 1591
