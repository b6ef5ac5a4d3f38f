/*
 * Models an event-based gateway whose two XML attributes, instantiate and eventGatewayType, decide
 * which element kind and gateway kind it reports. Both kind properties apply the same rule, so a
 * change to one must be made to the other to keep them in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tEventBasedGateway", Namespace = Namespaces.BPMN20)]
    [XmlRoot("eventBasedGateway", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class EventBasedGateway : Gateway
    {
        public EventBasedGateway()
        {
            // These values match the DefaultValue attributes below, so a new gateway is serialized
            // with neither attribute, and a gateway read from XML without them keeps these values.
            this.Instantiate = false;
            this.EventGatewayType = EventBasedGatewayType.Exclusive;
        }

        [XmlAttribute(AttributeName = "instantiate"), DefaultValue(false)]
        public bool Instantiate { get; set; }

        [XmlAttribute(AttributeName = "eventGatewayType"), DefaultValue(EventBasedGatewayType.Exclusive)]
        public EventBasedGatewayType EventGatewayType { get; set; }

        public override ElementType ElementType
        {
            get
            {
                // The gateway type counts only when Instantiate is true. Instantiate false with
                // Parallel still yields EventBasedGateway, true with Parallel yields
                // EventBasedGatewayParallel, and true with Exclusive yields
                // EventBasedGatewayExclusive.
                if (!this.Instantiate)
                {
                    return ElementType.EventBasedGateway;
                }
                return this.EventGatewayType == EventBasedGatewayType.Parallel ? ElementType.EventBasedGatewayParallel : ElementType.EventBasedGatewayExclusive;
            }
        }

        public override GatewayType GatewayType
        {
            get
            {
                if (!this.Instantiate)
                {
                    return GatewayType.EventBased;
                }
                return this.EventGatewayType == EventBasedGatewayType.Parallel ? GatewayType.EventBasedParallel : GatewayType.EventBasedExclusive;
            }
        }
    }
}
