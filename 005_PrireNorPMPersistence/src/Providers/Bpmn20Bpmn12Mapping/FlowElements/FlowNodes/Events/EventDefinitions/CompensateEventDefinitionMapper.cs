/*
 * Converts compensate event definitions between BPMN 2.0 and BPMN 1.2. Both directions require the
 * exact definition type and copy the Id. The target activity crosses over as its Id text. In one
 * direction that text is stored in the 1.2 detail's References under ActivityRefKey; in the other
 * it is wrapped in an XmlQualifiedName.
 */
using System;
using PrireNor.Commons;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    /// <summary>
    /// Conver a Compensate Event Definition between Bpmn12 and Bpmn20
    /// </summary>
    internal class CompensateEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        #region Fields

        /// <summary>
        /// The key under which the compensated activity's Id is written into the 1.2 References
        /// collection. It is internal, so other code in the assembly can use the same key.
        /// </summary>
        internal const string ActivityRefKey = "ActivityRef";

        #endregion Fields

        #region IConcreteEventDefinitionMapper Members

        public PrireNor.PM.BusinessEntities.BPMN.EventDetail ToBpmn12(
            PrireNor.PM.BusinessEntities.BPMN20.EventDefinition bpmn20EventDefinition)
        {
            // A null argument also fails this as-cast and gets the same ArgumentException as a
            // wrong type.
            var bpmn20CompensateEvent = bpmn20EventDefinition as PrireNor.PM.BusinessEntities.BPMN20.CompensateEventDefinition;
            if (bpmn20CompensateEvent == null)
            {
                throw new ArgumentException("Invalid Event Definition type. CompensateEventDefinition is expected.");
            }

            // When the 2.0 definition has an Activity, its Id text is stored under ActivityRefKey.
            // The indexer assignment replaces any earlier value for that key.
            var bpmn12CompensateEvent = new PrireNor.PM.BusinessEntities.BPMN.CompensateEventDetail();

            //Id
            bpmn12CompensateEvent.Id = bpmn20CompensateEvent.Id;

            //Activity
            if (bpmn20CompensateEvent.Activity != null)
            {
                //Make a reference
                bpmn12CompensateEvent.References[ActivityRefKey] = bpmn20CompensateEvent.Activity.Id.ToString();
            }

            return bpmn12CompensateEvent;
        }

        public PrireNor.PM.BusinessEntities.BPMN20.EventDefinition ToBpmn20(
            PrireNor.PM.BusinessEntities.BPMN.EventDetail bpmn12EventDetail)
        {
            // As in the other direction, null or any other detail type throws ArgumentException.
            var bpmn12CompensateEvent = bpmn12EventDetail as PrireNor.PM.BusinessEntities.BPMN.CompensateEventDetail;
            if (bpmn12CompensateEvent == null)
            {
                throw new ArgumentException("Invalid Event Detail type. CompensateEventDetail is expected.");
            }

            var bpmn20CompensateEvent = new PrireNor.PM.BusinessEntities.BPMN20.CompensateEventDefinition();

            //Id
            bpmn20CompensateEvent.Id = bpmn12CompensateEvent.Id;

            //ActivityRef
            if (bpmn12CompensateEvent.ActivityRef != null)
            {
                // Only the Id text is kept, as a qualified name with no namespace; an activity
                // whose Id prints as 42 gives ActivityRef "42".
                bpmn20CompensateEvent.ActivityRef = new System.Xml.XmlQualifiedName(bpmn12CompensateEvent.ActivityRef.Id.ToString());
            }

            return bpmn20CompensateEvent;
        }

        #endregion IConcreteEventDefinitionMapper Members
    }
}
