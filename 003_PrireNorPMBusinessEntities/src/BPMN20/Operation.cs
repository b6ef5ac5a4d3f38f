/*
 * Models a service operation. Its incoming and outgoing message references and its error
 * references are serialized as qualified names, while the matching Message objects are held
 * separately and are not written. Nothing here links a reference to its object, so whoever sets
 * one must keep the other in step.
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
    [XmlType(TypeName = "tOperation", Namespace = Namespaces.BPMN20)]
    [XmlRoot("operation", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class Operation : BaseElement
    {
        [XmlElement("inMessageRef")]
        public XmlQualifiedName InMessageRef { get; set; }

        [XmlElement("outMessageRef")]
        public XmlQualifiedName OutMessageRef { get; set; }

        /// <summary>
        /// The input message object (InMessageRef holds its reference in XML)
        /// </summary>
        [XmlIgnore]
        public Message InMessage { get; set; }

        /// <summary>
        /// The output message object (OutMessageRef holds its reference in XML)
        /// </summary>
        [XmlIgnore]
        public Message OutMessage { get; set; }

        /// <summary>
        /// Each array item becomes its own errorRef element, and a null array writes none.
        /// </summary>
        [XmlElement("errorRef")]
        public XmlQualifiedName[] ErrorRef { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        /// <summary>
        /// This is written as an attribute, unlike the message references, which are child
        /// elements.
        /// </summary>
        [XmlAttribute(AttributeName = "implementationRef")]
        public XmlQualifiedName ImplementationRef { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
