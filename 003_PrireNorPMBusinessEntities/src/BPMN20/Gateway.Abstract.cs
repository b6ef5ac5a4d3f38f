/*
 * Abstract base for gateways that fixes the flow node kind to Gateway and requires each subclass
 * to report its own GatewayType.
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
    [XmlType(TypeName = "tGateway", Namespace = Namespaces.BPMN20)]
    public abstract class Gateway : FlowNode
    {
        /// <summary>
        /// This starts at Unspecified to match DefaultValue, so gatewayDirection is written only
        /// for another direction, and an absent attribute reads back as Unspecified.
        /// </summary>
        [XmlAttribute(AttributeName = "gatewayDirection"), DefaultValue(GatewayDirection.Unspecified)]
        public GatewayDirection GatewayDirection { get; set; } = GatewayDirection.Unspecified;

        [XmlIgnore]
        public override FlowNodeType FlowNodeType
        {
            get { return FlowNodeType.Gateway; }
        }

        [XmlIgnore]
        public abstract GatewayType GatewayType { get; }
    }
}
