/*
 * Describes a message event definition. The messageRef attribute and the operationRef element
 * carry qualified names into XML, while the resolved Message object is held beside them and is not
 * serialized. The definition reports itself as a Message type.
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
    [XmlType(TypeName = "tMessageEventDefinition", Namespace = Namespaces.BPMN20)]
    [XmlRoot("messageEventDefinition", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class MessageEventDefinition : EventDefinition
    {
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

        /// <summary>
        /// Unlike messageRef, this is written as a child element rather than an attribute, so the
        /// two references appear in different places in the XML.
        /// </summary>
        [XmlElement("operationRef")]
        public XmlQualifiedName OperationRef { get; set; }

        [XmlAttribute(AttributeName = "messageRef")]
        public XmlQualifiedName MessageRef { get; set; }

        [XmlIgnore]
        public Message Message { get; set; }

        public override EventDefinitionType EventDefinitionType
        {
            get { return EventDefinitionType.Message; }
        }
    }
}
