/*
 * BPMN 2.0 complexGateway with an activation condition and a default sequence flow.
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
    [XmlType(TypeName = "tComplexGateway", Namespace = Namespaces.BPMN20)]
    [XmlRoot("complexGateway", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ComplexGateway : Gateway, IGatewayWithDefaultSequenceFlow
    {
        [XmlElement("activationCondition")]
        public Expression ActivationCondition { get; set; }

        /// <summary>
        /// The default flow is held twice. This IDREF string is written to XML, while
        /// DefaultSequenceFlow is the object and is not serialized. They are separate properties,
        /// and nothing here keeps them in step.
        /// </summary>
        [XmlAttribute(DataType = "IDREF", AttributeName = "default")]
        public string Default { get; set; }

        [XmlIgnore]
        public SequenceFlow DefaultSequenceFlow { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.ComplexGateway; }
        }

        public override GatewayType GatewayType
        {
            get { return GatewayType.Complex; }
        }
    }
}
